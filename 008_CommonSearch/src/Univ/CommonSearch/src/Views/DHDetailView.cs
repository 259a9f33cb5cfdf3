/*
 * Opens a content detail screen from a separately loaded library and later closes it. Launch loads
 * the library, sets the UI type, makes sure a root layout exists, shows it and builds the detail
 * object with that layout, the search app name, the content ID and an exit callback. It then
 * passes a JSON parameter to the detail object and shows it. HideDetail tears that object down and
 * clears the field, so the next Launch builds a fresh one.
 */
using System;


using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Application;
using System.Text.Json;
using LitJson;


namespace Tizen.TV.Service.CommonSearch
{
    class DHDetailView : DetailView
    {
        /// <summary>
        /// Shared static instance; the public constructor still allows other instances.
        /// </summary>
        public static readonly DHDetailView Instance = new DHDetailView();
        public SAFBaseView DHdetailInstance;
        public DHDetailView()
        {
            SearchLogger.Log(new string('-', 5));

        }

        /// <summary>
        /// Returns false only when loading fails or no detail object is created; a failure inside
        /// RenderView or ShowView is logged and the call still returns true.
        /// </summary>
        public bool Launch(string contentID)
        {
            SearchLogger.Log(new string('-', 5) + "start" + " contentID = " + contentID);

            // Load Detail DLL
            if (!LoadDetail("com.quavilor.tv.ContentsBrowserDetail", "ContentsBrowserDetailCommon"))
            {
                SearchLogger.Log(new string('-', 5) + " detailAssembly == error !!!, return !!!");
                return false;
            }

            try
            {
                // Sits inside its own try, so a failure here only logs and the launch continues.
                AppContextExtension.SetUIType(UIType.XWD);
                UIType uiype = AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                SearchLogger.Log("----- UIType " + uiype.ToString());

            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

            // The background layout event is raised only when no root layout exists yet;
            // detailRootLayout is read afterwards into init.
            if (detailRootLayout == null)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT, "ContentsBrowserDetail");
            }

            ShowRootView();

            Action exitCB = ExitDetailCB;
            // args and init must match position by position: View, string, string, Action, string.
            Type[] args = { typeof(View), typeof(string), typeof(string), typeof(Action), typeof(string) };
            object[] init = { detailRootLayout, CommonFunction.GetSearchAllAppName(), contentID, exitCB, "detail" };
            DHdetailInstance = CreateDetailInstance("Tizen.TV.ContentsBrowserDetail.CommonTerra", args, init);

            if (DHdetailInstance != null)
            {
                try
                {
                    // The uuid is always sent; the voice launch tag is added only for voice
                    // queries.
                    JsonData jd = new JsonData();
                    jd.Add("uuid", StateMachine.SearchQueryState.uuid);
                    if (StateMachine.SearchQueryState.isVoiceQuery)
                    {
                        string additionalParam = "&launch_tag=voice";
                        jd.Add("SearchYouTubeAdditionalParam", additionalParam);
                    }
                    SearchLogger.Log("-- Handover param to CBDetail... " + jd.ToJson());

                    ViewInfo viewInfo = new ViewInfo();
                    viewInfo.navigateViewInfo.Parameter = jd;
                    DHdetailInstance.RenderView(viewInfo);
                }
                catch (Exception e)
                {
                    SearchLogger.Log(new string('-', 5) + " DHdetailInstance.RenderView() error  : " + e);
                }

                try
                {
                    DHdetailInstance.ShowView(null);
                }
                catch (Exception e)
                {
                    SearchLogger.Log(new string('-', 5) + " DHdetailInstance.ShowView() error  : " + e);
                }

                // Marked shown even if RenderView or ShowView threw.
                StateMachine.DetailViewState.isShown = true;
                // The window is activated only when the launch came from VIF and an utterance is
                // playing.
                if (StateMachine.EnterPointState.launchFromVIF && StateMachine.VIFState.isPlayUtterance)
                {
                    SearchLogger.Log("launchFromVIF is true && isPlayUtterance is true, load ContentsBrowserDetail dll ");
                    Window.Instance.Activate();
                }
                SearchLogger.Log(new string('-', 5) + "end" + " return true");
                return true;

            }
            else
            {
                SearchLogger.Log(new string('-', 5) + "end" + " return false");
                return false;
            }

        }


        /// <summary>
        /// Hides, pauses, then destroys the detail object, and sets the field to null so a repeated
        /// call skips it; base.HideDetail runs in every case.
        /// </summary>
        public override void HideDetail()
        {
            SearchLogger.Log(new string('-', 5) + "start");
            if (DHdetailInstance != null)
            {
                SearchLogger.Log(new string('-', 5) + "Destroy DHdetailInstance");
                DHdetailInstance.HideView(null);
                DHdetailInstance.PauseView(null);
                DHdetailInstance.DestroyView(null);
                DHdetailInstance = null;
            }
            base.HideDetail();
            SearchLogger.Log(new string('-', 5) + "end");
        }
    }
}
