/*
 * Builds one program search item from a JSON result element. It fills inherited display fields
 * such as title, image, genre, rating text, year, quality, IMDb score and HDR badge. It then reads
 * provider details whose shape depends on the view type: 8 reads the first provider entry, 9 reads
 * a summary of up to three apps. GetTtsText joins these fields into a spoken description. That
 * description ends with a locked notice when the parental lock wrapper flags either the rating
 * value or the multi-rating JSON.
 */
using System;
using SearchTextResources;
using LitJson;
using System.Globalization;


namespace Tizen.TV.Service.CommonSearch
{
    public class UgModel : BaseModel
    {

        /*Add basic fields in Constructor parameter*/
        public CommonDefine.ProgramAvailableType availableType = CommonDefine.ProgramAvailableType.DEFAULT;/* UG program detail type */
        public string contentID = "";/* for flux->MetaData */
        public string programCpAppId = "";
        public string programDeeplinkUrl = "";
        /// <summary>
        /// Three slots filled by LoadMoreCpData in list order; empty slots are skipped when
        /// speaking.
        /// </summary>
        public string[] cpNameList = new string[3];/* eg. netflix, youtube, Viki */
        public string rating = "";/* eg. TV-MA */
        /// <summary>
        /// Holds the bare count, e.g. "4"; the "+4" form goes to the inherited morecount.
        /// </summary>
        public string morecpNum = "";/* eg. +4 */

        /// <summary>
        /// Filled only for view type 8 and spoken unconditionally in that case.
        /// </summary>
        string programCpName = "";
        public UgModel(SafeJsonElement model, int itemViewType, bool isUsingCache = false) : base(model)
        {
            SearchLogger.Log("");
            // Only these four media types gain the prefix, e.g. "movie" becomes "umd_movie"; any
            // other type keeps its value.
            if (type == "movie" || type == "show" || type == "season" || type == "episode")
            {
                type = "umd_" + type;
            }

            this.itemViewType = itemViewType;
            contentID = model["program_id"]?.ToString();
            title = model["title"]?.ToString();
            imagePath = ResziePosterUrl(model["image_url"]?.ToString());
            isCachedItem = isUsingCache;
            // Passes the whole element, so the width and height are read from its image_width and
            // image_height keys.
            CheckUgImageRatio(model);
            if (model["genres"] != null && model["genres"].Count > 0)
            {
                // Only the first genre is kept.
                genre = model["genres"][0].ToString();
            }

            if (model.ContainsKey("parental_rating") && model["parental_rating"] != null)
            {
                // rating is the spoken value, while originalRatingValue feeds the display text and
                // the lock check.
                rating = model["parental_rating"].ToString();
                SearchLogger.I("[" + SystemSettingsWrapper.Instance.GetCountrycode() + "], content: [" + title + "]'s rating = [" + rating + "]");
                originalRatingValue = rating;

            }  else
            {
                SearchLogger.I("[" + SystemSettingsWrapper.Instance.GetCountrycode() + "], content: [" + title + "]'s rating = [NULL]");
                originalRatingValue = "";
            }
            
            if (model["parental_rating_multi"].IsObject) {
                originalMultiRatingJsonString = model["parental_rating_multi"].ToPrettyJsonString();
            }

            // A non-blank parental_rating_text replaces originalRatingValue but not rating.
            // Example: parental_rating "TV-MA" with text "18+" puts "18+" into addtext[1] and the
            // lock check. The speech still says "TV-MA".
            if(model["parental_rating_text"].IsString && !string.IsNullOrWhiteSpace((string)model["parental_rating_text"])) {
                originalRatingValue = (string) model["parental_rating_text"];
            }
            addtext[1] = originalRatingValue;
            
            if (model.ContainsKey("release_date") && model["release_date"] != null)
            {
                string release_date = (string)model["release_date"];
                // Keeps the first four characters as the year: "2019-05-24" gives "2019". A value
                // of four characters or fewer, such as "2019" itself, is dropped.
                if (!string.IsNullOrEmpty(release_date) && release_date.Length > 4) {
                    addtext[2] = release_date.Substring(0, 4);
                }
            }

            if (model["imdb_rating_score"] != null)
            {
                // A score of "7.8" is shown as "7.8/10.0", together with a fixed IMDb logo image.
                imdbScore = (string)model["imdb_rating_score"] + "/10.0";
                imdbUrl = "https://img-resize.cdn.example/resize?url=https://images.cdn.example/terra_extra/home_i_icon_imdb_rating_logo.png&w=72&h=32";
            }

            if(model["providers"].IsArray && model["providers"].Count > 0) {
                // Quality comes from the first provider only; any non-empty attributes array turns
                // on the HDR badge, whatever its contents.
                addtext[3] = (string)model["providers"][0]["ott"]["quality"];

                if(model["providers"][0]["ott"]["attributes"].IsArray && model["providers"][0]["ott"]["attributes"].Count > 0) {
                    hdr10Url = "https://img-resize.cdn.example/resize?url=https://images.cdn.example/terra_extra/home_i_icon_hdr10.png&w=112&h=24";
                }
            }

            if (itemViewType == 8)
            {
                availableType = CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION;

                // View type 8 reads providers[0] directly, so it relies on the response carrying
                // at least one provider.
                SafeJsonElement one_cp = model["providers"][0];
                LoadOneCpOneOptionData(one_cp);
            }
            else if (itemViewType == 9)
            {
                availableType = CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS;
                // View type 9 reads the separate providers_summary object instead of the providers
                // array.
                LoadMoreCpData(model["providers_summary"]);
            }
        }

