/*
 * Talks to the utterance recommender app on the TV through AppControl launch requests. SetState
 * reports the current search state together with the last full voice utterance, and for the two
 * partial states it also sends the raw voice data. Both values come from StateMachine fields that
 * VIFHandler.RunVIFSearch fills, so SetState sends nothing until a voice search has run.
 * UpdateCustomizedVoiceHintCacheAsync asks the same app for recommended utterances and stores the
 * returned display texts, a timestamp and the language in SearchStorage. Both methods are reached
 * through Instance, since the constructor is private.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// This class is implemented for voice input state support,
    /// The state is the current timing status of VIF
    /// </summary>
    public class UtteranceRecommenderController
    {
        /// <summary>
        /// Only the names of these states are sent, as state_id strings through URStateMap; this
        /// class does not send the numeric values.
        /// </summary>
        public enum URState
        {
            None = 0,
            partialNoResultState = 1,
            partialResultState = 2,
        }

        public static readonly UtteranceRecommenderController Instance = new UtteranceRecommenderController();

        /// <summary>
        /// Maps each URState to the string sent as state_id. A value outside these three entries
        /// makes GetValueOrDefault return null.
        /// </summary>
        private static readonly Dictionary<URState, string> URStateMap = new Dictionary<URState, string>()
        {
            { URState.None, "None" },
            { URState.partialNoResultState, "partialNoResultState" },
            { URState.partialResultState, "partialResultState" }
        };

        private static readonly string URID = "com.quavilor.tv.utterance-recommender-core";


        /// <summary>
        /// Sent as state_id and cmd in the customized hint request, in place of a URState name.
        /// </summary>
        private static readonly string SEASONAL_HINT = "SeasonalEvent";
        private static readonly string SEASONAL_CMD = "cmd_dummy";

        private UtteranceRecommenderController()
        {
            SearchLogger.Log("");
        }

        /// <summary>
        /// Inform current state to Utterance Recommender on TV
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool SetState(URState state)
        {
            // A whitespace-only utterance also counts as missing, so false is returned before any
            // AppControl is built.
            if (string.IsNullOrWhiteSpace(StateMachine.SearchQueryState.currentFullUtterance))
            {
                SearchLogger.Log("No current user full utterance, early return!");
                return false;
            }

            try
            {
                var urAppControl = new AppControl();
                urAppControl.ApplicationId = URID;
                var hintState = new Dictionary<string, object>();
                hintState.Add("app_id", CommonFunction.GetSearchAllAppName());
                hintState.Add("state_id", URStateMap.GetValueOrDefault(state));
                // hint_list is an array with exactly one element, the full utterance checked
                // above.
                hintState.Add("hint_list", new string[] { StateMachine.SearchQueryState.currentFullUtterance });
                var hints = hintState.ToJsonString();
                SearchLogger.Log("Context_Hint: " + hints);
                // Because of the null-conditional call, the hint is added only when ExtraData is
                // non-null; the request is sent either way.
                urAppControl.ExtraData?.Add("context_hint", hints);
                // search_query is attached only when raw voice data exists and the state is one of
                // the partial states. For None, the request carries the context hint alone.
                if (!string.IsNullOrEmpty(StateMachine.VIFState.rawData))
                {
                    if (state == URState.partialNoResultState || state == URState.partialResultState)
                    {
                        // we only recommend on no result/partial result state
                        urAppControl.ExtraData?.Add("search_query", StateMachine.VIFState.rawData);
                        SearchLogger.Log("Search_Query: " + StateMachine.VIFState.rawData);
                    }
                }
                // The request is fire-and-forget, so true means it was sent without throwing, not
                // that the recommender accepted it.
                AppControl.SendLaunchRequest(urAppControl);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Because this is async void, the caller cannot await it and gets control back at the
        /// first await. curLang is stored unchanged as the cache language and is empty by default.
        /// </summary>
        public async void UpdateCustomizedVoiceHintCacheAsync(string curLang = "")
        {
            SearchLogger.Log("");
            //Delay a while ensure VIF bridge prepared.
            await Task.Delay(3000);
            await Task.Run(() =>
            {
                try
                {
                    var urAppControl = new AppControl();
                    urAppControl.ApplicationId = URID;
                    var hint = new Dictionary<string, object>();
                    hint.Add("app_id", CommonFunction.GetSearchAllAppName());
                    hint.Add("state_id", SEASONAL_HINT);
                    hint.Add("cmd", SEASONAL_CMD);
                    urAppControl.ExtraData?.Add("customized_hint_request", hint.ToJsonString());
                    // The callback runs when the recommender replies. result is only logged, and
                    // the reply's extra data is read whatever its value.
                    AppControl.SendLaunchRequestAsync(urAppControl, (launchRequest, replyRequest, result) =>
                    {
                        SearchLogger.Log($"Reqest:[{launchRequest.ApplicationId}] reply result: [{result}]");
                        try
                        {
                            //UR bridge_app support.
                            Dictionary<string, object> dict = new Dictionary<string, object> { };
                            // Copies every reply key into dict as a string value, so the whole
                            // reply can be logged and the recommendation key looked up.
                            foreach (string key in replyRequest.ExtraData.GetKeys())
                            {
                                string value;
                                replyRequest.ExtraData.TryGet(key, out value);
                                dict.Add(key, value);
                            }
                            var dictString = dict.ToJsonString();
                            SearchLogger.Log("ExtraData: [" + dictString + "]");
                            if (dict.ContainsKey("recommended_uttarance"))
                            {
                                // Concatenating with an empty string turns a null value into an
                                // empty string. The value is itself JSON, and its top-level key
                                // has the same spelling as the reply key.
                                var recommendeds = dict["recommended_uttarance"] + "";
                                SearchLogger.Log("recommended_uttarance: [" + recommendeds + "]");
                                var data = SafeJsonElement.Parse(recommendeds);
                                var voiceHint = new List<string>();
                                // Example: a value of
                                // {"recommended_uttarance":[{"displaytext":"A"},{"displaytext":"B"}]}
                                // yields the list A, B, which is stored as "A,B".
                                for (int i = 0; i < data["recommended_uttarance"].Count; ++i)
                                {
                                    var text = (string)data["recommended_uttarance"][i]["displaytext"];
                                    SearchLogger.Log(text);
                                    voiceHint.Add(text);
                                }
                                SearchLogger.Log((string)voiceHint.ToSafeJsonElement());
                                // An empty list leaves the previous cached data, time and language
                                // untouched. Otherwise all three keys are rewritten together.
                                if (voiceHint.Count > 0)
                                {
                                    SearchStorage.Instance.SetItem("voicehint_cache_data", String.Join(",", voiceHint));
                                    long timestamp = TimeMgr.GetCurUtcTimestamp();
                                    SearchStorage.Instance.SetItem("voicehint_cache_time", timestamp.ToString());
                                    SearchStorage.Instance.SetItem("voicehint_cache_lang", curLang);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            SearchLogger.Log($"Exception: {e}");
                        }
                    });
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                }
            });
        }

    }
}
