/*
 * Gathers static helpers for the store's app screens: adding an app to the home launcher, deciding
 * whether an app can be removed and which option rows are usable, opening or launching an app from
 * a list, showing error popups, mapping locale names, and acting on beta test apps and auto-update
 * results. AddToHome first calls IsAvailableAddToHome, which reads five launcher lists from vconf
 * and scans each one with FindAppInHome. CheckOptionAvailable reuses CheckAppRemovable for its
 * removal row. The only shared state is the static bAutoUpdateChecked flag, which
 * OnCheckAutoUpdate reads and sets. Several methods catch exceptions and only log them, so their
 * callers see a default result rather than an error.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Holds no instance state; every member is static, so callers use the class name directly.
    /// </summary>
    public class CommonOperation
    {
        /// <summary>
        /// true: auto update popup already checked
        /// false: not checked yet
        /// </summary>
        private static bool bAutoUpdateChecked = false;

        /// <summary>
        /// Add to Home
        /// </summary>
        public static void AddToHome(string appId, string appTitle, string iconURL, FluxViewEx lastFocusWidget)
        {
            // Hotel mode and apps in the built-in dictionary are refused before any launcher list
            // is read, with the AddToHomeFailed message box anchored on lastFocusWidget.
            if (DeviceInfo.Instance.IsHotelMode || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
            {
                AppsLogger.Log("Hotel Mode / builtin app doesn't support!");

                JsonData popupData = new JsonData();
                popupData["msgBoxType"] = (int)CommonDefines.MessageBoxType.AddToHomeFailed;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, popupData);
                return;
            }

            AppsLogger.I("AddToHome, appId: " + appId + ",appTitle:" + appTitle + ",iconURL:" + iconURL);

            // Both flags are filled by IsAvailableAddToHome; its return value is ignored here
            // because every path there returns true, so only the out values decide the outcome.
            bool bAvailable = false;
            bool bReachMax = false;
            IsAvailableAddToHome(appId, out bAvailable, out bReachMax);

            // Three refusals use three different message box types: AddToHomeFailed for hotel or
            // built-in apps, AlreadyExistInHome when the app is already in a launcher list, and
            // AddToHomeFail when the max count is reached.
            if (!bAvailable)
            {
                AppsLogger.Log("It has already added to home,failed to add to home. ");

                JsonData popupData = new JsonData();
                popupData["msgBoxType"] = (int)CommonDefines.MessageBoxType.AlreadyExistInHome;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, popupData);
                return;
            }
            else
            {
                if (bReachMax)
                {
                    AppsLogger.Log("It has reached to max count,failed to add to home. ");
                    JsonData popupData = new JsonData();
                    popupData["msgBoxType"] = (int)CommonDefines.MessageBoxType.AddToHomeFail;
                    PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, popupData);
                    return;
                }
            }

            AppsLogger.I("Add to home");
            // The add is done by launching another package whose ID comes from DeviceInfo; that
            // package receives the app details as extra data, rather than this code editing the
            // launcher lists itself.
            string pkgname = DeviceInfo.GetInstance().AddToHomePkgName;

            try
            {
                AppControl myAppControl = new AppControl();
                myAppControl.ApplicationId = pkgname;

                AppsLogger.Log("ApplicationId : " + pkgname);

                // Extras are attached only when ExtraData exists. The --root entry is built from
                // the same package name, so a package name P gives /usr/apps/P/, and the same
                // iconURL is passed for both the focused and the unfocused icon.
                if (myAppControl.ExtraData != null)
                {
                    myAppControl.ExtraData.Add("--root", "/usr/apps/" + DeviceInfo.GetInstance().AddToHomePkgName + "/");
                    myAppControl.ExtraData.Add("type", "web_app");
                    myAppControl.ExtraData.Add("appId", appId);
                    myAppControl.ExtraData.Add("title", appTitle);
                    myAppControl.ExtraData.Add("iconPathFocus", iconURL);
                    myAppControl.ExtraData.Add("iconPathUnfocus", iconURL);
                }

                AppControl.SendLaunchRequest(myAppControl);
            }
            catch (Exception e)
            {
                // A failed launch request is only logged; no popup is shown and the method still
                // logs its end, so the caller gets no signal of failure.
                AppsLogger.Log("SendLaunchRequest exception e: " + e.ToString());
            }

            AppsLogger.Log("Add to home end");
        }

        /// <summary>
        /// Searches the launcher lists stored in vconf in a fixed order (media, game, workspace,
        /// ambient, LifePlus) and stops at the first list that contains appId, setting bAvailable
        /// to false. bReachMax is set to false at the start and left that way here. The return
        /// value is true on every path, so callers must read the out parameters.
        /// </summary>
        public static bool IsAvailableAddToHome(string appId, out bool bAvailable, out bool bReachMax)
        {
            bAvailable = true;
            bReachMax = false;

            AppsLogger.Log("appId = " + appId);

            // If reading or logging any list throws, the search stops at that point and control
            // falls through to the code after the catch, so the app is reported as available.
            try
            {
                string value = VconfWrapper.GetString(CommonDefines.DB_EDEN_LAUNCHER_LIST);
                CommonFunctions.PrintfWholeStr("Media Launcher value :", value);

                if (FindAppInHome(appId, value))
                {
                    AppsLogger.Log("Find this app in Media Launcher list,  just return!");

                    bAvailable = false;
                    return true;
                }

                string value1 = VconfWrapper.GetString(CommonDefines.DB_GAME_HOME_LAUNCHER_LIST);
                CommonFunctions.PrintfWholeStr("Game Launcher value :", value1);

                if (FindAppInHome(appId, value1))
                {
                    AppsLogger.Log("Find this app in Media Launcher list,  just return!");

                    bAvailable = false;
                    return true;
                }

                string value2 = VconfWrapper.GetString(CommonDefines.DB_WORKSPACE_LAUNCHER_LIST);
                CommonFunctions.PrintfWholeStr("WorkSpaceList Launcher value :", value2);

                if (FindAppInHome(appId, value2))
                {
                    AppsLogger.Log("Find this app in Work Space List,  just return!");

                    bAvailable = false;
                    return true;
                }

                string value4 = VconfWrapper.GetString(CommonDefines.DB_AMBIENT_LAUNCHER_LIST);
                CommonFunctions.PrintfWholeStr("AmbientList Launcher value :", value4);

                if (FindAppInHome(appId, value4))
                {
                    AppsLogger.Log("Find this app in AmbientList,  just return!");

                    bAvailable = false;
                    return true;
                }

                string value5 = VconfWrapper.GetString(CommonDefines.DB_LifePlus_LAUNCHER_LIST);
                CommonFunctions.PrintfWholeStr("LifePlusList Launcher value :", value5);

                if (FindAppInHome(appId, value5))
                {
                    AppsLogger.Log("Find this app in LifePlusList,  just return!");

                    bAvailable = false;
                    return true;
                }
            }
            catch(Exception ex)
            {
                AppsLogger.Log("Exception Happen! ex = " + ex);
            }

            // Reached both when no list matched and when an exception occurred; each case leaves
            // the app available.
            bAvailable = true;
            AppsLogger.Log("Didn't Find this app in home,  Available AddToHome");
            return true;
        }

        /// <summary>
        /// Parses one launcher list as JSON and looks for an entry in app_layer.list whose id, as a
        /// string, equals appId exactly, with case counted. For example,
        /// {'app_layer':{'list':[{'id':'a'},{'id':'b'}]}} with appId b returns true at the second
        /// entry. Malformed JSON, or an exception during the lookups, is caught and treated as not
        /// found.
        /// </summary>
        private static bool FindAppInHome(string appId, string homeData)
        {
            try
            {
                JsonData orgData = JsonMapper.ToObject(homeData);

                if (orgData != null && orgData["app_layer"] != null)
                {
                    JsonData layerList = orgData["app_layer"];

                    if (layerList != null && layerList["list"] != null)
                    {
                        int iCount = 0;
                        iCount = layerList["list"].Count;
                        AppsLogger.Log("list count = " + iCount);

                        // Entries that are null or have no id are skipped rather than ending the
                        // scan.
                        for (int i = 0; i < iCount; ++i)
                        {
                            JsonData layerListData = layerList["list"][i];
                            if (layerListData != null && layerListData["id"] != null) 
                            {
                                AppsLogger.Log("id:" + layerListData["id"]);
                                if (layerListData["id"].ToString().Equals(appId))
                                {
                                    AppsLogger.Log("Find this app in home,  app id is : " + appId);
                                    return true;
                                }
                            }
                        }
                    }
                }

                AppsLogger.Log("Didn't find this app.");
            }
            catch (Exception ex)
            {
                AppsLogger.Log("FindAppInHome Exception Happen! e = " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Check App can removable or not
        /// </summary>
        public static bool CheckAppRemovable(AppModel appModel)
        {
            // Decides removability by testing rules in order, first match wins: installing or
            // reinstalling apps, the e-Manual titles and listed ID, and built-in apps are never
            // removable; otherwise the country flag from DeviceInfo makes the app removable and
            // skips the remaining checks. A null model returns false.
            if (appModel == null)
            {
                AppsLogger.Log("appModel is null!");
                return false;
            }

            AppsLogger.Log("CheckAppRemovable appModel id = " + appModel.AppId + ", app_title = " + appModel.app_title);

            // Starts as true so that any app not caught by a rule below is removable. If a
            // property such as app_title is null, Equals throws, the catch logs it and the value
            // held at that moment is returned, which is still true when the throw happens in the
            // first checks.
            bool bRemovable = true;

            try
            {
                //Installing Condition
                if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing ||
                    appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling)
                {
                    bRemovable = false;
                }
                else if (appModel.app_title.Equals("emanual") ||
                         appModel.app_title.Equals("e-Manual") ||
                         appModel.AppId.Equals("20242100003"))
                {
                    //e-Manual not removable
                    bRemovable = false;
                }
                else if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appModel.AppId))
                {
                    bRemovable = false;
                }
                else if (DeviceInfo.Instance.IsRemovableByCountry)
                {
                    //SetDeleteFlag = "on"
                    bRemovable = true;
                }
                else
                {
                    // if app_featured = 2 or is_removable = false,  means uninstall disable
                    if (appModel.app_title.Equals("Web Browser")||
                         appModel.app_title.Equals("Internet") ||
                         appModel.AppId.Equals("org.tizen.browser") ||
                         appModel.AppId.Equals("3202010022079"))
                    {
                        // For the browser titles and IDs, is_removable false blocks removal
                        // whatever app_featured is, which the general test below does only when
                        // app_featured is 1.
                        if (appModel.app_featured.Equals(2) || !appModel.is_removable)
                        {
                            bRemovable = false;
                        }
                    }

                    //SetDeleteFlag = off
                    if ( appModel.app_featured.Equals(2) ||
                        (appModel.app_featured.Equals(1) && !appModel.is_removable) ||
                         appModel.AppId.Equals("3202106024199") ||
                         appModel.AppId.Equals("Ja2mti1oVw.PSBWebApp") ) 
                    {
                        // Without the country flag, app_featured 2 always blocks removal,
                        // app_featured 1 blocks it only when is_removable is false, and two listed
                        // IDs are blocked regardless. For example, app_featured 1 with
                        // is_removable true and no other match stays removable, while the same app
                        // with is_removable false does not.
                        bRemovable = false;
                    }                    
                }
            }
            catch(Exception ex)
            {
                AppsLogger.Log("CheckAppRemovable e = " + ex.Message);
            }

            AppsLogger.Log("CheckAppRemovable bRemovable = " + bRemovable);
            return bRemovable;
        }

        /// <summary>
        /// set option list option available
        /// </summary>
        public static bool CheckOptionAvailable(int optionIndex, ListItemModel model)
        {
            // Returns whether one row of the options list is usable for the app behind model. A
            // null model, or an ID with no AppModel, returns false for every row. Each case starts
            // from true and can only turn it off: index 0 is the Remove row via CheckAppRemovable,
            // 1 the Auto-Update row, 2 the Lock row, 4 the home row and 5 the hide row, while 6
            // and any other index, such as 3, stay available.
            if (model == null)
            {
                return false;
            }

            bool bAvailable = true;

            AppModel appModel = AppModelContainer.GetAppModel(model.Id);
            if (appModel == null)
            {
                AppsLogger.Log("appModel is null! model.Id = " + model.Id);
                return false;
            }
            AppsLogger.Log("model.Id = " + model.Id + ", app_title = " + appModel.app_title);

            switch (optionIndex)
            {
                case 1:
                    {
                        //continue to focus "Auto-Update" row if device is hotel mode or InstallStatus is Installing/Re_Installing
                        if (DeviceInfo.Instance.IsHotelMode ||
                            appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing ||
                            appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling ||
                            BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id) )
                        {
                            bAvailable = false;
                        }
                        break;
                    }
                // The Lock row also needs parental lock to be on: with bParentalLock false it is
                // unavailable even for an ordinary installed app. Hotel mode, IsLFDModel returning
                // true, installing states, three listed IDs and built-in apps also turn it off.
                case 2:
                    {
                        AppsLogger.Log("IsHotelMode = " + DeviceInfo.Instance.IsHotelMode +" ,IsParentalLock = " + DeviceInfo.Instance.bParentalLock);

                        // continue to focus "Lock" row if
                        // hotel mode,  PSB model,  not Parental Lock,  InstallStatus is Installing/Re_Installingm,  is BST app
                        if (DeviceInfo.Instance.IsHotelMode ||
                            CommonStatusFunction.IsLFDModel() ||
                            !DeviceInfo.Instance.bParentalLock ||
                            appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing ||
                            appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling ||
                            model.Id.Equals("3202106024199") || model.Id.Equals("Ja2mti1oVw.PSBWebApp") ||
                            model.Id.Equals("3202108024633") ||
                            BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id) )
                        {
                            bAvailable = false;
                        }
                        break;
                    }
                case 0:
                    {
                        //Remove Apps is removable or not
                        if (CheckAppRemovable(appModel))
                        {
                            bAvailable = true;
                        }
                        else
                        {
                            bAvailable = false;
                        }
                        break;
                    }
                // In retail mode the home row is off for every app; otherwise it is off for
                // installing apps, apps with installed_source_type 3, USB-installed apps, built-in
                // apps and the listed titles and IDs. Titles here are read from model.MainText,
                // not from appModel.app_title as in CheckAppRemovable.
                case 4:
                    {
                        // NA retail model, continue to focus home row.
                        if (CommonStatusFunction.IsRetailMode())
                        {
                            bAvailable = false;
                        }
                        else
                        {
                            if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing ||
                                appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling ||
                                appModel.installed_source_type.Equals(3) ||
                                model.MainText.Equals("emanual") ||
                                model.MainText.Equals("e-Manual") ||
                                model.MainText.Equals("Web Browser") ||
                                model.Id.Equals("org.tizen.browser") ||
                                model.Id.Equals("3202010022079")  ||
                                model.Id.Equals("20242100003")  ||
                                appModel.IsUsbInstall ||
                                BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id) ) //home Option Not available
                            {
                                bAvailable = false;
                            }
                        }
                        break;
                    }
                // The hide row uses the same retail rule and much the same list as the home row,
                // but does not look at install status or USB install, and it adds two further
                // listed IDs.
                case 5:
                    {
                        // NA retail model, continue to focus 'hide' row.
                        if (CommonStatusFunction.IsRetailMode())
                        {
                            bAvailable = false;
                        }
                        else
                        {
                            if (appModel.installed_source_type.Equals(3) ||
                            model.MainText.Equals("emanual") ||
                            model.MainText.Equals("e-Manual") ||
                            model.MainText.Equals("Web Browser") ||
                            model.Id.Equals("org.tizen.browser") ||
                            model.Id.Equals("3202010022079")||
                            model.Id.Equals("20242100003") || //e-Manual not removable
                            model.Id.Equals("3202106024199") ||
                            model.Id.Equals("Ja2mti1oVw.PSBWebApp") ||
                            BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id))  // hide Option Not available
                            {
                                bAvailable = false;
                            }
                        }
                        break;
                    }
                // Row 6 has no rule, so it is available whenever both model lookups succeed.
                case 6:
                {
                        break;
                    }
                default:
                    break;
            }

            AppsLogger.Log("CheckOptionAvailable, optionIndex = " + optionIndex + ", bAvailable = " + bAvailable);
            return bAvailable;
        }

        /// <summary>
        ///  get path of common resource and image
        /// </summary>
        public static string GetPkgSharedResPath (string pkgName)
        {
            // Starts from an empty string and replaces it with SharedResourcePath; the
            // ApplicationInfo is disposed once the path has been copied out.
            string resPath = "";

            ApplicationInfo detailAppInfo = new ApplicationInfo(pkgName);
            if (detailAppInfo != null)
            {
                AppsLogger.Log("detailAppInfo.SharedResourcePath = " + detailAppInfo.SharedResourcePath);
                resPath = detailAppInfo.SharedResourcePath;
                detailAppInfo.Dispose();
            }
            AppsLogger.Log("resPath = " + resPath);
            return resPath;
        }

        /// <summary>
        /// show serve error msg box
        /// </summary>
        public static void ShowSeverErrorMsgBox(string errorCode = "")
        {
            // The popup has no anchor widget and carries errorCode, empty by default, next to the
            // NetworkError type. EVENT_MAIN_UPDATE_LAYOUT is raised with no payload after the
            // loading view is hidden and before the popup is shown.
            AppsLogger.Log("");

            // need hide loading view if it showed. otherwise,  can't operate msgbox
            LoadingView.Instance.HideLoading();

            EventMediator.Trigger("EVENT_MAIN_UPDATE_LAYOUT", null);

            JsonData popupData = new JsonData();
            popupData["msgBoxType"] = (int)CommonDefines.MessageBoxType.NetworkError;
            popupData["errorCode"] = errorCode;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, popupData);
        }

        /// <summary>
        /// show app not support msg box
        /// </summary>
        public static void ShowAppNotSupportMsgBox(string errorCode = "")
        {
            // Same steps as ShowSeverErrorMsgBox but with the AppNotSupport type, and no layout
            // update event is raised.
            AppsLogger.Log("");

            // need hide loading view if it showed. otherwise,  can't operate msgbox
            LoadingView.Instance.HideLoading();

            JsonData popupData = new JsonData();
            popupData["msgBoxType"] = (int)CommonDefines.MessageBoxType.AppNotSupport;
            popupData["errorCode"] = errorCode;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, popupData);
        }

        /*
         * click myapps item 
         * if installed,  run app
         * if not installed,  open detail view
         */
        public static void ClickMyAppsItem(ListHEx linearView, ListItemModel model, int groupIndex, int itemIndex)
        {
            // Installed apps are launched, unless their AppModel reports Status_Installing, in
            // which case an updating toast is shown instead; Status_ReInstalling is not tested
            // here and leads to a launch. Apps that are not installed open DetailView. A null
            // model throws when model.Id is read.
            if (linearView == null)
            {
                AppsLogger.Log("linearView.is null");
                return;
            }

            AppsLogger.Log("linearView.Name = " + linearView.Name);

            if (WasWrapper.IsInstalledApp(model.Id))
            {
                AppModel appModel = AppModelContainer.GetAppModel(model.Id);
                AppsLogger.Log("IsAppInstalling = " + appModel?.InstallStatus);

                if (appModel != null && appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing)
                {
                    //Installing state need toast pop-up
                    InstallWrapper.DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdating, model.Id);
                }
                else
                {
                    // run app
                    LaunchWrapper.LaunchApp(model.Id, "", "");
                }
            }
            else
            {
                // The navigation record holds two parameter sets: for the current view, the
                // focused widget with its group and item indices; for DetailView, only the app ID.
                // GetFocus is called twice and both results are stored.
                ViewInfo currentview = new ViewInfo();
                currentview.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                currentview.navigateViewInfo.ViewID = "DetailView";
                currentview.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

                AppsViewInfo appparam = new AppsViewInfo();
                appparam.FocusWidget = StoreFocusController.GetFocus();
                appparam.FocusWidgetGroupIndex = groupIndex;
                appparam.FocusWidgetItemIndex = itemIndex;

                AppsViewInfo navigateparam = new AppsViewInfo();
                navigateparam.AppID = model.Id;

                currentview.currentViewInfo.Parameter = appparam;
                currentview.navigateViewInfo.Parameter = navigateparam;

                Router.GetInstance().Navigate("DetailView", currentview);
            }
        }

        /// <summary>
        /// get view count which attached to the layer
        /// </summary>
        /// <returns></returns>
        public static int GetAttachedViewCnt(Tizen.NUI.Layer layer)
        {
            // Counts every view in the layer's tree: each direct child is counted together with
            // all its descendants through GetChildCnt, while the layer itself is not counted. A
            // null or empty layer gives 0.
            if (layer == null)
            {
                return 0;
            }

            int iCount = 0;
            uint childCount = layer.GetChildCount();
            if (childCount == 0)
            {
                return iCount;
            }

            for (uint i = 0; i < childCount; i++)
            {
                Tizen.NUI.BaseComponents.View childView = layer.GetChildAt(i);
                if (childView != null)
                {
                    iCount += GetChildCnt(childView);
                }
            }
            return iCount;
        }

        /// <summary>
        ///  Get child count of the special view
        /// </summary>
        public static int GetChildCnt(Tizen.NUI.BaseComponents.View view)
        {
            // Counts the view itself plus all its descendants by recursion; a null view counts 0
            // and a leaf counts 1. For example, a view with two children, one of which has a child
            // of its own, gives 1 + 1 + (1 + 1) = 4. Null children are skipped.
            if (view == null)
            {
                return 0;
            }

            int iCount = 1;
            uint childCount = view.GetChildCount();
            if (childCount == 0)
            {
                return iCount;
            }

            for (uint i = 0; i < childCount; i++)
            {
                Tizen.NUI.BaseComponents.View childView = view.GetChildAt(i);
                if (childView != null)
                {
                    iCount += GetChildCnt(childView);
                }
            }
            return iCount;
        }

        /*
         * convert tizen lacale to dotnet locale
         */
        public static string TizenToDotnetLocale(string localeLanguage)
        {
            // Drops everything from the first dot on, so an encoding suffix such as en_US.UTF-8
            // leaves en_US. A null argument throws when Contains is called.
            if (localeLanguage.Contains("."))
            {
                localeLanguage = localeLanguage.Substring(0, localeLanguage.IndexOf('.'));
            }

            // Only the listed Tizen names are remapped; all others pass through unchanged. Some
            // targets still contain underscores, which the final Replace turns into hyphens, so
            // ckb_I becomes ckb_IQ and then ckb-IQ, while uz_UZ@cyrillic becomes uz-Cyrl-UZ. en_US
            // hits no case and just becomes en-US.
            switch (localeLanguage)
            {
                case "az_AZ":
                    localeLanguage = "az-Cyrl-AZ";
                    break;
                case "bs_BA":
                    localeLanguage = "bs";
                    break;
                case "ckb-I":
                case "ckb_I":
                    localeLanguage = "ckb_IQ";
                    break;
                case "kok_I":
                    localeLanguage = "kok_IN";
                    break;
                case "sr_RS":
                    localeLanguage = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    localeLanguage = "uz-Cyrl-UZ";
                    break;
                case "pa_PK":
                    localeLanguage = "pa-IN";
                    break;
                case "ha_NG":
                    localeLanguage = "ha-Latn-NG";
                    break;
                case "ku_TR":
                    localeLanguage = "ku";
                    break;
                case "mni_I":
                    localeLanguage = "mni_IN";
                    break;
                case "sat_I":
                    localeLanguage = "sat_IN";
                    break;
                case "mai_I":
                    localeLanguage = "mai_IN";
                    break;
            }

            // tizen locale is like en_US,  however dotnet locale is like en-US,so need replace
            return localeLanguage.Replace('_', '-');
        }

        /*
         * click betatest, reinstall or uninstall, focus listItem needed
         * OnPressLeave
         */
        public static void OnPressLeave(Tizen.TV.FLUX.Component.Component itemView, ListItemModel itemModel ,AppModel appModel)
        {
            // Acts only on beta test apps with a non-null itemView. It first resets the terms
            // checkbox in the cached DetailView model and shows the normal version there when one
            // exists, then either reinstalls the normal app, when IsNormalAppExistence is true, or
            // uninstalls the beta app; both paths remove the BTGID entry from vconf. Any
            // exception, such as from a null itemModel, is only logged.
            try
            {
                AppsLogger.Log("");
                if (itemView == null)
                {
                    return;
                }

                if (!BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id))
                {
                    AppsLogger.Log("Not betaTest app.");
                    return;
                }

                //BetaTest App need reset terms checked state

                DetailViewModel detailModel = ViewModelContainer.GetViewModel("DetailView", null, itemModel.Id) as DetailViewModel;
                if (detailModel != null && detailModel.model != null)
                {
                    detailModel.model.IsTermsChecked = false;

                    //get normal version,  show it
                    string normalVersion = BetaTestDataManager.Instance.GetNormalAppVersion(itemModel.Id);
                    AppsLogger.Log("normalVersion = " + normalVersion);

                    if (BetaTestDataManager.Instance.IsNormalAppExistence(itemModel.Id) && !string.IsNullOrEmpty(normalVersion))
                    {
                        detailModel.model.version = normalVersion;
                    }
                }

                //isNormalAppExistence  true means current is beta, reinstall => install normal APP
                if (BetaTestDataManager.Instance.IsNormalAppExistence(itemModel.Id))
                {
                    AppsLogger.Log("reinstall case");
                    // In the reinstall case the BTGID is removed before InstallApp is called,
                    // whereas the uninstall case removes it after UninstallApp. A null appModel
                    // here throws after the BTGID has already been removed.
                    BetaTestDataManager.Instance.RemoveBTGIDFromVconf(itemModel.Id);

                    InstallMgr.InstallApp(itemModel.Id, itemModel.MainText, appModel.app_size, false, appModel.AppIconUrl);

                    // if built in app,  need remove it in Apps
                    if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(itemModel.Id))
                    {
                        AppsLogger.Log("After reinstall built in app,  need remove it from Apps.");

                        // For built-in apps an EVENT_UNINSTALL_START event is raised with the ID
                        // under both the app_id and appID keys, so a listener reading either key
                        // gets it.
                        JsonData jsonData = new JsonData();
                        jsonData["app_id"] = itemModel.Id;
                        jsonData["appID"] = itemModel.Id;
                        jsonData["eventType"] = "EVENT_UNINSTALL_START";

                        EventMediator.Trigger("EVENT_UNINSTALL_START", jsonData);
                    }
                }
                else
                {
                    AppsLogger.Log("uninstall case");

                    UninstallMgr.UninstallApp(itemModel.Id);

                    AppsLogger.Log("use new api to uninstall betatest app then remove BTGID.");
                    BetaTestDataManager.Instance.RemoveBTGIDFromVconf(itemModel.Id);
                }
            }
            catch(Exception ee)
            {
                AppsLogger.Log("Exception = " + ee.Message);
            }
        }

        public static void CheckAppSyncAndAutoUpdate()
        {
            // Starts app sync, auto-update monitoring and the fetch of installing apps, in that
            // order, only when a WAS ready marker file exists; with no marker it logs and returns
            // without calling any of them.
            AppsLogger.Log("CheckAppSyncAndAutoUpdate");

            // need check was start ready or not,  otherwise,  it's can't call WAS service
            bool wasReady = File.Exists("/run/was_ready") || File.Exists(Path.Combine(AppContext.BaseDirectory, "was_ready")); // the device marker, or the one beside the program
            // The marker is tested once at call time with no waiting, so if it appears later this
            // method has to be called again for the three steps to run.
            AppsLogger.Log("wasReady = " + wasReady);

            if ( !wasReady )
            {
                AppsLogger.Log("WAS process not ready,  can't call was AppManager API!");
                return;
            }

            SyncWrapper.StartSync();
            AutoUpdateWrapper.MonitorAppAutoUpdate();
            //InstallingApps related
            InstallWrapper.GetInstallingApps(null);
        }

        public static void OnCheckYoutubeUpdate()
        {
            try
            {
                // Shows the auto-update popup when the stored YouTube update status is 0 and app
                // auto-update is on, then writes 2 so that later checks do nothing. A GetInt
                // result of -1, or a status of -1, skips the check, and statuses 1 and 2 show
                // nothing.
                AppsLogger.Log("Check Youtube Update status when first enter Appstore.");

                int youtubeUpdateStatus = -1;

                //0: update failed  1: update success 2: already show popup
                int result = Vconf.GetInt(CommonDefines.DB_COBALT_YOUTUBE_UPDATE, out youtubeUpdateStatus);
                AppsLogger.Log("result = " + result);
                AppsLogger.Log("youtubeUpdateStatus = " + youtubeUpdateStatus);

                if (result != -1 && youtubeUpdateStatus != -1)
                {
                    bool isAutoUpdateOn = VconfWrapper.GetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE);
                    AppsLogger.Log("isAutoUpdateOn = " + isAutoUpdateOn);

                    //only when auto update on,  if youtube update failed,  show popup.
                    if (isAutoUpdateOn && youtubeUpdateStatus == 0)
                    {
                        PopupController.ShowPopup(CommonDefines.PopupType.AutoUpdatePopup, null);

                        AppsLogger.Log("After show youtube update fail popup,  set vconf value to 2.");
                        VconfWrapper.SetInt(CommonDefines.DB_COBALT_YOUTUBE_UPDATE, 2);
                    }
                }
            }
            catch(Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }
        }

        public static void OnCheckAutoUpdate()
        {
            // Shows the auto-update popup when auto-update is on, CheckAppAutoUpdateState gives 2
            // or 4 (complete or memory-full failure, per the log text), the popup has not been
            // shown before, and after GetDeviceNeedMemory the auto-update collection holds at
            // least one entry. bAutoUpdateChecked is set only when the popup is actually shown, so
            // an empty list leaves later calls free to try again.
            AppsLogger.Log("");

            //check again on HubMain
            bool isAutoUpdateOn = VconfWrapper.GetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE);
            int autoUpdateStatus = (int)AutoUpdateWrapper.CheckAppAutoUpdateState();

            AppsLogger.Log("autoUpdateStatus[0:init, 1:start, 2:complete, 3:failed other, 4: failed memory full] = " + autoUpdateStatus);

            //only when auto update on,  if show popup
            if (isAutoUpdateOn)
            {
                if (autoUpdateStatus == 2 || autoUpdateStatus == 4)
                {
                    if (!bAutoUpdateChecked)
                    {
                        AutoUpdateViewModel.GetDeviceNeedMemory();
                        AppsLogger.Log("AutoUpdateViewModel.AutoUpdateCollection.DataList.Count = " + AutoUpdateViewModel.autoUpdateCollection?.DataList?.Count);

                        if (AutoUpdateViewModel.autoUpdateCollection != null)
                        {
                            // DataList?.Count yields null when DataList is null, and null > 0 is
                            // false, so a missing list behaves like an empty one.
                            if (AutoUpdateViewModel.autoUpdateCollection.DataList?.Count > 0)
                            {
                                PopupController.ShowPopup(CommonDefines.PopupType.AutoUpdatePopup, null);
                                bAutoUpdateChecked = true;
                            }
                        }
                    }
                }
            }
        }
    
        /// <summary>
        /// Get EU_UserCountData which home push to Store,  save it to local storage
        /// </summary>
        public static void OnParseUserCountData (object obj)
        {      
            try
            {
                // Copies data.rsp.content from the pushed JSON, as a string, into local storage
                // under the EUUserCountData key. An argument that is not JsonData returns early,
                // and any exception during the lookups or the save is caught and logged.
                AppsLogger.Log(" ");

                JsonData jsonObject = obj as JsonData;
                if (jsonObject == null)
                {
                    AppsLogger.Log("no jsonObject, no UserCount data");
                    return;
                }

                if (jsonObject["data"]["rsp"]["content"] == null)
                {
                    AppsLogger.Log("UserCount data is null");
                    return;
                }
                else
                {
                    string EUUserCoundData = jsonObject["data"]["rsp"]["content"].ToString();
                    StoreLocalStorage.Instance.SetItem("EUUserCountData", EUUserCoundData);
                    AppsLogger.Log("EUUserCountData is : " + EUUserCoundData);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }
    }
}