        private void CheckUgImageRatio(SafeJsonElement imageData) {
            SearchLogger.Log("----- imageData " + (string)imageData);

            // Without an element the ratio stays at its current value, which is logged.
            if (imageData == null) {
                SearchLogger.I("----- imageData is null, thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                return;
            }
            CheckImageRatio((string)imageData["image_width"], (string)imageData["image_height"]);
        }

        /// <summary>
        /// Copies logo, app id, app name and deeplink of one provider. It then maps the license to
        /// a localized price label. Matching is case-insensitive, so "Rent" and "RENTAL" both give
        /// the rent label. An unrecognized license is shown as the server sent it.
        /// </summary>
        void LoadOneCpOneOptionData(SafeJsonElement one_cp)
        {
            logoIcon[0] = (string)one_cp["provider_image_url"];
            SearchLogger.Log("-----logoIcon : " + logoIcon[0]);

            programCpAppId = (string)one_cp["ott"]["app_id"];
            SearchLogger.Log("-----programCpAppId : " + programCpAppId);

            programCpName = (string)one_cp["ott"]["app_name"];
            SearchLogger.Log("-----programCpName : " + programCpName );

            programDeeplinkUrl = (string)one_cp["ott"]["deeplink_id"];
            SearchLogger.Log("-----programDeeplinkUrl : " + programDeeplinkUrl);

            string licenseType = (string)one_cp["ott"]["license"];
            SearchLogger.Log("-----item license Info : " + licenseType);

            switch (licenseType.ToLowerInvariant())
            {
                case "free":
                    price = TextResources.Resources.COM_SID_FREE_M_FREE;
                    break;

                case "rental":
                case "rent":
                    price = TextResources.Resources.COM_TV_SID_RENT;
                    break;

                case "purchase":
                    price = TextResources.Resources.TV_SID_PURCHASE;
                    break;

                case "subscription":
                case "free with subscription":
                    price = TextResources.Resources.TV_SID_HOME_CDSEP_AVAILABLE_WITH_A_SUBSCRIPTION;
                    break;

                case "authentication":
                    price = TextResources.Resources.TV_SID_UG_CCAPR_AUTHENTICATION_WHATCH_AFTER_SIGN_IN;
                    break;

                default:
                    price = licenseType;
                    break;
            }

            SearchLogger.Log("-----item license Info : " + price);
        }

        void LoadMoreCpData(SafeJsonElement morecp)
        {
            // Advances only on non-null entries, so null entries leave no gaps in the three slots.
            int iIndex = 0;
            try
            {
                if (morecp["list_of_apps"].IsArray)
                {
                    for (int i = 0; i < morecp["list_of_apps"].Count; i++)
                    {
                        if (morecp["list_of_apps"][i] != null)
                        {
                            logoIcon[iIndex] = (string)morecp["list_of_apps"][i]["provider_image_url"];
                            cpNameList[iIndex] =(string)morecp["list_of_apps"][i]["name"];
                            // Breaks after writing slot 2, so at most three apps are kept.
                            // Example: five apps fill slots 0 to 2, and the rest are ignored.
                            if (iIndex >= 2) {
                                break;
                            }
                            iIndex++;
                        }
                        else {
                            SearchLogger.Log("----- error !!! cpapp===" + (string)morecp["list_of_apps"][i]);
                        }
                    }
                    // Parsed with the invariant culture. A missing or non-numeric count throws
                    // into the catch below, leaving morecpNum empty; logos already read are kept.
                    // Example: "4" gives morecpNum "4" and morecount "+4"; "0" sets neither.
                    if (int.Parse( (string)morecp["remaining_count"], CultureInfo.InvariantCulture ) > 0) {
                        morecpNum = int.Parse( (string)morecp["remaining_count"], CultureInfo.InvariantCulture ).ToString();
                        morecount = "+" + int.Parse( (string)morecp["remaining_count"], CultureInfo.InvariantCulture ).ToString();
                    }
                }
                else {
                    SearchLogger.Log("----- error !!! list_of_apps===" + (string)morecp["list_of_apps"]);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- Exception = " + e);
            }
        }

        /// <summary>
        /// Appends parts in a fixed order, each followed by ", ": title, provider part, rating,
        /// year, quality, HDR label, IMDb score, then the locked notice. Example for view type 9
        /// with apps A and B plus four more: "Title, A, B, 4 more, TV-MA, 2019, ...".
        /// </summary>
        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");
            if (availableType == CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS)
            {
                for (int i = 0; i < cpNameList.Length; i++) {
                    if (!string.IsNullOrEmpty(cpNameList[i])) {
                        ttsText.Append(cpNameList[i]);
                        ttsText.Append(", ");
                    }
                }
                if (!string.IsNullOrEmpty(morecpNum)) {
                    ttsText.Append(morecpNum + " more");
                    ttsText.Append(", ");
                }
            }
            else if (availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION)
            {
                // Unlike the other parts, the app name is appended even when empty.
                ttsText.Append(programCpName);
                ttsText.Append(", ");
                if (!string.IsNullOrEmpty(price)) {
                    ttsText.Append(price);
                    ttsText.Append(", ");
                }
            }

            // Speaks parental_rating, not the text used for display and locking.
            if (!string.IsNullOrEmpty(rating)) {
                ttsText.Append(rating);
                ttsText.Append(", ");
            }
            if (!string.IsNullOrEmpty(addtext[2])) {
                ttsText.Append(addtext[2]);
                ttsText.Append(", ");
            }
            if (!string.IsNullOrEmpty(addtext[3])) {
                ttsText.Append(addtext[3]);
                ttsText.Append(", ");
            }
            if (!string.IsNullOrEmpty(hdr10Url)) {
                ttsText.Append(TextResources.Resources.TV_SID_SEARCH_CBJUL_HDR10_PLUS);
                ttsText.Append(", ");
            }
            if (!string.IsNullOrEmpty(imdbScore)) {
                ttsText.Append(TextResources.Resources.TV_SID_HOME_CDJUL_IMDB_RATING + " " + imdbScore);
                ttsText.Append(", ");
            }

            /* Original Content Lock Check Code */
            if (ParentLockPluginWrapper.Instance.CheckAdultLock(originalRatingValue) ||
                    ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(originalMultiRatingJsonString)) {
                // Either the single rating value or the multi-rating JSON string being locked by
                // the wrapper is enough to add the notice.
                ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                ttsText.Append(", ");
            }
            return ttsText.ToString();
        }
    }
}
