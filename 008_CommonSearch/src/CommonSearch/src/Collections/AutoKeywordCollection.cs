/*
 * Turns auto keyword responses into a list of up to seven completions. The constructor subscribes
 * Parse to the event ServerAPI.AutoKeywordRestReceive triggers, and Dispose removes that
 * subscription. Parse drops a response whose id differs from the latest request's, stops on
 * connection or server errors, then walks data.rsp.completions and sends a success event.
 */
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Types;

namespace Tizen.TV.Service.CommonSearch
{
    public class AutoKeywordCollection : BaseCollection
    {
        const int AUTO_MAX = 7;

        public AutoKeywordCollection()
        {
            SearchLogger.Log("start");
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_AUTO_KEYWORDS_RESPONSE, Parse);
        }

        public override void Dispose()
        {
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_AUTO_KEYWORDS_RESPONSE);
        }

        public override void Parse(object o)
        {
            SearchLogger.Log("in");
            if (o == null)
            {
                SearchLogger.Log("parse param is null");
                return;
            }

            SafeJsonElement restValue = o as SafeJsonElement;

            if (restValue == null)
            {
                SearchLogger.Log("parse param is null");
                return;
            }

            string restID = "";

            // A missing id doesn't stop parsing; the response is used as if it were current.
            if (restValue["id"] != null)
            {
                restID = restValue["id"];
                SearchLogger.Log("-----current RestID [" + StateMachine.SearchResultViewState.currentParsingRestID + "]");
                SearchLogger.Log("-----server RestID [" + restID + "]");
                if (restID != StateMachine.SearchResultViewState.currentParsingRestID)
                {
                    return;
                }
            }
            else
            {
                SearchLogger.Log("----- error !!! server did not return rest ID for us , need check");
            }

            // A failed connection is reported through its own error event, and parsing stops
            // before the server-error check.
            if (restValue["stat"] != null && restValue["stat"].ToString() == CommonDefine.RequestState.FAIL)
            {
                SearchLogger.Log("vd curl conntection fail");
                SendVDCurlErrorEvent(restValue);
                return;
            }

            if (HasSearchServerError(restValue))
            {
                return;
            }

            // The "data" field holds JSON as a string, so it is parsed a second time.
            SafeJsonElement data = SafeJsonElement.Parse(restValue.GetValue("data").ToString());
            if (data == null)
            {
                SearchLogger.Log("data error");
                return;
            }

            SafeJsonElement rsp = data.GetValue("rsp");
            if (rsp == null)
            {
                SearchLogger.Log("rsp error");
                return;
            }

            SafeJsonElement autoKeyword = rsp.GetValue("completions");
            if (autoKeyword == null || autoKeyword.IsArray == false)
            {
                SearchLogger.Log("completions error");
                return;
            }

            int countAll = 0;
            // countAll counts every entry examined, including entries without a completion. If two
            // of the first seven lack one, only five keywords are added.
            for (int i = 0; i < autoKeyword.Count; i++)
            {
                if (countAll >= AUTO_MAX)
                {
                    SearchLogger.Log("we only need to show " + AUTO_MAX.ToString() + " items to recommend area.");
                    break;
                }

                if (autoKeyword[i].GetValue("completion") != null)
                {
                    string keyword = autoKeyword[i].GetValue("completion");
                    AddModel(keyword);

                }
                countAll++;
            }

            SendSuccessEvent();
        }
    }
}
