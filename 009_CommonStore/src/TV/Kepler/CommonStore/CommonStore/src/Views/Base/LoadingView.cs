/*
 * Manages one shared loading spinner on top of the dim layer. ShowLoading renders the dim, creates
 * the spinner if needed, raises the dim root, adds the spinner to the dim view, shows and focuses
 * it, and hooks the key handler. HideLoading removes the dim, hides the spinner and unhooks the
 * handler. DestroyLoading also disposes the spinner, so the next ShowLoading builds a new one.
 * While the spinner has focus, Back either steps the router back or triggers app exit.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

// SAF
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class LoadingView
    {
        /// <summary>
        /// Created eagerly when the class is first used; the constructor is private, so Instance is
        /// the only access.
        /// </summary>
        static LoadingView instance = new LoadingView();

        Loading loading = null;

        private LoadingView()
        {
        }

        public static LoadingView Instance
        {
            get
            {
                return LoadingView.instance;
            }
        }

        public void Init()
        {
        }

        void RenderLoading()
        {
            // The spinner is built once and reused until DestroyLoading clears it.
            if (loading == null)
            {
                AppsLogger.Log("");

                loading = new Loading("C_Loading_01");
                // Converting 100 pixels to units lets the spinner's size follow the display
                // metrics.
                int size = DisplayMetrics.Instance.PixelToUnit(100);

                loading.UnitSize = new UnitSize(size, size);
                loading.Name = "Base.LoadingView";
                loading.ParentOrigin = ParentOrigin.Center;
                loading.PivotPoint = PivotPoint.Center;
                loading.PositionUsesPivotPoint = true;

                // Must be focusable so StoreFocusController.SetFocus can give it focus and it
                // receives key events.
                loading.Focusable = true;

                loading.UpdateLayout();
            }
        }

        bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log(" ");

            int cnt = Router.GetInstance().GetListCount();

            AppsLogger.Log("GetListCount: " + cnt.ToString());

            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                AppsLogger.Log("Return-handler ------XF86Back");

                // Example: with a router list count of 3, Back calls Router.Back; with a count of
                // 1 or 0, it triggers EVENT_EXIT_APP.
                if (cnt > 1)
                {
                    AppsLogger.Log("Router Back..............");
                    Router.GetInstance().Back();

                    return true;
                }
                else
                {
                    AppsLogger.Log("EVENT_EXIT_APP..............");

                    EventMediator.Trigger("EVENT_EXIT_APP");
                    return true;
                }
            }

            // Returning false leaves every key other than a Back press unhandled.
            return false;
        }

        public void ShowLoading()
        {
            AppsLogger.Log("");

            DimView.Instance.RenderDim(CommonDefines.DimType.eDimLoading);
            if(loading == null)
            {
                RenderLoading();
            }

            if (loading!= null)
            {
                RootLayout dimroot = DimView.Instance.GetDimRoot();
                if(dimroot != null)
                {
                    // Raising the dim root keeps the dim and the spinner above other layers.
                    dimroot.RaiseToTop();
                }
                Layout aLayout = DimView.Instance.GetDimView();
                if (aLayout != null)
                {
                    aLayout.Add(loading);
                }
                loading.Show();

                StoreFocusController.SetFocus(loading);
                // The handler is attached after focus moves to the spinner; HideLoading detaches
                // it.
                loading.KeyEvent += OnKeyPressed;


                if (DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(StoreResources.GetText("COM_SID_LOADING_WAIT"), false);
                }
            }
        }

        public void HideLoading()
        {
            AppsLogger.Log("");
            // If no spinner exists, HideLoading does nothing, including leaving the dim in place.
            if (loading != null)
            {
                DimView.Instance.DestroyDim();
                loading.Hide();
                loading.KeyEvent -= OnKeyPressed;
            }
        }

        public void DestroyLoading()
        {
            AppsLogger.Log("");
            HideLoading();
            CommonFunctions.ComponentDispose(loading);
            // Nulling the field after disposal makes the next ShowLoading create a fresh spinner.
            loading = null;
        }
    }
}
