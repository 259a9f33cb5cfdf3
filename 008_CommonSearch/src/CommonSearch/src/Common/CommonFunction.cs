/*
 * Static helpers for the search service. They fill placeholders in localized text, turn platform
 * locale strings into .NET culture names, map country codes to a default language and return fixed
 * application IDs. Others pack the current query state into a JSON element for debugging and hold
 * a caller ID. The rest keep a static count of loaded landing-page images; when CheckMainPageReady
 * finds that count equal to the number expected from the recent-search and recommendation data, it
 * makes the window opaque and shows it. ResetLandingPageImageloadedCount sets the count back to
 * zero, which the equality check depends on.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Tizen.TV.Service.CommonSearch;
using System.Collections;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonSearch
{
    internal static class CommonFunction
    {

        /// <summary>
        /// Empty until SetCallerID is called.
        /// </summary>
        static string callerID = "";
        public static bool CheckMainPageReadyEarlyReturnFlag { get; set; } = false;
        /// <summary>
        /// "{1}" is replaced in the text from the data0 step, so with a null data0 the result stays
        /// empty; ("{0} of {1}", "3", "5") gives "3 of 5".
        /// </summary>
        public static string TransferMultiLanguage(string multiText, string data0, string data1 = null)
        {
            string result = "";
            if (data0 != null)
            {
                result = multiText.Replace("{0}", data0); 
                SearchLogger.Log("data0 = " + result);
            }

            if (data1 != null)
            {
                result = result.Replace("{1}", data1);
                SearchLogger.Log("data1 = " + result);
            }

            return result;
        }

        //Tizen.Applications.Locale
        //Language part of the locale
        //Lowercase: ISO 639 (2-letter) e.g. "en" for English.
        //Country part of the locale
        //Uppercase: ISO 3166-1 alpha-2 country code.e.g. "GB" for United Kingdom.
        public static string TizenToDotnetLocale(string locale)
        {
            SearchLogger.Log("menu language : " + locale);

            // Drops everything from the first dot onward, e.g. "en_US.UTF-8" becomes "en_US".
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }

            SearchLogger.Log("locale before change : " + locale);

            // Only the listed strings are changed; every other locale passes through to the
            // underscore swap below as it is.
            switch (locale)
            {
                case "az_AZ":
                    locale = "az";
                    break;
                case "bs_BA":
                    locale = "bs";
                    break;
                case "ha_NG":
                    locale = "ha";
                    break;
                case "ks_IN":
                    locale = "ks";
                    break;
                case "ku_TR":
                    locale = "ku";
                    break;
                case "pa_PK":
                case "pa_IN":
                    locale = "pa";
                    break;
                case "sr_RS":
                    locale = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ";
                    break;
                case "ckb_I":
                    locale = "ckb_IQ";
                    break;
                case "kok_I":
                    locale = "kok_IN";
                    break;
                case "mai_I":
                    locale = "mai_IN";
                    break;
                case "mni_I":
                    locale = "mni_IN";
                    break;
                case "sat_I":
                    locale = "sat_IN";
                    break;
            }

            // Runs after the switch, so "en_US" becomes "en-US" and "ckb_IQ" becomes "ckb-IQ",
            // while "uz-Cyrl-UZ" is left as it is.
            locale = locale.Replace('_', '-');
            
            SearchLogger.Log("locale after change : " + locale);
            return locale;
        }

        /// <summary>
        /// Returns an underscore-style locale such as "en_GB", or an empty string for any country
        /// code not listed.
        /// </summary>
        public static string GetTypicalLanguage(string countryCode)
        {
            string typicalLanguage = "";

            switch (countryCode)
            {
                case "KR":
                    typicalLanguage = "ko_KR";
                    break;
                case "US":
                    typicalLanguage = "en_US";
                    break;
                case "GB":
                    typicalLanguage = "en_GB";
                    break;
                case "DE":
                    typicalLanguage = "de_DE";
                    break;
                case "IT":
                    typicalLanguage = "it_IT";
                    break;
                case "ES":
                    typicalLanguage = "es_ES";
                    break;
                case "FR":
                    typicalLanguage = "fr_FR";
                    break;
                case "BR":
                    typicalLanguage = "pt_BR";
                    break;
                case "IN":
                    typicalLanguage = "en_IN";
                    break;
                default:
                    break;
            }
            SearchLogger.Log("typicalLanguage = " + typicalLanguage);
            return typicalLanguage;
        }

        public static string RemoveSpecialCharacters(string str)
        {
            // Removes every character that is not an ASCII letter or digit, including spaces and
            // accented letters: "Hello, Wörld!" becomes "HelloWrld".
            return Regex.Replace(str, @"[^a-zA-Z0-9]+", "", RegexOptions.Compiled);
        }

        public static string GetStoreAppName()
        {
            return "com.quavilor.tv.store";
        }

        public static string GetEdenAppName()
        {
            return "com.quavilor.tv.csfs";
        }

        public static string GetVoiceAppName()
        {
            return "org.tizen.voice-app";
        }

        public static string GetSearchAllAppName()
        {
            return "com.quavilor.tv.searchall";
        }

        /// <summary>
        /// Adds all seven keys every time, using empty strings when data is missing, so the JSON
        /// always has the same shape.
        /// </summary>
        public static SafeJsonElement GetVIFDebugInfo()
        {
            IDictionary<string, object> valuePair = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(StateMachine.VIFState.rawData))
            {
                valuePair.Add("rawData", StateMachine.VIFState.rawData);
            }
            else
            {
                valuePair.Add("rawData", "");
            }

            valuePair.Add("isDeepMediaSearchResult", StateMachine.SearchQueryState.isDeepMediaSearchResult);
            valuePair.Add("isVoiceQuery", StateMachine.SearchQueryState.isVoiceQuery);

            if (StateMachine.SearchQueryState.voiceKeywords != null)
            {
                valuePair.Add("voiceKeywords", string.Join(",", StateMachine.SearchQueryState.voiceKeywords));
            }
            else
            {
                valuePair.Add("voiceKeywords", "");
            }

            valuePair.Add("numOfVoiceKeywords", StateMachine.SearchQueryState.numOfVoiceKeywords);

            if (!string.IsNullOrEmpty(StateMachine.SearchQueryState.currentQuery))
            {
                valuePair.Add("queryParams", StateMachine.SearchQueryState.currentQuery);
            }
            else
            {
                valuePair.Add("queryParams", "");
            }

            // Only an empty string counts as no body, and it is reported as a GET query with a
            // fixed message.
            if (StateMachine.SearchQueryState.currentBody != "")
            {
                valuePair.Add("body", StateMachine.SearchQueryState.currentBody);
            }
            else
            {
                valuePair.Add("body", "[INFO] It is GET query, so there is no body data.");
            }

            return DictionaryExtension.ToSafeJsonElement(valuePair);
        }

        public static void SetCallerID(string caller)
        {
            SearchLogger.Log("CallerID = " + caller);
            callerID = caller;
        }

        public static string GetCallerID()
        {
            return callerID;
        }

        /// <summary>
        /// Raised once per image load by CheckMainPageReady and cleared by
        /// ResetLandingPageImageloadedCount.
        /// </summary>
        static int landingPageImageloadedCount = 0;
        public static void IncreaseLandingPageImageloadedCount()
        {
            landingPageImageloadedCount++;
        }

        public static int GetLandingPageImageloadedCount()
        {
            SearchLogger.Log("landingPageImageloadedCount = " + landingPageImageloadedCount);
            return landingPageImageloadedCount;
        }

        /// <summary>
        /// Counts the landing-page images that are expected to load, and stays 0 when UMD is not
        /// supported.
        /// </summary>
        public static int GetLandingPageImageCount()
        {
            int expectedCount = 0;

            if (FunctionProvider.Instance.IsSupportUMD())
            {
                if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() > 0)
                {
                    expectedCount = RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount();

                    // Each recommendation row counts for at most FIRST_SHOW_THUMB_COUNT images;
                    // with recent searches only row 0 is added to their count.
                    expectedCount += RecommendationRowsCollection.Instance.GetRecommendationDataCount(0) >= CommonDefine.FIRST_SHOW_THUMB_COUNT ?
                                     CommonDefine.FIRST_SHOW_THUMB_COUNT : RecommendationRowsCollection.Instance.GetRecommendationDataCount(0);
                }
                else
                {
                    int recommendationVODCount = RecommendationRowsCollection.Instance.GetRecommendationDataCount(0);
                    int recommendationAppCount = RecommendationRowsCollection.Instance.GetRecommendationDataCount(1);
                    
                    expectedCount = recommendationVODCount >= CommonDefine.FIRST_SHOW_THUMB_COUNT ? CommonDefine.FIRST_SHOW_THUMB_COUNT : recommendationVODCount;
                    // Without recent searches, rows 0 and 1 are each capped and then added
                    // together.
                    expectedCount += recommendationAppCount >= CommonDefine.FIRST_SHOW_THUMB_COUNT ? CommonDefine.FIRST_SHOW_THUMB_COUNT : recommendationAppCount;
                }
            }

            // Four is taken off the total, and any total below four gives 0; for example, totals
            // of 9 and 3 give 5 and 0.
            if (expectedCount >= 4)
            {
                //if view more button does not added, result count will be smaller than 4 
                expectedCount = expectedCount - 4;
            }
            else
            {
                expectedCount = 0;
            }

            SearchLogger.Log("expectedCount = " + expectedCount);
            return expectedCount;
        }

        public static void ResetLandingPageImageloadedCount()
        {
            SearchLogger.Log("Reset landingPageImageloadedCount = 0");
            landingPageImageloadedCount = 0;
        }

        /// <summary>
        /// Runs once for each loaded image, and increments the count before any early return, so
        /// images that load during those returns are still counted.
        /// </summary>
        public static void CheckMainPageReady()
        {
            IncreaseLandingPageImageloadedCount();

            if (StateMachine.EnterPointState.launchFromBixby)
            {
                if (!StateMachine.BixbyActionType.isNeedShowSearchResultView)
                {
                    SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, don't show root view");
                    return;
                }
            }

            if (CheckMainPageReadyEarlyReturnFlag)
            {
                return;
            }

            // The check is for equality, so it succeeds only on the load that brings the count up
            // to the expected number. Since the count is raised first, an expected count of 0 is
            // never matched here.
            if (GetLandingPageImageloadedCount() == GetLandingPageImageCount())
            {
                SearchLogger.Log("Window.Instance.IsOpaqueState() = " + Window.Instance.IsOpaqueState());

                // A window that is already opaque is left as it is; otherwise it is made opaque,
                // shown and activated.
                if (!Window.Instance.IsOpaqueState())
                {
                    SearchLogger.Log("call Window.Instance.SetTransparency(false);");
                    Window.Instance.SetTransparency(false);

                    Window.Instance.Show();
                    Window.Instance.Activate();
                }
                SearchLogger.Log("");
            }
        }
    }
}
