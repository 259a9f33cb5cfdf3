/*
 * Acts as a host view with no content of its own: showing it opens SmartHubInfoPopup with the root
 * parent as focus widget, and it listens on the root parent for the back key while shown. On back,
 * if the router holds a single entry, it navigates to MainView under the root parent. Otherwise it
 * goes back one step and consumes the key. Resuming it fires the deeplink event for this view.
 */
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.UIControl.AppController;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonStore
{
    class SmartHubView : BaseView
    {
        public SmartHubView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "SmartHubView";
        }

        public override void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[SmartHubView]Render SmartHubView!");
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[SmartHubView] ShowView");
            // Added here and removed in HideView, so the back handling is active only while this
            // view is shown.
            CommonFunctions.GetRootParent().KeyEvent += OnKeyPressed;
            // The popup's focus widget is the same root parent whose key events this view watches.
            PopupController.ShowPopup(CommonDefines.PopupType.SmartHubInfoPopup, new FluxViewEx { FocusWidget = CommonFunctions.GetRootParent() }, null, null);
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[SmartHubView] HideView");
            CommonFunctions.GetRootParent().KeyEvent -= OnKeyPressed;
        }

        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[SmartHubView] DestroyView");
        }

        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Re-raises the deeplink event on every resume so the listener can react again.
            EventMediator.Trigger("EVENT_DEEPLINK_TO_SMARTHUB_VIEW", null);
        }

        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        private bool OnKeyPressed(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log("keyEventHandler : " + e.Key.KeyPressedName + " KeyCode:" + e.Key.KeyCode.ToString() + "KeyState:" + e.Key.State.ToString());
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                AppsLogger.Log("keyEventHandler : " + e.Key.KeyPressedName + " KeyCode:" + e.Key.KeyCode.ToString());
                //handle back key press
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    // A count of 1 means there is no earlier view to return to, so the code
                    // navigates to MainView instead. That branch falls through and returns false,
                    // leaving the key unconsumed, while the Back branch returns true.
                    if (Router.GetInstance().GetListCount() == 1)
                    {
                        //just back to home screen, we can do simple thing here.
                        AppsLogger.Log("setting from deeplink exit:");
                        ViewInfo viewInfo = new ViewInfo();
                        viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                        Router.GetInstance().Navigate("MainView", viewInfo);
                    }
                    else
                    {
                        Router.GetInstance().Back();
                        return true;
                    }
                }
            }
            return false;
        }

        public override void UpdateKPIOption()
        {
        }
    }
}
