/*
 * Content list of UgModel items that speaks each focused item and opens the clicked one. On click,
 * the item's rating values are checked against the adult lock: if locked, a one-shot handler for
 * the PIN-correct event is registered and the PIN popup is shown, so the launch runs only after a
 * correct PIN; otherwise it launches at once. ItemClickAction picks the launch target: a provider
 * app with a deep link for the single-option case, or the detail view by content ID otherwise.
 * Focus changes build the spoken text from an optional landing-page prefix, a one-time header with
 * title and item count, and the item's own text. The list, its bridge and the focus flags come
 * from ContentListBase.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Flux.SAF;
using NList = Tizen.TV.FLUX.Component.Extension.NList;

namespace Tizen.TV.Service.CommonSearch
{
    internal class UgList : ContentListBase
    {
        /// <summary>
        /// Index of the last clicked or focused item; PipCorrect reads the model at this index.
        /// </summary>
        private int currentItemIndex;
        public UgList(string listName) : base(listName)
        {
            SearchLogger.Log("---start---");

            // Both handlers are removed again in Dispose on explicit disposal.
            list.ListEvent += OnListEvent;
            list.ItemClickEvent += List_ItemClickEvent;
            Add(list);
            SearchLogger.Log("---end---");
        }
        void List_ItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            SearchLogger.Log("-----start");
            try
            {
                if (sender is NList list)
                {
                    currentItemIndex = e.ItemIndex;
                    // Needs a non-negative index, a DataBridge and a UgModel at that index;
                    // otherwise the click is logged and ignored.
                    if (currentItemIndex >= 0 && list.GetBridge() is DataBridge bridge && bridge.GetData(currentItemIndex) is UgModel model)
                    {
                        KpiLogger.Instance.pgExitMethod = "select";
                        // Either the single rating value or the multi-rating JSON can trigger the
                        // PIN prompt.
                        if (ParentLockPluginWrapper.Instance.CheckAdultLock(model.originalRatingValue)
                            || ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(model.originalMultiRatingJsonString))
                        {
                            // Removing first keeps at most one pending handler, so repeated clicks
                            // on locked items don't stack launches; the handler removes itself
                            // again so it fires only once, for the model captured from this click.
                            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                            EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (object o) =>
                            {
                                SearchLogger.Log("Pins correct.");
                                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                                ItemClickAction(model);
                            });

                            // Nothing launches here; ItemClickAction runs only when the
                            // PIN-correct event is raised.
                            PopupManager.Instance.CreatePopup("pippopup", "");
                        }
                        else
                        {
                            ItemClickAction(model);
                        }
                    }
                    else
                    {
                        SearchLogger.Log("----- item model == null, return");
                        return;
                    }
                }
            }
            catch(Exception ex)
            {
                // Exceptions from the rating checks or the launch are logged and swallowed so the
                // click handler never throws.
                SearchLogger.Log("Catch Exception : " + ex);
            }
            SearchLogger.Log("-----end");
        }

        private void OnListEvent(object sender, NList.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType);
            if (e.EventType == NList.ListEventType.FOCUS_CHANGED)
            {
                // Without a DataBridge there is no title, count or item text to speak.
                if (list.GetBridge() as DataBridge is not DataBridge bridge)
                {
                    return;
                }
                if (e.param[2] != -1 && e.param[3] != -1)
                {
                    SearchLogger.Log("Current focused ItemIndex = " + e.param[3]);
                    currentItemIndex = e.param[3];
                    string tts = "";
                    // A static flag shared across the state machine, cleared on first use so the
                    // landing-page prefix is spoken only once.
                    if (StateMachine.SearchResultViewState.isFirstInLandingPage)
                    {
                        StateMachine.SearchResultViewState.isFirstInLandingPage = false;
                        tts += firstInLandingPageTtsPrefix + ",";
                    }
                    if (isFirstFocusAfterMoveIn)
                    {
                        // E.g. with 3 items the header reads "<title>,<category>,3 <items word>,
                        // "; a count of 1 uses the singular word instead.
                        tts += bridge.GetTitleText(0) + "," + SearchTextResources.TextResources.Resources.COM_SID_CATEGORY + ",";
                        tts += bridge.GetItemCount(0) + " ";
                        if (bridge.GetItemCount(0) == 1)
                        {
                            tts += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", ";
                        }
                        else
                        {
                            tts += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_TIMTES+ ", ";
                        }

                        SearchLogger.Log("tts:" + tts);
                        // Cleared so only the first focus after moving into the list hears the
                        // header.
                        isFirstFocusAfterMoveIn = false;
                    }
                    // Anything that isn't a BaseModel gives null, which adds nothing to the
                    // string.
                    tts += (bridge.GetData(currentItemIndex) as BaseModel)?.GetTtsText();
                    SearchLogger.Log("tts:" + tts);
                    FunctionProvider.Instance.VoiceGuide(tts);
                }
            }
            SearchLogger.Log("---end---");
        }
        private void ItemClickAction(UgModel model)
        {
            if (model == null)
            {
                SearchLogger.Log("----- item model == null, return");
                return;
            }
            SearchLogger.Log("-----ug content item clicked, deeplink to ugdetail ... contentID = " + model?.contentID);
            // ONE_CP_ONE_OPTION goes straight to the provider app with its deep link and content
            // type, skipping the detail view.
            if (model?.availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION)
            {
                SearchLogger.Log("----- ONE_CP_ONE_OPTION , DEEPLINK to CP,  CP APP ID : " + model?.programCpAppId);
                RunDetail.Instance.LaunchAppWithPayLoad(model?.programCpAppId, model?.programDeeplinkUrl ,model?.type);
                return;
            }
            //deeplink to ugdetail
            string contentID = model?.contentID;
            SearchLogger.Log("----- " + model?.availableType + " , DEEPLINK to ContentsBrowserDetail , contentID : " + contentID);

            // Every other availability type opens the detail view for this content ID.
            DHDetailView.Instance.Launch(contentID);
        }

        private void PipCorrect(object para)
        {
            SearchLogger.Log("-----start");
            // Uses currentItemIndex, so the model it gets is the last clicked or focused item.
            if (list.GetBridge() as DataBridge is DataBridge bridge && bridge?.GetData(currentItemIndex) as UgModel is UgModel model)
            {
                ItemClickAction(model);
            }
            SearchLogger.Log("-----end");
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (this.Disposed)
            {
                return;
            }
            SearchLogger.Log("-----start");
            if (type == DisposeTypes.Explicit)
            {
                // Handlers are detached only on explicit disposal, before the base class releases
                // the list.
                list.ListEvent -= OnListEvent;
                list.ItemClickEvent -= List_ItemClickEvent;
            }
            base.Dispose(type);
            SearchLogger.Log("-----end");
        }
    }
}
