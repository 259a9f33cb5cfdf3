/*
 * Wraps the platform's app database, app manager and app launch clients behind one shared object
 * so the plugin can look up, install, cancel, unlock and launch apps without handling their
 * exceptions. Almost every method logs its input, calls one of the three private clients, and on
 * any exception logs it and returns a default value (null, 0 or false) instead of throwing.
 * Install and update progress goes the other way: the app manager calls InstallCallback, which
 * turns each event into a JSON string and passes it to every delegate registered through
 * AddWasCallback. Init must run before NetflixAppID or AmazonAppID are read, because until then
 * both stay null.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.DownloadableApplications;
using System;
using System.IO;
using System.Collections.Generic;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// it's wasApp Wrapper
    /// </summary>
    internal class LaunchPluginWasWrapper
    {
        #region Member field

        /// <summary>
        /// Resolves the two title-based store IDs once and caches them in fields, so later reads of
        /// the properties do not query the database again. If a lookup fails, its field stays null
        /// and nothing retries it.
        /// </summary>
        public void Init()
        {
            LaunchPluginLogger.Log("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "Init", 62);
            // Get NetFlixAppID
            netflixAppId = GetAppIdByTitle("Netflix");
            amazonAppId = GetAppIdByTitle("AmazonInstantVideo");
            
            //init needs
            Precondition();

        }

        void Precondition()
        {
            LaunchPluginLogger.Log("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "Precondition", 70);
        }

        /// <summary>
        /// Registers a listener for install progress JSON. It first removes cb and then adds it, so
        /// calling this twice with the same delegate leaves one copy and the listener is not
        /// notified twice per event.
        /// </summary>
        public void AddWasCallback(Action<string> cb)
        {
            LaunchPluginLogger.Log("cb = " + cb, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "AddWasCallback", 80);

            // Subtracting from a null delegate would also give null, so the check only skips work
            // when there are no listeners yet.
            if (WasAppUpdateCallBack != null)
            {
                this.WasAppUpdateCallBack = this.WasAppUpdateCallBack - cb;
            }
            this.WasAppUpdateCallBack = this.WasAppUpdateCallBack + cb;
        }

        /// <summary>
        /// Removing a delegate that was never added leaves the list unchanged, and removing the
        /// last one sets the field back to null.
        /// </summary>
        public void RemoveWasCallback(Action<string> cb)
        {
            LaunchPluginLogger.Log("cb = " + cb, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "RemoveWasCallback", 90);

            this.WasAppUpdateCallBack = this.WasAppUpdateCallBack - cb;
        }

        /// <summary>
        /// Returns null when the database call throws. If the call returns normally, the out
        /// parameter holds whatever the database assigned, which may also be null when no app has
        /// that title.
        /// </summary>
        private string GetAppIdByTitle(string appTitle)
        {
            LaunchPluginLogger.Log("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "GetAppIdByTitle", 96);
            string appId = null;
            try
            {
          // The return value is not used. Only the out parameter reaches the caller.
          var asString = pluginAppDB.GetStoreIdByRuntitle(appTitle , out appId);
                 

            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception: " + e.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "GetAppIdByTitle", 103);
            }

            LaunchPluginLogger.Log("appTitle = " + appTitle + " ,appId = " + appId , "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "GetAppIdByTitle", 106);
           
            // The logged pair shows which title resolved to which ID, including the null case.
            return appId;
        }

        /// <summary>
        /// get APP info by appId
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        public DownloadableApp GetAppInfo(string appId)
        {
            // Passes the ID straight to the database. A thrown exception is logged and the method
            // returns null, so callers cannot tell a missing app from a failed query.
            LaunchPluginLogger.Log("appId ：" + appId, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "GetAppInfo", 113);

            try
            {
                DownloadableApp downloadableApp = pluginAppDB.GetDownloadableApp(appId);
             
                return downloadableApp;
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception: " + e.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "GetAppInfo", 120);
            }


            return null;
        }

        /// <summary>
        /// Reports free space in bytes for the volume that holds the apps directory. It returns 0
        /// when the path cannot be inspected, so a caller checking whether enough space is left
        /// would read a failure as a full disk.
        /// </summary>
        public Int64 GetDeviceMemory()
        {
            LaunchPluginLogger.Log("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "GetDeviceMemory", 128);

            Int64 AvailableFreeSize = 0;
            try
            {
                // DriveInfo resolves the volume that contains this path. AvailableFreeSpace is the
                // space usable by the current process, which can be smaller than the total free
                // space.
                DriveInfo driveInfo = new DriveInfo("/opt/usr/apps/");

                AvailableFreeSize = driveInfo.AvailableFreeSpace;
                LaunchPluginLogger.Log("AvailableFreeSize = " + AvailableFreeSize.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "GetDeviceMemory", 134);

            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception: " + e.Message, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "GetDeviceMemory", 137);

            }

            return AvailableFreeSize;

        }

        /// <summary>
        /// Starts an update through the app manager unless the same ID is already in its installing
        /// list. Progress arrives later and asynchronously through InstallCallback, not as a return
        /// value.
        /// </summary>
        public void UpdateApp(String appId)
        {
            LaunchPluginLogger.Log("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "UpdateApp", 144);

            // If the installing list cannot be fetched, IsInstallingApp returns false, so the
            // update is still sent.
            if (IsInstallingApp(appId))
            {
                LaunchPluginLogger.Log("UpdateApp already installing", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "UpdateApp", 147);

                return;
            }


            try
            {
                LaunchPluginLogger.Log("appId:" + appId, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "UpdateApp", 153);

                // The same control object type is used for cancelling, so both operations are
                // keyed only by the app ID.
                InstallControl ctrlInstall = new InstallControl(appId);
              pluginAppManager.Update(ctrlInstall, this.InstallCallback);


            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Send monitor install  to WAS module fail ." + e.Message, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "UpdateApp", 161);

            }

        }

        /// <summary>
        /// Checks the app manager's current installing queue for an exact, case-sensitive ID match.
        /// Any failure to read the queue counts as "not installing".
        /// </summary>
        public bool IsInstallingApp(string appID)
        {
            LaunchPluginLogger.Log("Case IsInstallingApp: appID = " + appID, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "IsInstallingApp", 167);

            // Stays null if the query throws, which makes the check below return false.
            List<InstallingApp> apps = null;
            try
            {
                apps = pluginAppManager.GetInstallingApps();
                LaunchPluginLogger.Log(apps?.Count + " items", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "IsInstallingApp", 172);

            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Send get installing apps list to WAS module fail" + e.Message, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "IsInstallingApp", 176);

            }

            if (apps != null && apps.Count > 0)
            {
                foreach (InstallingApp app in apps)
                {
                    // The ID is compared to InstallingApp.Id, whereas IsInstalledApp compares
                    // against DownloadableApp.StoreId.
                    if (app.Id == appID)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Receives every event for an update started by UpdateApp and forwards it as JSON to the
        /// registered listeners. The switch sets only "result" and "eventType". The last four keys
        /// are added for every event, including types that have no case.
        /// </summary>
        private void InstallCallback(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            LaunchPluginLogger.Log("appId :" + storeId + ",type:" + type.ToString()
                + ",progress:" + progress.ToString() + ",errorCode:" + ((int)errorcode).ToString()
                 + ",userData:" + userData.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "InstallCallback", 194);

            // Example: a PKG_INSTALL_INPROGRESS event for storeId "X" with progress 40 and error
            // code 0 becomes {"result":4,"eventType":<numeric
            // type>,"progress":40,"errorCode":0,"app_id":"X","appId":"X"}.
            JObject result = new JObject();
            switch (type)
            {

                case AppManager.CallBackEventType.INSTALL_DOWNLOAD_ERROR:
                    {
                        result["result"] = 1 ;
                        result["eventType"] = (int)type;
                        break;
                    }
                case AppManager.CallBackEventType.INSTALL_IN_QUEUE:
                    {
                        result["result"] = 2 ;
                        result["eventType"] = (int)type;
                        break;
                    }

                case AppManager.CallBackEventType.NO_ENOUGH_STORAGE:
                    {
                        result["result"] = 3 ;
                        result["eventType"] = (int)type;
                        break;
                    }
                case AppManager.CallBackEventType.PKG_INSTALL_COMPLETED:
                    {
                        result["result"] = 2 ;
                        result["eventType"] = (int)type;
                        break;
                    }
                case AppManager.CallBackEventType.PKG_INSTALL_FAILED:
                    {
                        result["result"] = 3 ;
                        result["eventType"] = (int)type;
                        break;
                    }
                case AppManager.CallBackEventType.PKG_INSTALL_INPROGRESS:
                    {
                        result["result"] = 4 ;
                        result["eventType"] = (int)type;
                        break;
                    }
                case AppManager.CallBackEventType.PKG_INSTALL_STARTED:
                    {
                        result["result"] = 3 ;
                        result["eventType"] = (int)type;
                        break;
                    }
                case AppManager.CallBackEventType.PKG_UNINSTALL_COMPLETED:
                    {
                        result["result"] = 3 ;
                        result["eventType"] = (int)type;
                        break;
                    }
                case AppManager.CallBackEventType.PKG_UNINSTALL_FAILED:
                    {
                        result["result"] = 1 ;
                        result["eventType"] = (int)type;
                        break;
                    }
                case AppManager.CallBackEventType.PKG_UNINSTALL_INPROGRESS:
                    {
                        result["result"] = 4 ;
                        result["eventType"] = (int)type;
                        break;
                    }
                // For uninstall-started and all upgrade events, the JSON carries neither "result"
                // nor "eventType", so listeners have to handle those keys being absent.
                case AppManager.CallBackEventType.PKG_UNINSTALL_STARTED:
                    {
                        break;
                    }

                case AppManager.CallBackEventType.PKG_UPGRADE_COMPLETED:
                    {
                        break;
                    }
                case AppManager.CallBackEventType.PKG_UPGRADE_FAILED:
                    {
                        break;
                    }
                case AppManager.CallBackEventType.PKG_UPGRADE_INPROGRESS:
                    {
                        break;
                    }
                case AppManager.CallBackEventType.PKG_UPGRADE_STARTED:
                    {
                        break;
                    }
            }

            // Progress and error code are copied as received, with the enum converted to its
            // integer value.
            result["progress"] = progress ;
            result["errorCode"] = (int)errorcode;
            // The same ID is written under two key spellings, so listeners reading either name get
            // the same value.
            result["app_id"] = storeId;
            result["appId"] = storeId;

            // With no listeners registered, the JSON is built and then discarded without error.
            WasAppUpdateCallBack?.Invoke(result.ToString());

        }

        /// <summary>
        /// Asks the app manager to stop a download by ID. The outcome only reaches
        /// CancelInstallCallback, which logs it. Nothing is sent to the JSON listeners.
        /// </summary>
        public void CancelInstallApp(string appId)
        {
            LaunchPluginLogger.Log("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "CancelInstallApp", 265);

            try
            {
                InstallControl ctrlInstall = new InstallControl(appId);
                // Any exception from building the request or sending it is logged and swallowed,
                // so the caller gets no failure signal.
                pluginAppManager.CancelDownload(ctrlInstall, this.CancelInstallCallback);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exceptions while CancelInstallApp : " + e, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "CancelInstallApp", 272);
            }
        }

        /// <summary>
        /// Only logs the cancel event. No JSON is produced and WasAppUpdateCallBack is not invoked.
        /// </summary>
        private void CancelInstallCallback(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            LaunchPluginLogger.Log("appId :" + storeId + ",type:" + type.ToString() + ",progress:" + progress.ToString() + ",errorCode:" + ((int)errorcode).ToString() + ",userData:" + userData.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "CancelInstallCallback", 278);

        }

        /// <summary>
        /// Scans every app the database lists, across all features and view modes, for a store ID
        /// equal to appID. A failed query makes it return false.
        /// </summary>
        public bool IsInstalledApp(string appID)
        {
            LaunchPluginLogger.Log("Case IsInstalledApp: appID = " + appID, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "IsInstalledApp", 283);

            List<DownloadableApp> apps = null;
            try
            {
                // Fetches the full list on each call, so repeated checks repeat the database
                // query.
                apps = pluginAppDB.GetAppList(APPFeature.ALL, APPViewMode.ALL);
                LaunchPluginLogger.Log(apps?.Count + " items", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "IsInstalledApp", 288);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Send get installed apps list to WAS module fail" + e.Message, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "IsInstalledApp", 292);
            }

            if (apps != null && apps.Count > 0)
            {
                foreach (DownloadableApp app in apps)
                {
                    if (app.StoreId == appID)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the lock flag for the ID in the app database. Errors are logged and not reported
        /// to the caller.
        /// </summary>
        public void UnlockApp(string appId)
        {
            LaunchPluginLogger.Log("appId :" + appId, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "UnlockApp", 311);
            try
            {
                pluginAppDB.SetAppLock(appId, AppLock.UNLOCK);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception :" + e.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "UnlockApp", 317);

            }
        }

        /// <summary>
        /// Builds an AppControl for appId, attaches caller and operation data, and sends it. The
        /// optional callback is subscribed to AppLaunch's static status event only for the duration
        /// of this call.
        /// </summary>
        public void LaunchWebAppWithWAS(string appId,string callerId,string payload, string operation = "default", string relocateApp = null, AppLaunch.LaunchStatusChangedEventHandler callback = null)
        {
            LaunchPluginLogger.Log("operation :" + operation + ", relocateApp :" + relocateApp, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "LaunchWebAppWithWAS", 324);

            // Subscribing before the request is sent lets the callback see status changes raised
            // while the request is being sent. Adding a null callback has no effect.
            AppLaunch.LaunchStatusChanged += callback;
            try
            {
                Tizen.Applications.AppControl launchRequest = new Tizen.Applications.AppControl();
                launchRequest.ApplicationId = appId;
                LaunchPluginLogger.Log("launchRequest.ExtraData :" + launchRequest.ExtraData?.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "LaunchWebAppWithWAS", 331);

                // If the platform returns no ExtraData bundle, the request is sent without caller,
                // operation or payload data.
                if (launchRequest.ExtraData != null)
                {
                 
                    launchRequest.ExtraData.Add("CallerId", callerId);
                    launchRequest.ExtraData.Add("Operation", operation);
                    // Empty or null payload and relocateApp values are left out instead of being
                    // added as empty entries. Caller and operation are always added when the
                    // bundle exists.
                    if (!String.IsNullOrEmpty(payload))
                    {
                        launchRequest.ExtraData.Add("PayLoad", payload);
                    }
                    if (!String.IsNullOrEmpty(relocateApp))
                    {
                        launchRequest.ExtraData.Add("RelocateBelowApp", relocateApp);
                    }
                }

                // Sending goes through the shared AppLaunch client, not through AppControl's own
                // static send.
                pluginAppLaunch.SendLaunchRequest(launchRequest);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exceptin:" + e.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/WasWrapper/LaunchPluginWasWrapper.cs", "LaunchWebAppWithWAS", 347);

            }

            // This runs after both success and caught failure. Because the event is static,
            // leaving the handler attached would keep it receiving status changes for every later
            // launch by any caller.
            AppLaunch.LaunchStatusChanged -= callback;
        }
        #endregion

        #region Instance
        /// <summary>
        /// The constructor is public, so other instances can be created. Each one gets its own
        /// database, launch and manager clients, its own listener list and its own uncached IDs.
        /// </summary>
        public LaunchPluginWasWrapper()
        {
        }

        /// <summary>
        /// A public Instance getter.
        /// </summary>
        public static LaunchPluginWasWrapper Instance = new LaunchPluginWasWrapper();

        #endregion

        #region private field

        #region AppPlatform_Member_Field

        /// <summary>
        /// A multicast delegate that holds every listener added through AddWasCallback.
        /// InstallCallback invokes all of them with the same JSON string.
        /// </summary>
        private Action<String> WasAppUpdateCallBack;

        #endregion

        #region AppPlatform_Member_Field

        /// <summary>
        /// pluginAppDB
        /// </summary>
        private AppDB pluginAppDB = new AppDB();

        /// <summary>
        /// pluginAppLaunch client
        /// </summary>
        private AppLaunch pluginAppLaunch = new AppLaunch();

        /// <summary>
        /// pluginAppManager
        /// </summary>
        private AppManager pluginAppManager = new AppManager();

        #endregion

        #region member_property

        /// <summary>
        /// Set only by Init. It remains null if Init was never called or if the title lookup
        /// failed.
        /// </summary>
        private string netflixAppId = null;

        /// <summary>
        /// netflixAppId
        /// </summary>
        public string NetflixAppID
        {
            get { return netflixAppId; }
        }

        /// <summary>
        /// Filled the same way as netflixAppId, from a title lookup in Init.
        /// </summary>
        private string amazonAppId = null;

        /// <summary>
        /// amazonAppId
        /// </summary>
        public string AmazonAppID
        {
            get { return amazonAppId; }
        }

        /// <summary>
        /// A fixed value that is returned as-is and needs no Init call or database lookup.
        /// </summary>
        private string youtobeAppId = "111299001912";

        /// <summary>
        /// YoutobeAppID
        /// </summary>
        public string YoutobeAppID
        {
            get { return youtobeAppId; }

        }

        /// <summary>
        /// PackageName
        /// </summary>
        private string youtobePkgname = "9Ur5IzDKqV";

        /// <summary>
        /// YoutobePkgName
        /// </summary>

        public string YoutobePkgName
        {

            // Returns a fixed package name and does not query the database.
            get { return youtobePkgname; }
        }
        #endregion



        #endregion
    }
}
