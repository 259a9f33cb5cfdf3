/*
 * A tile view that shows one app's install state. SetAppID looks up the app's AppModel, subscribes
 * to its PropertyChanged and draws the current state, and DestroyView unsubscribes. Property
 * changes are routed to UpdateInstallStatus, SetProgressValue or UpdateItemIcons.
 * UpdateInstallStatus maps the model's status to showing or hiding a progress circle, which is
 * created on first use inside "AdditionalInfo2". It also sets content by tile type: installed text
 * for app-list tiles, an install icon for related tiles, or a rebuilt icon tray for download and
 * setting tiles. Only download and setting tiles listen for parental-lock changes.
 */
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Log;

using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A AppItemBaseView class.
    /// </summary>
    public class AppItemBaseView : ItemBaseView
    {
        /// <summary>
        /// Holds whatever AppModelContainer returned for appID; it is null when the container has
        /// no model for that ID.
        /// </summary>
        protected AppModel model;
        protected ProgressCircle progressBar;

        public ListItemModel ItemData
        {
            get; set;
        }
        public int groupIndex
        {
            get; set;
        }
        public int itemIndex
        {
            get; set;
        }
        /// <summary>
        /// Within this class listIndex is only written into log messages.
        /// </summary>
        public int listIndex = -1;
        /// <summary>
        /// An empty string means no app is bound; SetAppID and DestroyView test for it before
        /// detaching the handler.
        /// </summary>
        public String appID = "";

        /// <summary>
        /// Constructor of AppItemBaseView class.
        /// </summary>
        public AppItemBaseView(ItemType type) : base(type)
        {
            AppsLogger.I("type = " + type.ToString());
            // This subscription matches the removal in DestroyView under the same type test, so
            // the two conditions must be kept in step.
            if (type == ItemType.Type_C_ImageTileBasic_02_Download || type == ItemType.Type_C_ImageTileBasic_02_Setting)
                EventMediator.On("EVENT_PARENTALLOCK_STATUS_CHANGED", OnParentalLockStatusChanged);
        }

        /// <summary>
        /// Set App ID
        /// </summary>
        /// <param name="appId">App ID</param>
        /// <returns></returns>
        public void SetAppID(String appId)
        {
            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            // When the tile is rebound, the handler is first detached from the model found for the
            // old ID, so the tile stops reacting to its previous app.
            if (appID != "")
            {
                AppsLogger.Log("In SetAppID function : Remove previous bind callback.", AppsLogger.LogLevel.LOG_ERROR);
                model = AppModelContainer.GetAppModel(appID);
                if (model != null)
                    model.PropertyChanged -= OnPropertyChanged;
            }
            appID = appId;
            model = AppModelContainer.GetAppModel(appID);
            if (model != null)
            {
                AppsLogger.Log("new App's IconUrl :" + model.AppIconUrl, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("Bind callback.", AppsLogger.LogLevel.LOG_ERROR);
                model.PropertyChanged += OnPropertyChanged;
            }
            // This runs even when no model was found; UpdateInstallStatus then returns without
            // changing the tile.
            UpdateInstallStatus();
        }

        /// <summary>
        /// Get App ID
        /// </summary>
        /// <returns>App ID</returns>
        public String GetAppID()
        {
            return appID;
        }

        /// <summary>
        /// Destroys the element.
        /// </summary>
        protected void DestroyView()
        {
            AppsLogger.Log("DestroyView", AppsLogger.LogLevel.LOG_ERROR);
            if (appID != "")
            {
                AppsLogger.Log("in DestroyView function : Remove previous bind callback.", AppsLogger.LogLevel.LOG_ERROR);
                model = AppModelContainer.GetAppModel(appID);
                if (model != null)
                    model.PropertyChanged -= OnPropertyChanged;
            }
            if (itemType == ItemType.Type_C_ImageTileBasic_02_Download || itemType == ItemType.Type_C_ImageTileBasic_02_Setting)
                EventMediator.Remove("EVENT_PARENTALLOCK_STATUS_CHANGED", OnParentalLockStatusChanged);

            // Clearing appID and model lets a later SetAppID skip the detach step.
            appID = "";
            model = null;
            base.DestroyView();
        }

        /// <summary>
        /// A function of PropertyChagned event handler
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
                return;
            AppsLogger.Log("this.itemType :" + itemType.ToString() + ",this.appID :" + appID + ",e.PropertyName = " + e.PropertyName + ",listIndex =" + listIndex, AppsLogger.LogLevel.LOG_ERROR);
            // Properties are dispatched by name, and any name not listed here is ignored.
            if (e.PropertyName == "InstallStatus")
            {
                UpdateInstallStatus();
            }
            else if (e.PropertyName == "InstallProgress")
            {
                // model is non-null here, because this handler is only attached to a model that
                // was non-null.
                SetProgressValue(model.InstallProgress);
            }
            else if (e.PropertyName == "LockStatus")
            {
                if (itemType == ItemType.Type_C_ImageTileBasic_02_Download || itemType == ItemType.Type_C_ImageTileBasic_02_Setting)
                    UpdateItemIcons();
            }
            else if (e.PropertyName == "AppIconUrl")
            {
                if (itemType == ItemType.Type_C_ImageTileBasic_02_Download || itemType == ItemType.Type_C_ImageTileBasic_02_Setting)
                {
                    AppsLogger.Log("this.appID :" + appID + ", model.AppIconUrl ==> " + model.AppIconUrl, AppsLogger.LogLevel.LOG_ERROR);
                    // An empty icon URL keeps the current main image, but the icon tray is still
                    // rebuilt.
                    if (model.AppIconUrl != "")
                    {
                        this.MainImageResourceURL = model.AppIconUrl;
                    }
                    UpdateItemIcons();
                }
            }
        }

        protected void UpdateInstallStatus()
        {
            if (model == null)
                return;
            AppsLogger.Log("model.InstallStatus = " + model.InstallStatus.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Installed hides the progress circle and shows installed content. Installing shows
            // progress without installed content, ReInstalling shows both, and None hides progress
            // and clears content. Any other status leaves the tile unchanged.
            if (model.InstallStatus == AppModel.AppInstallStatus.Status_Installed)
            {
                AppsLogger.Log("model id ==> " + model.AppId, AppsLogger.LogLevel.LOG_ERROR);
                HideProgress();
                UpdateItemContents(true);
            }
            else if (model.InstallStatus == AppModel.AppInstallStatus.Status_Installing)
            {
                SetProgressValue(model.InstallProgress);
                UpdateItemContents(false);
            }
            else if (model.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling)
            {
                SetProgressValue(model.InstallProgress);
                UpdateItemContents(true);
            }
            else if (model.InstallStatus == AppModel.AppInstallStatus.Status_None)
            {
                HideProgress();
                UpdateItemContents(false);
            }
        }

        private void CreateProgress()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The circle is created only once; after that HideProgress and SetProgressValue reuse
            // it.
            if (progressBar == null) // For the first time.
            {
                AppsLogger.Log("before create progress", AppsLogger.LogLevel.LOG_ERROR);
                try
                {
                    progressBar = new ProgressCircle("C_ProgressCircle_01")
                    {
                        UnitSize = new UnitSize(OSDDefines.PROGRESS_CIRCLE_W, OSDDefines.PROGRESS_CIRCLE_W),
                        ParentOrigin = ParentOrigin.Center,
                        PivotPoint = PivotPoint.Center,
                        PositionUsesPivotPoint = true,
                    };
                    AppsLogger.Log("creating progress", AppsLogger.LogLevel.LOG_ERROR);
                    progressBar.UpdateLayout();
                    // Failures are logged and swallowed, so SetProgressValue goes on and checks
                    // progressBar for null again.
                    GetElement("AdditionalInfo2").Add(progressBar);
                }
                catch (Exception e)
                {
                    AppsLogger.Log("exception: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
                AppsLogger.Log("after create progress", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private void HideProgress()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (progressBar != null)
            {
                progressBar.Hide();
                // Value and text are reset so the hidden circle holds no stale percentage.
                progressBar.CurrentValue = 0;
                progressBar.CurrentValueText = "0";
            }
        }

        private void SetProgressValue(int value)
        {
            try
            {
                AppsLogger.Log(value, AppsLogger.LogLevel.LOG_ERROR);
                // -1 means hide. For example, InstallProgress -1 hides the circle, while 45 shows
                // it with value 45 and text "45".
                if (value == -1)
                {
                    HideProgress();
                    return;
                }
                if (progressBar == null)
                    CreateProgress();
                // Checked again because CreateProgress can fail and leave progressBar null.
                if (progressBar != null)
                {
                    progressBar.Show();
                    progressBar.CurrentValue = value;
                    progressBar.CurrentValueText = value.ToString();
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private void UpdateItemContents(bool bInstall)
        {
            AppsLogger.Log("bInstall = " + bInstall.ToString() + ",itemType:" + itemType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (bInstall)
            {
                if(itemType == ItemType.Type_C_ImageTileBottom_02_Applist)
                {
                    AppsLogger.Log("update install text ", AppsLogger.LogLevel.LOG_ERROR);
                    this.SubText1 = StoreResources.GetText("COM_TV_SID_INSTALLED");
                }
                else if(itemType == ItemType.Type_C_ImageTileBasic_02_Related)
                {
                    AppsLogger.Log("updateDetailList icon : " + itemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    List<string> icons = new List<string>();
                    icons.Clear();
                    icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_install"));
                    this.InfoTrayResourceURLList = icons;
                    this.GetElement("AdditionalArea")?.UpdateLayout();
                }
                else if (itemType == ItemType.Type_C_ImageTileBasic_02_Download || itemType == ItemType.Type_C_ImageTileBasic_02_Setting)
                    UpdateItemIcons();
            }
            else
            {
                // On the not-installed path only the app-list text and the related tray are
                // cleared; download and setting tiles are left as they are.
                if (itemType == ItemType.Type_C_ImageTileBottom_02_Applist)
                {
                    this.SubText1 = "";
                }
                else if (itemType == ItemType.Type_C_ImageTileBasic_02_Related)
                {
                    this.InfoTrayResourceURLList = null;
                }
            }
        }

        private void UpdateItemIcons()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (model == null)
            {
                AppsLogger.Log("model is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            // The icon list is built fresh on each call, in this order: update, lock, screen
            // mirroring, USB.
            List<string> icons = new List<string>();
            if (model.is_need_update)
                icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_update"));
            AppsLogger.Log(" IsLock :" + model.IsLock.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // The lock icon needs all three of these: not hotel mode, a locked app, and parental
            // lock switched on.
            if (!DeviceInfo.Instance.IsHotelMode && model.IsLock)
            {
                if (DeviceInfo.Instance.bParentalLock)
                    icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
                else
                    icons.Remove(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }
            if (model.is_multi_screen2)
                icons.Add(ResourceManager.GetCommonResourcePath("i_icon_device_m_screenmirroring"));
            if (model.IsUsbInstall)
                icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_usb"));

            try
            {
                AppsLogger.Log(" icons.Count :" + icons.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                // An empty list sets the tray to null, which clears any icons shown before.
                if (icons.Count > 0)
                {
                    this.InfoTrayResourceURLList = icons;
                    this.GetElement("AdditionalArea")?.UpdateLayout();
                }
                else
                {
                    AppsLogger.Log("There is no icon.", AppsLogger.LogLevel.LOG_ERROR);
                    this.InfoTrayResourceURLList = null;
                }
            }
            catch (Exception e)
            {
                AppsLogger.E("UpdateItemIcons e = " + e.Message);
            }
        }

        /// <summary>
        /// This is registered only for download and setting tiles. The argument is ignored, and the
        /// icons are rebuilt from the current model and device state.
        /// </summary>
        private void OnParentalLockStatusChanged(Object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            UpdateItemIcons();
        }
    }
}
