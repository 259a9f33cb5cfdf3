/*
 * Connects this app to the Tizen Bixby service. Init takes the shared Bixby instance, answers
 * state queries, and registers handlers for four named CNVoiceCheck actions. Each handler reads
 * string parameters such as asr, asks a data singleton to match or classify the utterance, builds
 * a LitJson object with a result_code and details, and completes the request with the incoming
 * ActionHandlerKey. Release clears registrations by action name and disposes the instance. Init
 * must run before Release, because the bixby field stays null until Init assigns it.
 */
using Tizen.Applications;
using Tizen.Bixby;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    class BixbyManager
    {
        /// <summary>
        /// Single shared instance; the protected constructor keeps code outside the class hierarchy
        /// from creating more.
        /// </summary>
        public static readonly BixbyManager Instance = new BixbyManager();
        private Tizen.Bixby.Bixby bixby;

        protected BixbyManager()
        {
        }

        ~BixbyManager()
        {
        }

        /// <summary>
        /// Handlers are keyed by the exact action-name string that the voice service sends, so a
        /// spelling change here silently leaves that action unhandled.
        /// </summary>
        public void Init()
        {
            bixby = Tizen.Bixby.Bixby.Instance;
            bixby.ApplicationStateRequestedEventHandler = BixbyStateRequest;

            bixby.ActionExecutionRequestedEventHandler["nluNoResult.CNVoiceCheck"] = HandleNLUNoResult;
            bixby.ActionExecutionRequestedEventHandler["homeVoiceTouch.CNVoiceCheck"] = HandleHomeVoiceTouch;
            bixby.ActionExecutionRequestedEventHandler["searchVoiceTouch.CNVoiceCheck"] = HandleSearchVoiceTouch;
            bixby.ActionExecutionRequestedEventHandler["IOTVoiceTouch.CNVoiceCheck"] = HandleIOTVoiceTouch;
        }

        /// <summary>
        /// Setting a handler to null by name removes it before Dispose. This depends on Init having
        /// set bixby first.
        /// </summary>
        public void Release()
        {
            Logger.Log("");
            bixby.ApplicationStateRequestedEventHandler = null;
            bixby.ActionExecutionRequestedEventHandler["nluNoResult.CNVoiceCheck"] = null;
            bixby.ActionExecutionRequestedEventHandler["homeVoiceTouch.CNVoiceCheck"] = null;
            bixby.ActionExecutionRequestedEventHandler["searchVoiceTouch.CNVoiceCheck"] = null;
            bixby.Dispose();
        }

        /// <summary>
        /// Classifies an utterance that produced no NLU result. result_code is always SUCCESS. The
        /// description is RedirectToSearch when DataManager decides that the asr and session_id
        /// pair belongs to search, and NoneSearch otherwise. A null Parameters set leaves both
        /// strings empty.
        /// </summary>
        private void HandleNLUNoResult(object sender, ActionRequestEventArgs e)
        {
            if (e != null)
            {
                string asr = "";
                e.Parameters?.TryGetItem("asr", out asr);
                Logger.Log("asr: " + asr);

                string sessionId = "";
                e.Parameters?.TryGetItem("session_id", out sessionId);
                Logger.Log("sessionId: " + sessionId);

                JsonData jsonAnswer = new JsonData();
                jsonAnswer.Add("result_code", "SUCCESS");

                if (DataManager.Instance.IsHandleAsSearch(asr, sessionId))
                {
                    //to search view
                    Logger.Log("Redirect to search");
                    jsonAnswer.Add("description", "RedirectToSearch");
                }
                else
                {
                    Logger.Log("NoneSearch");
                    jsonAnswer.Add("description", "NoneSearch");
                }

                bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsonAnswer.ToString());
                Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
            }
        }

        /// <summary>
        /// Matches the utterance against home-screen data. Utterances shorter than two characters
        /// skip matching, so match_title stays empty and the answer is FAILED. For example, a
        /// one-character asr such as "a" always fails. A match returns SUCCESS with titleInfo and
        /// dataType.
        /// </summary>
        private void HandleHomeVoiceTouch(object sender, ActionRequestEventArgs e)
        {
            if (e != null)
            {
                string asr = "";
                e.Parameters?.TryGetItem("asr", out asr);
                Logger.Log("asr: " + asr);

                string match_title = "";
                string match_datatype = "";
                Logger.Log("match begin");
                if (asr.Length >= 2)
                {
                    HomeUiData.Instance.FindMatchItem(asr, out match_title, out match_datatype);
                }
                Logger.Log("match end");

                JsonData jsonAnswer = new JsonData();
                if (match_title != "")
                {
                    jsonAnswer.Add("result_code", "SUCCESS");
                    jsonAnswer.Add("titleInfo", match_title);
                    jsonAnswer.Add("dataType", match_datatype);
                }
                else
                {
                    jsonAnswer.Add("result_code", "FAILED");
                }

                bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsonAnswer.ToString());
                Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
            }
        }

        /// <summary>
        /// A non-empty NavigationNumber takes priority. In that case the answer carries the
        /// NavigationMultiCpInfo from CheckNavigation with result_code FAILED, and the handler
        /// returns before any title matching. Otherwise it follows the home handler's two-character
        /// rule, and it also always reports isSourcePicker from SearchUiData, even when the match
        /// fails.
        /// </summary>
        private void HandleSearchVoiceTouch(object sender, ActionRequestEventArgs e)
        {
            if (e != null)
            {
                string asr = "";
                string navigation = "";
                e.Parameters?.TryGetItem("asr", out asr);
                e.Parameters?.TryGetItem("NavigationNumber", out navigation);
                Logger.Log("asr: " + asr + "  NavigationNumber =  " + navigation);

                JsonData jsonAnswer = new JsonData();
                if(!string.IsNullOrEmpty(navigation))
                {
                    string navigationInfo;
                    SearchUiData.Instance.CheckNavigation(navigation, out navigationInfo);

                    jsonAnswer.Add("NavigationMultiCpInfo", navigationInfo);
                    jsonAnswer.Add("result_code", "FAILED");
                    bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsonAnswer.ToString());
                    Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
                    return ;
                }

                string match_title = "";
                string match_datatype = "";
                Logger.Log("match begin");
                if (asr.Length >= 2)
                {
                    SearchUiData.Instance.FindMatchItem(asr, out match_title, out match_datatype);
                }
                Logger.Log("match end");

                jsonAnswer.Add("isSourcePicker", SearchUiData.Instance.strIsSourcePicker);

                if (match_title != "")
                {
                    jsonAnswer.Add("result_code", "SUCCESS");
                    jsonAnswer.Add("titleInfo", match_title);
                    jsonAnswer.Add("dataType", match_datatype);
                }
                else
                {
                    jsonAnswer.Add("result_code", "FAILED");
                }

                bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsonAnswer.ToString());
                Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
            }
        }

        /// <summary>
        /// Uses the same two-character matching rule against IOT data, but a successful answer
        /// carries only titleInfo. The matched data type is read but not sent.
        /// </summary>
        private void HandleIOTVoiceTouch(object sender, ActionRequestEventArgs e)
        {
            if (e != null)
            {
                string asr = "";
                e.Parameters?.TryGetItem("asr", out asr);
                Logger.Log("asr: " + asr);

                string match_title = "";
                string match_datatype = "";
                Logger.Log("match begin");
                if (asr.Length >= 2)
                {
                    IOTUiData.Instance.FindMatchItem(asr, out match_title, out match_datatype);
                }
                Logger.Log("match end");

                JsonData jsonAnswer = new JsonData();
                if (match_title != "")
                {
                    jsonAnswer.Add("result_code", "SUCCESS");
                    jsonAnswer.Add("titleInfo", match_title);
                }
                else
                {
                    jsonAnswer.Add("result_code", "FAILED");
                }

                bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsonAnswer.ToString());
                Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
            }
        }

        /// <summary>
        /// Answers every state query with Running, whatever the current view visibility is.
        /// </summary>
        private void BixbyStateRequest(object sender, StateRequestEventArgs e)
        {
            Logger.Log("");
            e.ApplicationState = "Running";
        }
    }
}
