/*
 * Builds the horizontal row of quick-launch buttons and keeps their data in an AppsBridge shared
 * with the list view. The full button list is fixed at construction from device config. Initialize
 * then pushes a possibly filtered copy to the bridge before it initializes the view and subscribes
 * to its focus changes. Focus events from the view are re-raised through this layout's own event.
 * Terminate removes the subscription and ends both the view and the bridge.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.Applications;
using QuickLaunch.Apps.Model;
using QuickLaunch.Apps.View;
using QuickLaunch.Common.System;
using QuickLaunch.Config;
using QuickLaunch.System;
using QuickLaunchAppTextResource;

namespace QuickLaunch.View.Apps.View
{
    class AppsListLayout : Layout
    {
        public delegate void DelegateOnAppsListEvent(ListBase.ListEventArgs e);
        /// <summary>
        /// Starts with an empty handler, so raising it never needs a null check even when nothing
        /// has subscribed.
        /// </summary>
        public event DelegateOnAppsListEvent OnAppsListFocusChanged = (e) => { };
        AppsListView appsListView;
        AppsBridge appsBridge;

        /// <summary>
        /// Full button list as built in CreateUI; later filtering works on copies, so this always
        /// keeps every configured button.
        /// </summary>
        List<AppsItem> appsItemList = new List<AppsItem>();

        public AppsListLayout() : base(LayoutTypes.Horizontal)
        {
            this.UnitSize = new UnitSize(0, ViewConstants.AppsListHeight);
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
            LayoutParam.Align = Aligns.Center;
            CreateUI();
            UpdateLayout();
        }

        public void Initialize()
        {
            // Runs before the view initializes, so the bridge already holds this session's list.
            UpdateAppsList();
            appsListView.Initialize();
            appsListView.OnAppsListFocusChanged += OnAppsListFocusChangeEvent;
        }

        public void Terminate()
        {
            appsListView.Terminate();
            appsListView.OnAppsListFocusChanged -= OnAppsListFocusChangeEvent;
            appsBridge.Terminate();
        }

        public void Destroy()
        {
            EraseUtil.DisposeAndErase(ref appsListView);
        }

        public void SetFocus(int index)
        {
            appsListView.SetFocus(index);
        }

        public AppsBridge GetAppsBridge()
        {
            return appsBridge;
        }

        public void UpdateHighContrast(bool isHighContrast)
        {
            appsBridge.UpdateHighContrast(isHighContrast);
        }

        public List<AppsItem> GetAppsItemList()
        {
            return appsItemList;
        }

        /// <summary>
        /// Add order is the on-screen order. The color pad comes first, only on separated-color-key
        /// devices. The control pad and quick settings are always added. SmartThings follows only
        /// when that support flag is set. With both options on there are four buttons; with neither
        /// there are two.
        /// </summary>
        private void CreateUI()
        {
            appsListView = new AppsListView();
            appsBridge = new AppsBridge();
            // The view reads its items through this bridge, so the two are linked before any data
            // is pushed.
            appsListView.SetBridge(appsBridge);
            appsItemList = new List<AppsItem>();
            if (SupportConfig.IsSeperatedColorKeyCase())
            {
                appsItemList.Add(new AppsItem(AppsItemName.Color, ResourceUtil.GetResourcePath("quicklaunch_button_color"), ResourceUtil.GetResourcePath("quicklaunch_button_color"), TextResource.Resources.TV_SID_CONTROL_CBSEP_COLOR_PAD));
            }
            appsItemList.Add(new AppsItem(AppsItemName.ControlUI, ResourceUtil.GetResourcePath("quicklaunch_button_123_unfocused"), ResourceUtil.GetResourcePath("quicklaunch_button_123_focused"), TextResource.Resources.TV_SID_CONTROL_CBSEP_CONTROL_PAD));
            appsItemList.Add(new AppsItem(AppsItemName.QuickSettings, ResourceUtil.GetResourcePath("quicklaunch_button_settings_unfocused"), ResourceUtil.GetResourcePath("quicklaunch_button_settings_focused"), TextResource.Resources.TV_SID_EDEN_QUICK_SETTINGS));
            if (SupportConfig.IsDigitalButlerSupport == true)
            {
                appsItemList.Add(new AppsItem(AppsItemName.SmartThings, ResourceUtil.GetResourcePath("quicklaunch_button_smartthings_unfocused"), ResourceUtil.GetResourcePath("quicklaunch_button_smartthings_focused"), TextResource.Resources.TV_SID_SMARTTHINGS));
            }
            appsBridge.UpdateData(appsItemList);
            Add(appsListView);
        }

        private void OnAppsListFocusChangeEvent(ListBase.ListEventArgs e)
        {
            OnAppsListFocusChanged(e);
        }
        /// <summary>
        /// Copies the full list and, in maintenance mode, drops the SmartThings entry from the copy
        /// only. Each Initialize therefore starts again from the complete list.
        /// </summary>
        private void UpdateAppsList()
        {
            Log.E("UpdateAppsList");
            List<AppsItem> appsListItem = new List<AppsItem>();
            appsListItem.AddRange(appsItemList);
            if (EnvironmentConfig.IsMaintenanceMode() && appsListItem != null)
            {
                var smartThingsPreviewItem = appsListItem.Find(item => item.ItemName == AppsItemName.SmartThings);
                if (smartThingsPreviewItem != null)
                {
                    AppsItem deletedItem = smartThingsPreviewItem as AppsItem;
                    if (deletedItem != null)
                    {
                        appsListItem.Remove(deletedItem);
                        Log.E("Remove ST Preview because it's maintenance mode");
                    }
                }
            }
            appsBridge.UpdateData(appsListItem);
        }
    }
}
