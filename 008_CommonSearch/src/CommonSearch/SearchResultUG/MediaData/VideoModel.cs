/*
 * Builds a video search item from a content_info JSON object. It starts at view type 4 and
 * switches to 7 for YouTube results, which also gain a logo, local publish time, view count,
 * publisher line and paging token. Duration seconds are formatted as HH:MM:SS, though a YouTube
 * content_duration string replaces that. A YouTube metadata array, when present, overrides the
 * publisher and view-count lines built just before it. GetTtsText speaks the title, "YouTube", the
 * first three addtext entries and a lock notice.
 */
using System;
using System.Text;
using SearchTextResources;
using LitJson;

namespace Tizen.TV.Service.CommonSearch
{
    public class VideoModel : BaseModel
    {
        /*Add basic fields in Constructor parameter*/
        public string contentID = "";/* for flux->MetaData */
        public string targetLink = "";
        public string duration = "";
        /// <summary>
        /// Filled only for the youtube type.
        /// </summary>
        public string nextPageToken = "";/* type: Youtube --> use for getting next part of item */

        public VideoModel(SafeJsonElement model) : base(model)
        {
            itemViewType = 4;

            if (model["content_info"] != null)
            {

                // id wins over content_id; with neither, contentID stays empty.
                if (model["content_info"]["id"] != null)
                {
                    contentID = (string)model["content_info"]["id"];
                }
                else if (model["content_info"]["content_id"] != null)
                {
                    contentID = (string)model["content_info"]["content_id"];
                }

                targetLink = (string)model["content_info"]["link_target"];

                imagePath = (string)model["content_info"]["poster"]["images"]["url"];
                // Passes the images object, which holds the size data the base ratio check reads.
                CheckImageRatio(model["content_info"]["poster"]["images"]);
                title = (string)model["content_info"]["title"];
                voiceTouchText = title;
                /* For YouTube */
                if (!string.IsNullOrEmpty((string)model["content_info"]["duration"]))
                {
                    Int32 nDu = 0;
                    try
                    {
                        // On a non-numeric value nDu stays 0, so the duration becomes "00:00:00"
                        // rather than being left empty.
                        nDu = Convert.ToInt32((string)model["content_info"]["duration"]);
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("error !! content_info.duration : " + (string)model["content_info"]["duration"]);
                        SearchLogger.Log("error !! nDu = Convert.ToInt32(content_info.duration), error : " + e);
                    }
                    // Example: 3725 seconds gives hour 1, minute 125/60 = 2 and second 5, so
                    // "01:02:05". Hours are not capped, so 360000 seconds gives "100:00:00".
                    Int32 nHour = nDu / 3600;
                    StringBuilder strDurtaion = new StringBuilder();
                    if (nHour < 10)
                    {
                        strDurtaion.Append("0");
                    }
                    strDurtaion.Append(nHour.ToString());
                    strDurtaion.Append(":");
                    Int32 nMin = (nDu % 3600) / 60;
                    if (nMin < 10)
                    {
                        strDurtaion.Append("0");
                    }
                    strDurtaion.Append(nMin.ToString());
                    strDurtaion.Append(":");
                    Int32 nSec = nDu % 60;
                    if (nSec < 10)
                    {
                        strDurtaion.Append("0");
                    }
                    strDurtaion.Append(nSec.ToString());
                    duration = strDurtaion.ToString();
                    strDurtaion.Clear();
                }
                else
                {
                    SearchLogger.Log("server did not give us duration data for : " + type);
                }

                if (type == "youtube")
                {
                    itemViewType = 7;
                    nextPageToken = (string)model["content_info"]["nextPageToken"];
                    logoIcon[0] = (string)model["content_info"]["link_poster"]["images"]["url"];

                    // change publish time
                    String publishedAt = (string)model["content_info"]["published_at"];
                    if (!string.IsNullOrEmpty(publishedAt)) {
                        // The publish time is converted from UTC to local time and formatted with
                        // this pattern into addtext[1].
                        string convertedTime = TimeMgr.ConvertUTCTimeToLocalStr( TimeMgr.ConvertStringToUTCTime(publishedAt), "%Y-%m-%d  %H:%M:%S" );
                        SearchLogger.I("-----publishedAt from server : " + publishedAt + ", -----localpublishtime : " + convertedTime);
                        addtext[1] = convertedTime;
                    }

                    String viewCount = (string)model["content_info"]["view_count"];
                    if(!string.IsNullOrEmpty(viewCount)) {
                        // Wraps the raw view count in the localized views text.
                        addtext[0] = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_MIX_VIEWS_KR_VIEW, viewCount, null);
                    }

                    String publisher = (string)model["content_info"]["publisher"];
                    if (!string.IsNullOrEmpty(publisher)) {
                        addtext[2] = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_SEARCH_BY_MIX_YOUTUBE, publisher, null);
                    }

                    // A server-formatted content_duration replaces the duration computed above.
                    if(!string.IsNullOrEmpty((string)model["content_info"]["content_duration"])) {
                        duration = (string)model["content_info"]["content_duration"];
                    }


                    // metadata[0] replaces the publisher line. metadata[1], when present and
                    // non-empty, replaces addtext[0] as-is, without the localized views wording.
                    if (model["content_info"]["metadata"].IsArray && model["content_info"]["metadata"].Count > 0) {
                        SearchLogger.I("------ metadata:" + (string)model["content_info"]["metadata"]);
                        if(!string.IsNullOrEmpty((string)model["content_info"]["metadata"][0])) {
                            addtext[2] = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_SEARCH_BY_MIX_YOUTUBE, (string)model["content_info"]["metadata"][0], null);
                            SearchLogger.I("------ publisher:" + (string)model["content_info"]["metadata"][0]);
                        }

                        if(model["content_info"]["metadata"].Count > 1 && !string.IsNullOrEmpty((string)model["content_info"]["metadata"][1])) {
                            addtext[0] = (string)model["content_info"]["metadata"][1];
                            SearchLogger.I("------ viewcount ï¿½ publishtime:" + (string)model["content_info"]["metadata"][1]);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Speaks the title and the fixed word "YouTube" for every video item, including view type
        /// 4. It then speaks addtext slots 0 to 2 in order, skipping empty ones. For YouTube these
        /// hold view count, publish time and publisher.
        /// </summary>
        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");
            ttsText.Append("YouTube");
            ttsText.Append(", ");
            for (int i = 0; i < 3; i++)
            {
                if (!string.IsNullOrEmpty(addtext[i])) {
                    ttsText.Append(addtext[i]);
                    ttsText.Append(", ");
                }
            }
            // The lock notice depends on the state of one fixed application id, not on any rating
            // of the video.
            if (FunctionProvider.Instance.GetAppStateInfo("111299001912") == (int)ApplicationState.LOCKED) {
                ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                ttsText.Append(". ");
            }
            return ttsText.ToString();
        }
    }
}
