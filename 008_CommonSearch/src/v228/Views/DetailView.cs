using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Sso;
using NuiWindow = Tizen.NUI.Window;

namespace Tizen.TV.Service.CommonSearch {
    /// <summary>
    /// Base for hosting a detail screen loaded at runtime from another application's shared
    /// assembly. CreateRootView builds one hidden root layout under a parent, LoadDetail loads the
    /// detail DLL once and keeps it in detailAssembly, and CreateDetailInstance builds a named type
    /// from that assembly as an SAFBaseView. ShowRootView saves the current focus and shows the
    /// root. HideDetail and ExitDetailCB hide it again, restore that focus and update the shared
    /// StateMachine flags. DestroyDetail removes the root so CreateRootView can build a new one.
    /// </summary>
    internal class DetailView {
        protected Assembly detailAssembly;
        protected Layout detailRootLayout;

        private View lastFocusedView;
        private Layout parentLayout;

        public DetailView() {}

        /// <summary>
        /// Uses the parentLayout saved by CreateRootView; clearing detailRootLayout lets a later
        /// CreateRootView build a new root.
        /// </summary>
        public void DestroyDetail() {
            if (detailRootLayout != null) {
                detailRootLayout.Hide();
                parentLayout.Remove(detailRootLayout);
                detailRootLayout.Dispose();
                detailRootLayout = null;
            }
        }

        public virtual void HideDetail() {
            SearchLogger.Log("");
            // When the detail was opened from the AOV scenario, the result view state is switched
            // to full screen and the partial-to-full event is raised before hiding.
            if (StateMachine.DetailViewState.launchFromAOV == true) {
                SearchLogger.Log("[AOV] Detail View is shown by AOV scenario, return will be fullscreen mode.");
                StateMachine.SearchResultViewState.shownViewType =
                    StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE;
                Service.Flux.SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, 0u);
            }

            if (detailRootLayout != null) {
                detailRootLayout.Hide();
            }

            StateMachine.DetailViewState.isShown = false;

            // Returns focus to the view saved by ShowRootView.
            if (lastFocusedView != null) {
                SearchLogger.Log("-----lastFocusedView focus VIEW: " + lastFocusedView);
                FocusManager.Instance.SetCurrentFocusView(lastFocusedView);
            }

            if (StateMachine.SearchResultViewState.shownViewType ==
                StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE) {
                UIType uiType = Tizen.TV.Application.AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                // In partial result mode, a Dex UI type for the search app is switched to Mobile
                // and the value is read back for the log.
                if (uiType == UIType.Dex) {
                    Tizen.TV.Application.AppContextExtension.SetUIType(UIType.Mobile);
                    uiType = Tizen.TV.Application.AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                    SearchLogger.Log("----- UIType " + uiType);
                }
            }
        }

        protected void ExitDetailCB() {
            SearchLogger.Log("-----start");
            if (StateMachine.SearchResultViewState.shownViewType ==
                StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE) {
                SearchLogger.Log("SetTransparency to true to enable the tv sound in background");
                // Window transparency is turned on in partial mode before hiding; the log line
                // gives its purpose.
                NuiWindow.Instance.SetTransparency(true);
            }
            HideDetail();
            // The KPI enter time is reset with an unknown app name.
            KpiLogger.Instance.UpdateKpiPGEnterTime("na"); // default app_name unknown.
            SearchLogger.Log("-----end");
        }

