/*
 * Hosts the shared search plug-in inside a transparent layout on the default layer and ties it to
 * the store's view lifecycle and router. RenderView builds the layout on first use, initializes
 * the plug-in once per view instance and passes it the app id from the navigation parameter.
 * ShowView and HideView then show or hide both the layout and the plug-in. Leaving the search by
 * back key, by the plug-in's handler or by the flip-model menubar event goes through
 * HideSearchHandler, which either pops the router or falls back to the main view.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Learning.ViewModel.VoiceUiView;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonStore
{
    class SearchAllView : BaseView
    {
        /// <summary>
        /// Static, so one wrapper, and the plug-in chosen when the class is first used, is shared
        /// by every SearchAllView instance.
        /// </summary>
        private static CommonSearch commonSearch = new CommonSearch();
        private RootLayout bgView;
        /// <summary>
        /// Per instance, so the plug-in's Init runs once for each view instance even though the
        /// wrapper is shared.
        /// </summary>
        private bool isFirstEnter = true;
        private FluxView parentFocusWidget = null;

        public SearchAllView()
        {
            AppsLogger.Log("");
            ViewName = "SearchAllView";
        }

        public override void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[SearchAllView]Render SearchAllView!");

            // to avoid multi enter.
            if (viewInfo != null)
            {
                // Creates bgView only when it is null, so repeated renders reuse the same layout;
                // ShowView and HideView need this to have run first.
                RenderBGView();

                if (isFirstEnter)
                {
                    commonSearch.CreateSearch(bgView, "com.quavilor.tv.store", HideSearchHandler);
                    isFirstEnter = false;
                }
                // If the navigation parameter is not an AppsViewInfo, the plug-in receives null
                // instead of an app id.
                commonSearch.CookData((viewInfo.navigateViewInfo.Parameter as AppsViewInfo)?.AppID);

                bContentExist = true;
            }
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");

            AppsLogger.Log($"AppsVersion: {CommonDefines.AppsVersion}");

            if (viewInfo != null)
                if (viewInfo.currentViewInfo.Parameter != null)
                {
                    AppsViewInfo appsViewInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                    parentFocusWidget = appsViewInfo?.FocusWidget;
                }

            // This is to fix quit when navigate to menubar pause in flip model
            if (CommonStatusFunction.IsFlipProduct())
            {
                // The listener is registered only while the view is shown and is removed again in
                // HideView, so the menubar event quits the search only while it is visible.
                EventMediator.On("EVENT_QUIT_FROM_MENUBAR_ON_FLIP",this.OnQuitFromMenuBar);
            }

            bgView.Show();
            
            commonSearch.ShowSearch();
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            // stop event process
            bgView.KeyEvent -= KeyEventHandler;
            
            // This is to fix quit when navigate to menubar pause in flip model
            if (CommonStatusFunction.IsFlipProduct())
            {
                EventMediator.Remove("EVENT_QUIT_FROM_MENUBAR_ON_FLIP",this.OnQuitFromMenuBar);
            }

            bgView.Hide();
            commonSearch.HideSearch();
        }

        // if open common search from menubar by KEY_HOME, search view will in stage and lead to bug 'press home, the first press is no effect'
        // here listen event and quit current view to fix this issue
        private void OnQuitFromMenuBar(object para=null)
        {
            AppsLogger.Log("");

            // handle same as press back

            HideSearchHandler();
        }

        private void HideSearchHandler(object sender = null, object data = null)
        {
            AppsLogger.Log("HideSearchHandler");

            Router router = Router.GetInstance();
            // A count of 1 means this view is the only entry in the router history, so there is
            // nothing to go back to; the main view is opened under the root parent instead.
            if (router.GetListCount() == 1)
            {
                AppsLogger.Log("from deeplink exit:");
                ViewInfo viewInfo = new ViewInfo();
                viewInfo.navigateViewInfo.ParentView = (Tizen.TV.FLUX.Component.Layout)CommonFunctions.GetRootParent();

                router.Navigate("MainView", viewInfo);
                return;
            }
            router.Back();
        }

        public void AddEventListener()
        {
            AppsLogger.Log("");

        }

        public void RemoveEventListener()
        {
            AppsLogger.Log("");
        }

        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");

            // stop event process
            bgView.KeyEvent -= KeyEventHandler;

            if (commonSearch != null)
            {
                commonSearch.DestorySearch();
            }

            // bgView is set to null after disposal so that a later RenderView builds a fresh
            // layout rather than reusing a disposed one.
            CommonFunctions.ComponentDispose(bgView);
            bgView = null;

        }
        
        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
        }

        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
        }

        private void RenderBGView()
        {
            AppsLogger.Log("");

            if (bgView == null)
            {
                bgView = new RootLayout(Window.Instance.GetDefaultLayer());
                bgView.Name = "CommonSearchView";
                bgView.BackgroundColor = Color.Transparent;
                bgView.LayoutParam.ItemGap = 1;

                bgView.LayoutParam.Align = Aligns.Top;
                bgView.LayoutParam.Padding.Top = 0;
                AppsLogger.Log("UnitSize W:" + bgView.UnitSize.Width + ",H:" + bgView.UnitSize.Height);

                // Made focusable so SetDefaultFocus can give it focus and its key handler receives
                // the remote's keys.
                bgView.Focusable = true;
                // intercept event, to stop event process
                bgView.KeyEvent += KeyEventHandler;

            }
        }

        public void SetDefaultFocus(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            StoreFocusController.SetFocus(bgView);
        }

        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("KeyPressedName:" + e.Key.KeyPressedName);

            // screen back key pressed
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                AppsLogger.Log("press back key");

                HideSearchHandler();

                // Only the key-down of the back key is handled and returns true to stop further
                // processing; key-up and every other key return false and propagate.
                return true;
            }
            return false;
        }

        public override void UpdateKPIOption()
        {
            AppsLogger.Log("");
        }
    }
}
