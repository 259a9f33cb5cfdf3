/*
 * Requests the list of search domains from the server and rebroadcasts it as an event.
 * GetSearchDomains builds a query string from device settings and hands RestReceive to
 * RestAPI.SendRequest as the callback. When the reply arrives, RestReceive parses it and then, on
 * the UI task scheduler, reads data.rsp.domains and triggers COMMONSEARCH_DOMAIN_LIST_RESPONSE
 * with that node.
 */
using System.Threading.Tasks;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public static class DomainAPI
    {
        public static void GetSearchDomains()
        {
            SearchLogger.Log();
            // The path already ends with '?', so the parameters need no leading separator; the
            // result looks like
            // searchall/service/v7/domains?country=<code>&modelid=<id>&caller=<id>.
            string url = "searchall/service/v7/domains?" + GetCommonHttpParameters();
            SearchLogger.Log("url: " + url);
            RestAPI.SendRequest(url, RestReceive);
        }

        private static string GetCommonHttpParameters()
        {
            SearchLogger.Log("GetCommonHttpParameters in");
            string strParament = "";
            strParament = "country=" + SystemSettingsWrapper.Instance.GetCountrycode();
            strParament += "&modelid=" + SystemSettingsWrapper.Instance.GetModelID();
            strParament += "&caller=" + CommonFunction.GetCallerID();
            SearchLogger.Log("strParament = " + strParament);

            return strParament;
        }


        private static void RestReceive(object sender, object obj)
        {
            SearchLogger.Log();
            var rspObj = SafeJsonElement.Parse(obj?.ToString());
            SearchLogger.Log("rspObj: " + rspObj.ToString());
            string restID = rspObj["id"].ToString();
            // A reply without an id is dropped, so no task is started and no event fires.
            if (rspObj["id"] == null)
            {
                SearchLogger.Log("id is null!!!");
                return;
            }

            try
            {
                // The first task only logs. The continuation runs on the UI scheduler, so
                // subscribers to the domain-list event receive it on the UI thread.
                Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to parse data...");


                }).ContinueWith(task =>
                {
                    SearchLogger.Log($"Receive data restID = {restID}");

                    var _phraseElements = rspObj["data"]["rsp"]["domains"];
                    // If the lookup yields null, no event is raised and the only trace is the log
                    // line.
                    if (_phraseElements != null)
                    {
                        Flux.SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_RESPONSE, _phraseElements);
                    }
                    else
                    {
                        SearchLogger.Log("Cannot Get Domain Data!!!");
                    }

                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("e.message = " + e.Message);
            }
        }

    }
}