        protected bool LoadDetail(string callerApp, string dllName) {
            SearchLogger.Log("-----start");
            // Loads only once; later calls skip straight to the check below and return true while
            // an assembly is cached.
            if (null == detailAssembly) {
                ApplicationInfo fromApp = new ApplicationInfo(callerApp);
                // A caller without a shared resource path cannot supply a detail DLL, so the call
                // returns false after disposing the app info.
                if (null == fromApp || string.IsNullOrEmpty(fromApp.SharedResourcePath)) {
                    try {
                        fromApp.Dispose();
                    }
                    catch (Exception e) {
                        SearchLogger.Log("Catch Exception : " + e);
                    }

                    SearchLogger.Log("-----no app info or SharedResourcePath for " + callerApp);
                    return false;
                }

                string resPath = fromApp.SharedResourcePath + "lib/netcoreapp2.0/";
                // The net6.0-tizen8.0 folder is preferred and netcoreapp2.0 is the fallback, e.g.
                // dllName "X" gives SharedResourcePath + "lib/net6.0-tizen8.0/X.dll" first.
                string fileStr = fromApp.SharedResourcePath + "lib/net6.0-tizen8.0/" + dllName + ".dll";
                if (!File.Exists(fileStr)) {
                    fileStr = resPath + dllName + ".dll";
                }
                SearchLogger.Log("----- Load " + callerApp + " DetailAssembly, file = " + fileStr);
                if (File.Exists(fileStr)) {
                    try {
                        // Loaded into the default load context; a load failure is only logged and
                        // leaves detailAssembly null, so the method returns false.
                        detailAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(fileStr);
                    }
                    catch (Exception e) {
                        SearchLogger.Log("----- load " + callerApp + " DetailAssembly exception. Message = " + e);
                    }
                }
                else {
                    SearchLogger.Log("----- Common Detail file: " + fileStr + ", is not exists");
                }

                if (null != fromApp) {
                    fromApp.Dispose();
                    fromApp = null;
                }
            }

            if (null == detailAssembly) {
                SearchLogger.Log("----- detailAssembly == null !!!");
                return false;
            }

            SearchLogger.Log("-----end");
            return true;
        }

        protected void ShowRootView() {
            // Saved so HideDetail can restore focus; CreateRootView must have run first because
            // detailRootLayout is shown here.
            lastFocusedView = FocusManager.Instance.GetCurrentFocusView();
            if (null != lastFocusedView) {
                SearchLogger.Log("-----lastFocusedView focus VIEW: " + lastFocusedView);
            }

            // The IME panel is hidden by event so it does not stay over the detail screen.
            if (true == StateMachine.EntryViewState.isIMEShown) {
                Service.Flux.SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, null);
            }

            detailRootLayout.Show();
            // Sends a KPI page-out with the currently stored exit method.
            KpiLogger.Instance.SendKpiPageOut(KpiLogger.Instance.pgExitMethod);
        }

        /// <summary>
        /// Needs LoadDetail to have succeeded. The parameterised constructor is used only when both
        /// arrays are non-empty and the same length and a matching public constructor exists;
        /// otherwise the parameterless one is used. The result is null if the type is missing, is
        /// not an SAFBaseView, or construction throws.
        /// </summary>
        protected SAFBaseView CreateDetailInstance(string detailType, Type[] typeArr, object[] objArr) {
            SearchLogger.Log("-----start");
            Type type = null;
            try {
                type = detailAssembly.GetType(detailType);
            }
            catch (Exception e) {
                SearchLogger.Log("Catch Exception : " + e);
                return null;
            }

            SAFBaseView instance = null;
            if (type != null) {
                SearchLogger.Log("-----Type.string = " + type.FullName);
                try {
                    if (null != typeArr && null != objArr && typeArr.Length > 0 &&
                        objArr.Length == typeArr.Length) {
                        SearchLogger.Log("-----Deliver specified parameter to create instance");
                        if (null != type.GetConstructor(typeArr)) {
                            SearchLogger.Log("-----Create Instance [" + type.FullName +
                                             "] with specified parameter contructor");
                            instance = Activator.CreateInstance(type, objArr) as SAFBaseView;
                        }
                        else {
                            SearchLogger.Log("-----Not find constructor includes specified parameter");
                            instance = null;
                        }
                    }
                    else {
                        SearchLogger.Log("-----Create Instance with no parameter contructor");
                        instance = Activator.CreateInstance(type) as SAFBaseView;
                    }
                }
                catch (Exception e) {
                    SearchLogger.Log("-----Create Instance error: " + e);
                }
            }

            if (null == instance) {
                SearchLogger.Log("-----Not find Detail");
            }

            SearchLogger.Log("-----end");
            return instance;
        }

        public void CreateRootView(Layout baseLayout) {
            // Only the first call builds the root; later calls ignore baseLayout until
            // DestroyDetail clears it.
            if (detailRootLayout == null) {
                parentLayout = baseLayout;

                detailRootLayout = new Layout();
                detailRootLayout.Name = "detailRootLayout";
                detailRootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                detailRootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                detailRootLayout.LayoutParam.Align = Aligns.Center;
                parentLayout.Add(detailRootLayout);
                // The root fills the parent, is centred, and starts hidden until ShowRootView.
                detailRootLayout.Hide();
            }
        }
    }
}
