/*
 * Runs the component registered as "d/apps.tab", keeping the shared CurrentState.IsResume flag in
 * step with show and hide events and passing those changes to the AppsTabDataManager singleton.
 * The constructor sets up a ComponentControl backed by CompAppsTabCache and one
 * CompAppsTabElement. Run subscribes to the Vdb current page key, BPI events and the current-tab
 * vconf key, seeds IsResume and initializes the data manager before calling the base Run. When the
 * vconf tab value switches to the apps tab, the handler resets the BrazilLockManager flags and
 * notifies the data manager. The component declines requests to add rows or apps, and OnExit
 * removes the BPI registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.NUI;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.AppsTab;
using Tizen.TV.Service.AppsTab.Orientation;
using Tizen.TV.Service.AppsTab.KeyEventCenter;
using Tizen.TV.Service.AppsTab.PageManager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.ViewPlugin.Page;
using CurrentState = Tizen.TV.Service.AppsTab.PageManager.CurrentState;
using BPI = Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.System.Vconf;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Receives show and hide events through OnBPIListener and Vdb value changes through
    /// IChangeValue; both listeners are registered in Run.
    /// </summary>
    public class CompAppsTab : Component, OnBPIListener, IChangeValue
    {
        /// <summary>
        /// This key registers the component in Factory and selects cache entries in
        /// CompAppsTabCache; OnVconTabChangedEvent compares against the same text as a literal, so
        /// the two must change together.
        /// </summary>
        public static readonly string CLASS_ID = "d/apps.tab";
        public CompAppsTab(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            AppsCommonLogger.Debug("This is Apps Component process.");
            AppsCommonLogger.Error("CompAppsTab AppsVersion = " + AppsCommonDefine.AppsVersion);

            // The timing scope covers both the cache-backed control and the element setup.
            using (CheckTime c = new CheckTime("CompAppsTab Parent: " + (Parent as BPI.Entity)?.ID + " / ID: " + ID))
            {
                AppsCommonLogger.Debug("CompAppsTab Parent = " + (Parent as BPI.Entity)?.ID + ", ID = " + ID + ", instanceId = " + instanceId);

                // Member variable initialization
                m_control = new ComponentControl(this, new CompAppsTabCache(this, instanceId));
                // The component has exactly one element, so CurrentElement is always that element.
                Elements = new Element[] { new CompAppsTabElement(this) };
                CurrentElement = Elements?[0];
            }
        }

        ~CompAppsTab()
        {
            try
            {
                AppsCommonLogger.Debug("");
            }
            catch (Exception e) {
                AppsCommonLogger.Debug(e.Message);
            }
        }

        /// <summary>
        /// Factory wraps this method in a DelegateFork, and the framework calls it to create
        /// instances.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompAppsTab(parent, instanceId);
        }

        public void OnBPIEvent(BPIEvent e)
        {
            AppsCommonLogger.Debug("CompAppsTab::OnBPIEvent BEGIN, BPIEvent :" + e.ToString());

            // This check runs before the resume check, so in sidebar mode even a Hide event leaves
            // IsResume unchanged.
            if (ATCommonFunction.IsSidebarMode)
            {
                AppsCommonLogger.Debug("current is SidebarMode, just return!");
                return;
            }

            // When the apps tab is not in resume state, every event is treated as a hide,
            // including Show, and IsResume is cleared.
            if (!AppsCommonFunction.Instance.IsAppsTabResumeState())
            {
                AppsCommonLogger.Debug("current page is not " + CLASS_ID + ", just return!");

                OnHidePreCondition();
                return;
            }

            try
            {
                AppsCommonLogger.Debug("BPIEvent e : " + e.ToString());

                // Show and LongShow act only on the first showing. For example, a Show with
                // IsResume false sets it to true and calls OnResume, while a second Show leaves it
                // true and does nothing, so OnResume runs once per hide-show cycle.
                switch (e)
                {
                    case BPIEvent.Hide:
                        AppsCommonLogger.Debug("---- BPIEvent.Hide");
                        OnHidePreCondition();
                        break;
                    case BPIEvent.Show:
                    case BPIEvent.LongShow:

                        AppsCommonLogger.Debug("---- BPIEvent.Show, CurrentState.IsResume : " + CurrentState.IsResume.ToString());

                        // If it is first showing, do initialize
                        if (!CurrentState.IsResume)
                        {
                            OnShowPreCondition();

                            Singleton<AppsTabDataManager>.GetInstance().OnResume();
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug(ex.Message);
            }

            AppsCommonLogger.Debug("CompAppsTab::OnBPIEvent END");
        }

        /// <summary>
        /// This is the vconf callback registered in Run. It reads the current tab value itself
        /// instead of reading it from the node argument.
        /// </summary>
        private void OnVconTabChangedEvent(IntPtr node, IntPtr userData)
        {
            try
            {
                string AppsTab = VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_CURRENT_TAB);
                AppsCommonLogger.Debug("OnVconTabChangedEvent current Tab is : " + AppsTab + ", AppsVersion: " + AppsCommonDefine.AppsVersion);
                if (AppsTab == "d/apps.tab")
                {
                    // The data manager is notified only when the disclaimer default agreement
                    // holds or B2B is supported; otherwise the lock flags are left as they were.
                    if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport)
                    {
                        AppsCommonLogger.Debug("User has not agreed the terms.");
                    }
                    else
                    {
                        // Both lock flags are set before the data manager is notified, so
                        // OnChangedToAppsTab sees a fresh tab entry with no PIN accepted.
                        BrazilLockManager.Instance.changeInAppsTab = true;
                        BrazilLockManager.Instance.PinAccepted = false;

                        Singleton<AppsTabDataManager>.GetInstance().OnChangedToAppsTab();
                    }
                }
                else
                {
                    // Leaving the tab clears only changeInAppsTab; PinAccepted keeps its last
                    // value.
                    BrazilLockManager.Instance.changeInAppsTab = false;
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Asks the service manager to show a message box and routes the user's answer to
        /// TermsAgreementCallback.
        /// </summary>
        private void DisplayTermsAgreePopup()
        {
             AppsCommonLogger.Debug("");
             string serviceName = "AppsTabMessageBoxPopupInfo";
             Dictionary<string, string> data = new Dictionary<string, string>();
             data["type"] = ((int)PopupType.MESSAGEBOX).ToString();
             data["command"] = "AppsTabMessageBoxPopupInfo";
             Singleton<AppsServiceManager>.GetInstance().InvokeService(serviceName, data, TermsAgreementCallback, false);
        }

        private void TermsAgreementCallback(object obj)
        {
            try
            {
                AppsCommonLogger.Debug("");
                Dictionary<string, string> result_popup = obj as Dictionary<string, string>;
                if (null != result_popup)
                {
                    string popup_result;
                    // Only a "button_clicked" value of "0" opens the disclaimer in settings mode.
                    // A missing key, an empty value, any other button or a result that is not a
                    // dictionary does nothing.
                    if (result_popup.TryGetValue("button_clicked", out popup_result) && !string.IsNullOrEmpty(popup_result))
                    {
                        if (popup_result == "0")
                        {
                            Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.Settings, null, null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("exception : "+ex.Message);
            }
        }

        /// <summary>
        /// Apart from Run, this helper and OnShowPreCondition are the only places in the component
        /// that write CurrentState.IsResume.
        /// </summary>
        private void OnHidePreCondition()
        {
            AppsCommonLogger.Debug("");

            CurrentState.IsResume = false;
        }

        private void OnShowPreCondition()
        {
            AppsCommonLogger.Debug("");

            CurrentState.IsResume = true;
        }

        public override void OnShow()
        {
            AppsCommonLogger.Debug("CompAppsTab::OnShow BEGIN");
            base.OnShow();

            AppsCommonLogger.Debug("CompAppsTab::OnShow END");
        }

        public override void OnHide()
        {
            AppsCommonLogger.Debug("CompAppsTab::OnHide BEGIN");
            base.OnHide();

            AppsCommonLogger.Debug("CompAppsTab::OnHide END");
        }

        /// <summary>
        /// After the base selection handling, the component launches an app with "focustotab" set
        /// to "defaultrow" in the extra data so that focus lands on the first row's default tile.
        /// </summary>
        public override void OnSelected(Element element)
        {
            AppsCommonLogger.Debug("CompAppsTab::OnSelected BEGIN");

            base.OnSelected(element);

            AppsCommonLogger.Debug(ID + " Selected, it needs to move focus to First row default tile.");

            Dictionary<string, string> extraData = new Dictionary<string, string>();
            extraData.Add("focustotab", "defaultrow");

            AppLauncher.LaunchApp("com.quavilor.tv.csfs", extraData, false);

            AppsCommonLogger.Debug("CompAppsTab::OnSelected END");
        }

        /// <summary>
        /// Listeners are registered before IsResume is seeded and the data manager is initialized.
        /// If any step throws, the remaining steps are skipped, but base.Run still runs. The
        /// syncCount argument is not forwarded; 0 is always passed.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Debug("CompAppsTab.Run");

            try
            {
                AppsCommonLogger.Debug("Initialize for Apps Tab.");

                // Subscribe vdb value
                Singleton<Vdb>.GetInstance().RegisterListener(Vdb.StringKey.CURRENT_PAGE, this);

                // Register event
                BPIFactory.GetInstance().RegisterEvent(this);

                // Subscribe vconf value
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.VCONF_EDEN_CURRENT_TAB, new VconfCallBack(OnVconTabChangedEvent), null);


                // Init Apps Tab Pages
                CurrentState.IsResume = AppsCommonFunction.Instance.IsAppsTabResumeState();

                // Init data manager.
                Singleton<AppsTabDataManager>.GetInstance().Init();
            }
            catch (Exception e) {
                AppsCommonLogger.Debug(e.Message);
            }

            base.Run(0);
        }

        /// <summary>
        /// The base exit runs first. The current page is read only for logging, and then the BPI
        /// registration made in Run is removed.
        /// </summary>
        public override void OnExit()
        {
            AppsCommonLogger.Debug("CompAppsTab.OnExit");

            base.OnExit();

            string currentPage;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_PAGE, out currentPage);
            AppsCommonLogger.Debug("Current Page: " + currentPage);

            BPIFactory.GetInstance().UnregisterEvent(this);
        }

        /// <summary>
        /// Changes to the CURRENT_PAGE key are only logged; the other two overloads ignore their
        /// values.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value)
        {
            AppsCommonLogger.Debug("OnChangeValue key:" + key.ToString());
            AppsCommonLogger.Debug("OnChangeValue value: " + value);
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value) { }

        public void OnChangeValue(string key, object value) { }

        public override bool WantToFocus(ref int priority)
        {
            return base.WantToFocus(ref priority);
        }

        /// <summary>
        /// Priority 0 and false mean this component never accepts a new row, so the AddSource
        /// overrides below only pass through to the base.
        /// </summary>
        public override bool WantToAddSource(ref int priority, string componentId)
        {
            // Don't allow to add a row.
            priority = 0;
            return false;
        }

        public override void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            base.AddSource(componentId, from);
        }

        public override void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            base.AddSourceBG(componentId, from);
        }

        /// <summary>
        /// As with rows, apps are always declined with priority 0.
        /// </summary>
        public override bool WantToAddApp(ref int priority, string storeId)
        {
            // Don't allow to add an App. 
            priority = 0;
            return false;
        }

        public override void AddApp(string storeId)
        {
            base.AddApp(storeId);
        }

        // Switch to media.category
        private void SwitchToMediaHome()
        {
            AppsCommonLogger.Debug("");

            List<Component> mediaLayer = new List<Component>();

            AppListManager.GetInstance().GetComponents("d/media.category", ref mediaLayer);

            if (mediaLayer.Count == 0)
            {
                AppsCommonLogger.Debug("d/media.category" + " category has not created yet.");
                return;
            }

            try
            {
                BPIFactory.GetExtInstance()?.RequestLoadPage(mediaLayer[0].Node);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug(ex.ToString());
            }
        }
    }
}
