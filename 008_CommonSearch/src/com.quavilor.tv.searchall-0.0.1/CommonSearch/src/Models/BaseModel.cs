/*
 * Holds the fields shared by every search-result item and the helpers subclasses use to fill them.
 * The constructor reads type, search_id, the domain list and the match and boost scores from the
 * server JSON, and it blanks title, imagePath and voiceTouchText for the subclass constructor to
 * set. The other helpers rewrite poster URLs, pick a thumbnail aspect ratio from the image width
 * and height, swap in a lock image for adult content, and record the item's row and column
 * position for logging. GetTtsText is the hook subclasses override to return spoken text, which
 * they build in the shared ttsText buffer.
 */
using System.Collections.Generic;
using System;
using SearchTextResources.TextResources;
using System.Globalization;
using System.Web;
using System.Collections.Specialized;
using System.Text;

namespace Tizen.TV.Service.CommonSearch
{
    public class BaseModel
    {
        // Item view types of the results (CommonDefine.ItemViewType)
        public const int APPS = CommonDefine.ItemViewType.THUMB_APPS_VIEW;
        public const int Program = CommonDefine.ItemViewType.THUMB_PROGRAM_VIEW;
        public const int LIVE_TV = CommonDefine.ItemViewType.THUMB_CHANNEL_VIEW;
        public const int VIDEO = CommonDefine.ItemViewType.THUMB_VIDEO_VIEW;
        public const int LIVE_TV_LIST = CommonDefine.ItemViewType.THUMB_VC_CHANNEL_VIEW;
        public const int YOUTUBE_LIST = CommonDefine.ItemViewType.THUMB_YOUTUBE_VIEW;
        public const int VOD = CommonDefine.ItemViewType.THUMB_UG_VIEW;
        public const int GAME = CommonDefine.ItemViewType.THUMB_GAME_VIEW;
        public const int LOCK_VOD = CommonDefine.ItemViewType.THUMB_UG_MORE_VIEW;
        public const int LOCK_PROGRAM = CommonDefine.ItemViewType.THUMB_PROGRAM_MORE_ICON_VIEW;
        public const int SHOW_MODEL = CommonDefine.ItemViewType.RECENT_THUMB_PROGRAM_VIEW;
        public const int EDITORIAL_APPS = CommonDefine.ItemViewType.RECENT_THUMB_APPS_VIEW;
        public const int PEOPLE_MODEL = CommonDefine.ItemViewType.THUMB_ART_VIEW;
        public const int RECOMMENDRESULT = CommonDefine.ItemViewType.THUMB_AMBIENT_VIEW;
        public const int PEOPLERESULT = CommonDefine.ItemViewType.THUMB_USB_VIEW;
        public const int CHANNEL_LIST = CommonDefine.ItemViewType.RECENT_THUMB_ART_VIEW;
        public const int HYBRID_EPG = CommonDefine.ItemViewType.RECENT_THUMB_AMBIENT_VIEW;
        public const int EDITORIAL_GAME = CommonDefine.ItemViewType.RECENT_THUMB_GAME_VIEW;
        public const int APP_UNINSTALLED = CommonDefine.AppState.UN_INSTALLED;

        /// <summary>What each addtext[] entry holds.</summary>
        public enum addTextStringType { ADDTEXT_YEAR = 0, ADDTEXT_RATING, ADDTEXT_QUALITY, ADDTEXT_LANGUAGE }
        public enum NewApp { INSTALLED_STATE = 0 }
        /// <summary>
        /// Tv.CH_NAME has the same number as ADDTEXT_LANGUAGE, so a channel name goes in
        /// addtext[3].
        /// </summary>
        public enum Tv { CH_NAME = addTextStringType.ADDTEXT_LANGUAGE }

        /// <summary>
        /// Keeps the whole source element, so subclasses and callers can read fields this class
        /// does not copy.
        /// </summary>
        public SafeJsonElement rawData;
        public string type;
        public List<string> domains = new List<string>();
        public string imagePath;
        public string[] logoIcon = new string[3];//0:player, 1:isHD 2:rating: age limitation
        public string channeNo = "";
        public string morecount;
        public string title;
        public string price;
        /// <summary>
        /// Four extra text lines whose meaning depends on the subclass; entries that are never set
        /// stay null.
        /// </summary>
        public string[] addtext = new string[4];
        public string voiceTouchText;
        public string imdbScore = "";
        public string imdbUrl = "";
        public string hdr10Url = "";
        public bool isUpcomming;
        public bool isExactMatched;
        public bool isContextualSearch;
        public string genre = "";
        public string startTime = "";
        public string endTime = "";
        public int itemViewType;
        public bool isCachedItem;
        public Types.ImageRatio thumbnailRatioType = Types.ImageRatio.TYPE_16_9;

