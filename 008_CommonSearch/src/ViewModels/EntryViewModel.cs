/*
 * Backs the keyword entry screen's auto-complete. `Fetch` clears the suggestion collection, stores
 * the keyword in shared state and asks the server for suggestions. When the collection finishes
 * parsing, it calls `DataReady`, which turns the outcome into a UI event. `Dispose` removes that
 * callback and disposes the collection.
 */
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public class EntryViewModel : ViewModelBase
    {
        public BaseCollection autoKeywordCollection;

        public EntryViewModel(BaseCollection collection) : base(null)
        {
            SearchLogger.Log("start");
            autoKeywordCollection = collection;
            // Subscribes for the lifetime of this object; `Dispose` must unbind the same method
            // before disposing the collection.
            autoKeywordCollection.BindParseFinishAction(DataReady);
        }

        public void Dispose()
        {
            SearchLogger.Log();
            autoKeywordCollection.UnBindParseFinishAction(DataReady);
            autoKeywordCollection.Dispose();
        }

        /// <summary>
        /// Result types other than the four handled here raise no event. `o` is passed to the
        /// server error popups exactly as received.
        /// </summary>
        public void DataReady(eParseResultType result, object o = null)
        {
            SearchLogger.Log("result: " + result.ToString());
            if (result == eParseResultType.TYPE_SUCCESS_PROCEED)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_AUTO_KEYWORDS);
            }
            else if (result == eParseResultType.TYPE_FAIL_SERVER_ERROR)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, o);
            }
            else if (result == eParseResultType.TYPE_FAIL_VDCURL_ERROR)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP);
            }
            else if (result == eParseResultType.TYPE_RECOVERABLE_SERVER_ERROR)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, o);
            }
        }
        public void Fetch(string keyword)
        {
            SearchLogger.Log("inputed keyword : " + keyword);
            // A null or empty keyword returns early, leaving the previous suggestions and stored
            // keyword in place.
            if (string.IsNullOrEmpty(keyword))
                return;

            autoKeywordCollection.ClearAll();
            StateMachine.EntryViewState.inputKeyword = keyword;
            ServerAPI.Instance.RequestAutoKeywords(keyword, "text");
        }
    }
}