        /// <summary>
        /// Reused buffer for GetTtsText overrides, which clear it before building; Clear() also
        /// empties it.
        /// </summary>
        protected StringBuilder ttsText = new StringBuilder();
        public string originalRatingValue = "";//need originalRatingValue for parental lock check for movie and tvshow
        public string originalMultiRatingJsonString = "";//need originalMultiRatingJsonString for parental lock check for episode

        //for internal user logging
        public string search_id = "";
        public string entity_pos = "";
        public string group_pos = "";
        public string group_title = "";
        public string group_tag = "";

        public BaseModel(SafeJsonElement model)
        {
            rawData = model;
            type = (string)model["type"];
            search_id = (string)model["search_id"];
            title = "";
            imagePath = "";
            voiceTouchText = "";

            // Sets only the starting capacity; the builder still grows for longer text.
            ttsText.Capacity = 20;

            if (model["domain"].IsArray)
            {
                for (int i = 0; i < model["domain"].Count; i++)
                {
                    domains.Add((string)model["domain"][i]);
                }
            }

            // Exact match is true only when scores.match is exactly "EXACT"; any other value,
            // including a different letter case, gives false.
            if ((string)model["scores"]["match"] == "EXACT")
            {
                isExactMatched = true;
            }
            else
            {
                isExactMatched = false;
            }

            isContextualSearch = false;
            
            // Becomes true if any boost entry equals "context", and repeated entries change
            // nothing.
            if (model["scores"]["boost"].IsArray)
            {
                for (int i = 0; i < model["scores"]["boost"].Count; i++)
                {
                    if((string)model["scores"]["boost"][i] == "context")
                    {
                        isContextualSearch = true;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the domain list and the speech buffer but leaves every other field as it was.
        /// </summary>
        public void Clear()
        {
            if(domains !=null)
            {
                domains.Clear();
            }
            if(ttsText !=null)
            {
                ttsText.Clear();
            }
        }

        /// <summary>
        /// Stores 1-based positions as "index/count": rowPos 0 of 3 rows and j 4 of 10 items give
        /// group_pos "1/3" and entity_pos "5/10". An empty group_tag falls back to
        /// KpiConstants.searchGroupTagPrefix followed by the group title.
        /// </summary>
        public void UpdatePosition(int rowPos, int rowCnt, int j, int jCnt, string group_title, string group_tag = "")
        {
            entity_pos = (j + 1).ToString() + "/" + jCnt.ToString();
            group_pos = (rowPos + 1).ToString() + "/" + rowCnt.ToString();
            this.group_title = group_title;
            this.group_tag = string.IsNullOrEmpty(group_tag) ? KpiConstants.searchGroupTagPrefix + group_title : group_tag;
        }

        /// <summary>
        /// Fills the "%02d" placeholder in the poster URL with the text of the first images.index
        /// entry and writes the result back into the JSON, so later reads of images.url get the
        /// resolved URL; for example, ".../p_%02d.jpg" with a first entry printing as 3 becomes
        /// ".../p_3.jpg".
        /// </summary>
        public void ParsePoster(SafeJsonElement poster)
        {
            if (poster["images"]["url"] != null && poster["images"]["index"].Count > 0)
            {
                poster["images"].Update("url", poster["images"]["url"].ToString().Replace("%02d", poster["images"]["index"][0].ToString()));
            }
        }

        /// <summary>
        /// Decodes the URL. If it has a query whose h value is non-empty, it sets h to the
        /// thumbnail height and blanks w. The query is then rebuilt as "?&amp;" plus each key=value
        /// followed by "&amp;", with keys in their original order, so with a height of 270,
        /// "a/p.jpg?w=400&amp;h=300" becomes "a/p.jpg?&amp;w=&amp;h=270&amp;".
        /// </summary>
        public string ResziePosterUrl(string posterUrl)
        {
            string decodePosterUrl = HttpUtility.UrlDecode(posterUrl);
            string sResult = "";

            if (decodePosterUrl != "" && decodePosterUrl != null)
            {
                // sPath is everything before the first "?", or the whole URL when there is none.
                string sPath = decodePosterUrl.Split(new string[] { "?" }, StringSplitOptions.None)[0];
                int nQueryIndex = -1;
                nQueryIndex = decodePosterUrl.IndexOf('?');
                if (nQueryIndex >= 0)
                {
                    // A "?" as the last character gives an empty query, so the result is the path
                    // plus "?&".
                    NameValueCollection nvSource = HttpUtility.ParseQueryString(nQueryIndex < decodePosterUrl.Length - 1 ? decodePosterUrl.Substring(nQueryIndex + 1) : string.Empty);
                    StringBuilder sb;

                    if (nvSource.Get("h") != "" && nvSource.Get("h") != null)
                    {
                        nvSource.Set("h", FunctionProvider.GetThumbnailImageHeight().ToString());
                        nvSource.Set("w", "");
                    }

                    sb = new StringBuilder("&");

                    foreach (string key in nvSource.AllKeys)
                    {
                        sb.Append(key + "=" + nvSource[key] + "&");
                    }
                    sResult = sPath + "?" + sb.ToString();
                    sb.Clear();
                }
            }

            // sResult stays empty only when there is no "?" or the decoded URL is empty or null;
            // then the decoded URL is returned, which is null for null input.
            if(sResult == "")
            {
                return decodePosterUrl;
            }
            else
            {
                return sResult;
            }
        }

        /// <summary>
        /// Resolves "%02d" with images.index[5] when there are more than five entries, otherwise
        /// with the last entry, so with three entries index[2] is used. When url or index is
        /// missing, or index is not a non-empty array, the raw url comes back with its placeholder
        /// intact.
        /// </summary>
        public string Parse1to1RatioPoster(SafeJsonElement poster)
        {
            if (poster["images"]["url"] != null && poster["images"]["index"] != null && poster["images"]["index"].IsArray &&
                poster["images"]["index"].Count > 0)
            {
                if (poster["images"]["index"].Count > 5)
                    return poster["images"]["url"].ToString().Replace("%02d", poster["images"]["index"][5].ToString());
                else
                    return poster["images"]["url"].ToString().Replace("%02d", poster["images"]["index"][poster["images"]["index"].Count - 1].ToString());
            }
            else
                return (string)poster["images"]["url"];
        }

        /// <summary>
        /// Checks the item passed in, not this one. If either its single rating value or its
        /// multi-rating JSON triggers the adult lock, the shared lock image replaces its own
        /// imagePath.
        /// </summary>
        public string GetImageForLock(BaseModel data)
        {
            if(ParentLockPluginWrapper.Instance.CheckAdultLock(data.originalRatingValue)||
                ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(data.originalMultiRatingJsonString))
            {
                SearchLogger.Log("use default lock image");
                return ResourceManager.CONTENTLOCK;
            }
            SearchLogger.Log("use real imagePath");
            return data.imagePath;
        }
        /// <summary>
        /// The base result is empty; subclasses override this to build spoken text in ttsText.
        /// </summary>
        public virtual string GetTtsText() { return ""; }

        /// <summary>
        /// Chooses the thumbnail shape from width and height strings parsed culture-independently.
        /// When both are positive, wider images and server default images get 16:9, square ones 1:1
        /// and taller ones 2:3, so 300x450 gives 2:3. Sizes that are unparseable, missing or not
        /// positive fall back to 16:9.
        /// </summary>
        protected void CheckImageRatio(string strWidth, string strHeight)
        {
            int width;
            int height;

            if( int.TryParse(strWidth, NumberStyles.Any, CultureInfo.InvariantCulture, out width) &&
                int.TryParse(strHeight, NumberStyles.Any, CultureInfo.InvariantCulture, out height)
                && width > 0 && height > 0)
            {
                // The default-image check is in this first branch, so a default image gets 16:9
                // even when it is square or tall.
                if (width > height || FunctionProvider.CheckDefaultImage(imagePath))
                {
                    thumbnailRatioType = Types.ImageRatio.TYPE_16_9;
                    SearchLogger.Log("----- width:" + width + " > height:" + height + ",  thumbnailRatioType = " +  Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                }
                else if (width == height)
                {
                    thumbnailRatioType = Types.ImageRatio.TYPE_1_1;
                    SearchLogger.Log("----- width:" + width + " == height:" + height + ",  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                }
                else// width < heigth
                {
                    thumbnailRatioType = Types.ImageRatio.TYPE_2_3;
                    SearchLogger.Log("----- width:" + width + " <= height:" + height + ",  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                }
            }
            else
            {
                thumbnailRatioType = Types.ImageRatio.TYPE_16_9;
                if (FunctionProvider.CheckDefaultImage(imagePath))
                {
                    SearchLogger.Log("----- need stretch default image from server,  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                }
                else
                {
                    SearchLogger.Log("----- width or height from server is null or empty or 0,  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                }
            }
        }

        /// <summary>
        /// A null element leaves thumbnailRatioType at its current value; otherwise its width and
        /// height fields go to the string overload.
        /// </summary>
        protected void CheckImageRatio(SafeJsonElement imageData)
        {
            SearchLogger.Log("----- imageData " + (string)imageData);
            if (imageData == null)
            {
                SearchLogger.I("----- [\"poster\"]?[\"images\"] is null,  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                return;
            }
            CheckImageRatio((string)imageData["width"], (string)imageData["height"]);

            return;
        }
    }
}
