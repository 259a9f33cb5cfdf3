// Stand-in for the platform API `Tizen.TV.DownloadableApplications` (WAS, the web-app service that installs store
// apps). In memory: the installed apps are the setting `db/was/apps` (a JSON array), the apps that the store can
// install are `db/was/catalog`, the apps of the signed-in account are `db/was/account_apps`. Install, uninstall and
// app sync change those lists on the main loop's clock, call the caller's event handler, and set the vconf keys
// that WAS sets (`memory/was/app_install`, `app_uninstall`, `app_change`, `appsync`).
// Apps installed on a USB drive (`installed_path` under /opt/media) are listed while one is plugged
// (`memory/usb/connected` 1); plugging or unplugging it sets `memory/was/app_change`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// Keeps store apps as JSON arrays in platform settings. Every query re-reads and re-parses the
    /// array, and every change writes the whole installed list back. A DownloadableApp reads each
    /// field from the node it wraps, giving empty text, 0 or false for a missing key. AppManager's
    /// install monitors and its set of installing ids are static, so all instances share them;
    /// Notify calls each monitor registered for the id, with a handler passed in and not already
    /// registered put first. Install adds the id to the installing set and reports the start at
    /// once, then schedules download progress after 100 ms and completion after InstallTime; each
    /// scheduled step first checks that the id is still in the set, which is how CancelDownload
    /// stops the install. With no main loop the scheduled steps run inline in call order, so the
    /// install has finished before Install returns.
    /// </summary>
    public enum APPFeature { ALL = 0, All = 0, APPDefault = 0, USB = 1, PKGMGR_APPLIST_GET_ALL_HIDDEN_APP = 2, PKGMGR_APPLIST_GET_INSTALLED_APP_ALL = 4 }
    public enum WASDBSyncState { NotSynced = 0, Syncing, SyncComplete, SyncSuccess = SyncComplete, WAS_DB_SYNC_SUCCESS = SyncComplete, unknown = 100 }

    public enum APPViewMode { All = 0, MODE_USER = 2, ALL = All, NO_VIEWMODE = 0, ViewForGUI = 1, APP_VIEWMODE_NORMAL_APP = 3, BROWSER = 4 }

    public enum AppLock { Unlock = 0, Lock = 1, UNLOCK = Unlock, LOCK = Lock }

    public class DownloadableApp
    {
        internal JsonObject Node;

        public enum AppsFeature { None = 0, Featured = 1 }
        public enum AppsType { Web = 0, Native = 1 }
        public enum AppsPremiumGame { No = 0, Yes = 1 }

        private string S(string key) => Node[key]?.ToString() ?? "";
        private int I(string key) => int.TryParse(S(key), out int i) ? i : (S(key) == "true" ? 1 : 0);
        private bool B(string key) => I(key) != 0;

        public string StoreId => S("app_id");
        public string Title => S("title");
        public string InstalledPath => S("installed_path");
        public string IconPath => S("icon_path");
        public string AppsPanelIconPath => S("panel_icon");
        public string Version => S("version");
        public string InstallDate => S("install_date");
        public string AppId => S("tizen_id");
        public string PackageName => S("package_name");
        public string WidgetCategory => S("app_category");
        public string Runtitle => S("runtitle");
        public string Type => S("type");
        public string FirstscreenIconPath => S("icon_path");
        public uint Size => (uint)I("size");
        public uint UseCount => (uint)I("use_count");
        public int AppIndex => I("index");
        public AppsFeature Featured => (AppsFeature)I("featured");
        public AppsType AppType => (AppsType)I("app_type");
        public int InstallState => I("installState");
        public bool IsHidden => B("is_hidden");
        public bool IsSupportVoice => B("is_support_voice");
        public bool IsSupportGesture => B("is_support_gesture");
        public bool IsNetwork => B("is_network");
        public bool IsRemovable => !Node.ContainsKey("is_removable") || B("is_removable");
        public int IsDisplay => Node.ContainsKey("is_display") ? I("is_display") : 1;
        public bool IsLocked => B("is_lock");
        public AppsPremiumGame IsPremiumGame => (AppsPremiumGame)I("is_premium_game");
        public bool IsNeedLogin => B("is_need_login");
        public bool IsNeedUpdate => B("is_need_update");
        public int InstalledSourceType => I("installed_source_type");
        public bool IsUpdated => B("is_updated");
        public bool IsTicker => B("is_ticker");
        public bool IsMultiScreen2 => B("is_multi_screen2");
        public bool IsMultiTasking => B("is_multi_tasking");
        public bool IsUSBApp => B("is_usb_app");
        public bool IsAgeAuth => B("is_age_auth");
        public int AgeLimit => I("app_age_limit");
        public int Gamepad => I("gamepad");
        public bool IsNeedUninstall => B("is_need_uninstall");

        public override string ToString() => Node.ToJsonString();
    }

    /// <summary>The app list kept in the settings.</summary>
    internal static class WasStore
    {
        internal static JsonArray Read(string key)
        {
            string text = Platform.Get(key);
            try
            {
                return string.IsNullOrEmpty(text) ? new JsonArray() : JsonNode.Parse(text) as JsonArray ?? new JsonArray();
            }
            catch (Exception)
            {
                return new JsonArray();
            }
        }

        internal static JsonObject Find(string key, string id) => Read(key).OfType<JsonObject>().FirstOrDefault(a => a["app_id"]?.ToString() == id && Listed(a));

        internal static void Write(JsonArray apps) => Platform.Set("db/was/apps", apps.ToJsonString());

        /// <summary>Runs on the main loop's clock after `ms`, or at once where there is no loop.</summary>
        internal static void Later(uint ms, Action action)
        {
            if (Platform.MainThread == null)
            {
                action();
            }
            else
            {
                Platform.AddTimer(ms, () => { action(); return false; });
            }
        }

        static WasStore()
        {
            Platform.Watch("memory/usb/connected", value => Platform.Set("memory/was/app_change", "usb" + value + ":" + Platform.Now));
        }

        /// <summary>How long an install takes: `db/was/install_time` ms (200).</summary>
        internal static uint InstallTime => (uint)Platform.GetInt("db/was/install_time", 200);

        /// <summary>An app is listed unless it is installed on a USB drive that is not plugged.</summary>
        internal static bool Listed(JsonObject app) => !(app["installed_path"]?.ToString() ?? "").StartsWith("/opt/media") || Platform.GetBool("memory/usb/connected");
    }

    public enum NeedMemoryType { Install = 0, Update }

    public class DeviceNeedMemory
    {
        public string DevicePath { get; set; }
        public long NeedMemory { get; set; }
    }

    public class AppDB
    {
        public DownloadableApp GetDownloadableApp(string storeId)
        {
            var node = WasStore.Find("db/was/apps", storeId);
            return node == null ? throw new DownLoadableAppException(storeId + " is not installed") : new DownloadableApp { Node = node };
        }

        public string GetDownloadableAppJson(string storeId)
        {
            var node = WasStore.Find("db/was/apps", storeId);
            return new JsonObject { ["app_info"] = new JsonArray(node == null ? new JsonNode[0] : new JsonNode[] { node.DeepClone() }) }.ToJsonString();
        }

        public List<DownloadableApp> GetAppList(APPFeature feature, APPViewMode viewMode)
        {
            return WasStore.Read("db/was/apps").OfType<JsonObject>().Where(WasStore.Listed).Select(n => new DownloadableApp { Node = n }).Where(a => viewMode == APPViewMode.All || !a.IsHidden).ToList();
        }

        public List<DownloadableApp> GetAllAppList() => GetAppList(APPFeature.ALL, APPViewMode.All);
        public List<DownloadableApp> GetAppList() => GetAllAppList();

        /// <summary>The Tizen app id of a store app.</summary>
        public string GetAppId(string storeId) => WasStore.Find("db/was/apps", storeId) == null ? null : GetDownloadableApp(storeId).AppId;

        public bool GetStoreIdByRuntitle(string runTitle, out string storeId)
        {
            storeId = GetAllAppList().FirstOrDefault(a => string.Equals(a.Runtitle, runTitle, StringComparison.OrdinalIgnoreCase) || string.Equals(a.Title, runTitle, StringComparison.OrdinalIgnoreCase))?.StoreId;
            return storeId != null;
        }

        /// <summary>The app database is in step with the store (`memory/was/appsync_status` is not "syncing").</summary>
        public bool GetDBSyncStatus(out WASDBSyncState state)
        {
            state = Platform.Get("memory/was/appsync_status") == "syncing" ? WASDBSyncState.Syncing : WASDBSyncState.SyncComplete;
            return true;
        }

        /// <summary>{"app_list":[...]}: the installed apps; with built_in_app=true only the built-in test apps.</summary>
        public string GetAppListJson(AppControl request)
        {
            bool builtIn = request.ExtraData.TryGet("built_in_app", out string b) && b == "true";
            var list = new JsonArray(WasStore.Read("db/was/apps").OfType<JsonObject>()
                .Where(a => WasStore.Listed(a) && (a["built_in_app"]?.ToString() == "true") == builtIn && (builtIn || a["is_hidden"]?.ToString() != "true"))
                .Select(a => a.DeepClone()).ToArray());
            return new JsonObject { ["app_list"] = list }.ToJsonString();
        }

        public void SetAppLock(string storeId, AppLock flag)
        {
            var apps = WasStore.Read("db/was/apps");
            var app = apps.OfType<JsonObject>().FirstOrDefault(a => a["app_id"]?.ToString() == storeId);
            if (app != null)
            {
                app["is_lock"] = (int)flag;
                WasStore.Write(apps);
            }
        }

        // Members the Store (009) calls.
        /// <summary>The user's rating of an app (`user_rating` of its entry); 0 when not rated.</summary>
        public void GetAppRating(string storeId, out int rate)
        {
            var node = WasStore.Find("db/was/apps", storeId);
            rate = int.TryParse(node?["user_rating"]?.ToString(), out int r) ? r : 0;
        }

        public void SetAppRating(string storeId, int rate)
        {
            var apps = WasStore.Read("db/was/apps");
            var node = apps.OfType<JsonObject>().FirstOrDefault(a => a["app_id"]?.ToString() == storeId);
            if (node != null)
            {
                node["user_rating"] = rate;
                WasStore.Write(apps);
            }
        }

        /// <summary>The installed apps, most used first.</summary>
        public List<DownloadableApp> GetRecentlyUsedAppList(int count) => GetAllAppList().OrderByDescending(a => a.UseCount).Take(count).ToList();
    }

    public class InstallControl
    {
        public InstallControl(string id) { Id = id; }
        public string Id { get; set; }
        public string InstallPath { get; set; }
        public bool IsForced { get; set; }
    }

    public class InstallingApp
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public bool IsHiddenInstall { get; set; }
    }

    public class SyncApp
    {
        public string StoreId { get; set; }
        public string Title { get; set; }
        public string AppIcon { get; set; }
        public string AppPanelIcon { get; set; }
        public bool IsHiddenInstall { get; set; }
        public int IsDisplay { get; set; } = 1;
        public int State { get; set; } = 1;
    }

    public class SyncResultEventArgs : EventArgs
    {
        public AppManager.SyncResult Result { get; set; }
    }

    public class MgrListEventArgs : EventArgs
    {
        public int Count => AppsList.Count;
        public List<SyncApp> AppsList { get; } = new List<SyncApp>();
    }

    public class AppManager
    {
        public enum SyncResult { Success = 0, Fail = 1, Stop = 2, AppManager_SYNC_RESULT_SUCCESS = Success, AppManager_SYNC_RESULT_FAIL = Fail, AppManager_SYNC_RESULT_ABORTED = Stop }

        public enum AppSyncStatus { None = 0, Fetching, Syncing, Cached, Updated, Removed, Fail, Initialized, Sync_Not_Started = None, Sync_InProgress = Syncing, AppManager_SYNC_FINISH = Updated, AppManager_SYNC_FAILED = Fail, Uninitialized = None, Start = Fetching, InProgress = Syncing }

        public enum ErrorCodeEnum { WAS_SUCCESS = 0, WAS_ERROR_DISK_FULL = -1, WAS_ERROR_NOT_FOUND = -2 }

        /// <summary>WAS events; the parts spell them both ways.</summary>
        public enum CallBackEventType
        {
            WAS_EVENT_INSTALL_START = 0,
            WAS_EVENT_DOWNLOAD_PROGRESS = 1,
            WAS_EVENT_DOWNLOAD_SUCCESS = 2,
            WAS_EVENT_DOWNLOAD_FAIL = 3,
            WAS_EVENT_VERIFY_SUCCESS = 4,
            WAS_EVENT_VERIFY_FAIL = 5,
            WAS_EVENT_INSTALL_SUCCESS = 6,
            WAS_EVENT_INSTALL_FAIL = 7,
            WAS_EVENT_INSTALL_DISK_FULL = 8,
            WAS_EVENT_INSTALL_ACCOUNT_REQUIRE = 9,
            WAS_EVENT_DOWNLOAD_SET_CANCEL = 10,
            WAS_EVENT_UNINSTALL_START = 11,
            WAS_EVENT_UNINSTALL_SUCCESS = 12,
            WAS_EVENT_UNINSTALL_FAIL = 13,
            WAS_EVENT_RECONFIG_FAIL = 14,
            WasEventInstallStart = WAS_EVENT_INSTALL_START,
            WasEventDownloadProgress = WAS_EVENT_DOWNLOAD_PROGRESS,
            WasEventDownloadSuccess = WAS_EVENT_DOWNLOAD_SUCCESS,
            WasEventDownloadFail = WAS_EVENT_DOWNLOAD_FAIL,
            WasEventInstallSuccess = WAS_EVENT_INSTALL_SUCCESS,
            WasEventInstallFail = WAS_EVENT_INSTALL_FAIL,
            WasEventInstallDiskFull = WAS_EVENT_INSTALL_DISK_FULL,
            WasEventInstallAccountRequire = WAS_EVENT_INSTALL_ACCOUNT_REQUIRE,
            WasEventDownloadSetCancel = WAS_EVENT_DOWNLOAD_SET_CANCEL,
            WasEventUninstallSuccess = WAS_EVENT_UNINSTALL_SUCCESS,
            // The package-manager spelling of another SDK version (the app-launch plug-in).
            INSTALL_DOWNLOAD_ERROR = 20, INSTALL_IN_QUEUE, NO_ENOUGH_STORAGE, PKG_INSTALL_STARTED, PKG_INSTALL_INPROGRESS, PKG_INSTALL_COMPLETED, PKG_INSTALL_FAILED,
            PKG_UNINSTALL_STARTED, PKG_UNINSTALL_INPROGRESS, PKG_UNINSTALL_COMPLETED, PKG_UNINSTALL_FAILED,
            PKG_UPGRADE_STARTED, PKG_UPGRADE_INPROGRESS, PKG_UPGRADE_COMPLETED, PKG_UPGRADE_FAILED,
            Install_Download_Start = WAS_EVENT_INSTALL_START,
            Install_Download_Progress = WAS_EVENT_DOWNLOAD_PROGRESS,
            Install_Download_Done = WAS_EVENT_DOWNLOAD_SUCCESS,
            Install_Download_Failed = WAS_EVENT_DOWNLOAD_FAIL,
            Install_Download_Cancelled = WAS_EVENT_DOWNLOAD_SET_CANCEL,
            Install_Progress = 40,
            Install_Done = WAS_EVENT_INSTALL_SUCCESS,
            Install_Failed = WAS_EVENT_INSTALL_FAIL,
            Notification_Silent_Update_Info = 41,
            Uninstall_Progress = 42,
            Uninstall_Done = WAS_EVENT_UNINSTALL_SUCCESS,
            Uninstall_Failed = WAS_EVENT_UNINSTALL_FAIL,
            Cancel_Install_Success = 43,
            Cancel_Install_Failed = 44,
            WAS_EVENT_UNINSTALL_PROGRESS = 45,
            WAS_EVENT_UNINSTALL_ERROR = WAS_EVENT_UNINSTALL_FAIL,
            WAS_EVENT_MULTI_UNINSTALL_COMPLETE = 46,
        }

        public delegate void InstallEventHandler(string storeId, CallBackEventType type, int progress, ErrorCodeEnum errorcode, IntPtr userData);

        private static readonly Dictionary<string, List<InstallEventHandler>> monitors = new Dictionary<string, List<InstallEventHandler>>();
        private static readonly HashSet<string> installing = new HashSet<string>();

        public event SyncEventHandler SyncResultNotify;
        public event SyncListEventHandler SyncListNotify;

        private static void Notify(string id, CallBackEventType type, int progress, ErrorCodeEnum error, InstallEventHandler handler)
        {
            List<InstallEventHandler> list;
            lock (monitors)
            {
                list = monitors.TryGetValue(id, out var l) ? l.ToList() : new List<InstallEventHandler>();
            }
            if (handler != null && !list.Contains(handler))
            {
                list.Insert(0, handler);
            }
            foreach (var h in list)
            {
                h(id, type, progress, error, IntPtr.Zero);
            }
        }

        public List<InstallingApp> GetInstallingApps()
        {
            lock (installing)
            {
                return installing.Select(i => new InstallingApp { Id = i, Title = WasStore.Find("db/was/catalog", i)?["title"]?.ToString() ?? i }).ToList();
            }
        }

        /// <summary>Installs a store app of the catalogue: start, download progress, then success (or a failure: not in
        /// the catalogue, or larger than `db/was/free_space` MB), after `db/was/install_time` ms (200).</summary>
        public void Install(InstallControl control, InstallEventHandler handler)
        {
            string id = control.Id;
            lock (installing)
            {
                installing.Add(id);
            }
            var entry = WasStore.Find("db/was/catalog", id);
            Notify(id, CallBackEventType.WAS_EVENT_INSTALL_START, 0, ErrorCodeEnum.WAS_SUCCESS, handler);
            WasStore.Later(100, () =>
            {
                lock (installing)
                {
                    if (!installing.Contains(id))
                    {
                        return;
                    }
                }
                Notify(id, CallBackEventType.WAS_EVENT_DOWNLOAD_PROGRESS, 50, ErrorCodeEnum.WAS_SUCCESS, handler);
            });
            WasStore.Later(WasStore.InstallTime, () =>
            {
                lock (installing)
                {
                    // Cancelled (CancelDownload): the install does not happen.
                    if (!installing.Remove(id))
                    {
                        return;
                    }
                }
                int size = int.TryParse(entry?["size"]?.ToString(), out int s) ? s : 0;
                if (entry == null)
                {
                    Notify(id, CallBackEventType.WAS_EVENT_DOWNLOAD_FAIL, -1, ErrorCodeEnum.WAS_ERROR_NOT_FOUND, handler);
                    return;
                }
                if (size > Platform.GetInt("db/was/free_space", int.MaxValue))
                {
                    Notify(id, CallBackEventType.WAS_EVENT_INSTALL_DISK_FULL, -1, ErrorCodeEnum.WAS_ERROR_DISK_FULL, handler);
                    return;
                }
                var apps = WasStore.Read("db/was/apps");
                var old = apps.OfType<JsonObject>().FirstOrDefault(a => a["app_id"]?.ToString() == id);
                if (old != null)
                {
                    apps.Remove(old);
                }
                var app = (JsonObject)entry.DeepClone();
                app["is_need_update"] = 0;
                app["installed_path"] = string.IsNullOrEmpty(control.InstallPath) ? "/opt/usr/home/owner/apps_rw/" + id : control.InstallPath;
                apps.Add(app);
                WasStore.Write(apps);
                Notify(id, CallBackEventType.WAS_EVENT_INSTALL_SUCCESS, 100, ErrorCodeEnum.WAS_SUCCESS, handler);
                Platform.Set("memory/was/app_install", id);
                Platform.Set("memory/was/app_change", id + ":" + Platform.Now);
            });
        }

        public void InstallApp(AppControl request, InstallEventHandler handler, IntPtr userData)
        {
            request.ExtraData.TryGet("id", out string id);
            Install(new InstallControl(id), handler);
        }

        public void Update(InstallControl control, InstallEventHandler handler) => Install(control, handler);

        public void Uninstall(InstallControl control, InstallEventHandler handler)
        {
            string id = control.Id;
            var apps = WasStore.Read("db/was/apps");
            var app = apps.OfType<JsonObject>().FirstOrDefault(a => a["app_id"]?.ToString() == id);
            Notify(id, CallBackEventType.WAS_EVENT_UNINSTALL_START, 0, ErrorCodeEnum.WAS_SUCCESS, handler);
            if (app == null || (app["is_removable"]?.ToString() == "0" && !control.IsForced))
            {
                Notify(id, CallBackEventType.WAS_EVENT_UNINSTALL_FAIL, -1, ErrorCodeEnum.WAS_ERROR_NOT_FOUND, handler);
                return;
            }
            apps.Remove(app);
            WasStore.Write(apps);
            Notify(id, CallBackEventType.WAS_EVENT_UNINSTALL_PROGRESS, 100, ErrorCodeEnum.WAS_SUCCESS, handler);
            Notify(id, CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS, 100, ErrorCodeEnum.WAS_SUCCESS, handler);
            Platform.Set("memory/was/app_uninstall", id);
            Platform.Set("memory/was/app_change", id + ":" + Platform.Now);
        }

        public void UninstallApp(AppControl request, InstallEventHandler handler, IntPtr userData)
        {
            request.ExtraData.TryGet("id", out string id);
            Uninstall(new InstallControl(id) { IsForced = request.ExtraData.Exists("force_uninstall") || request.ExtraData.Exists("built_in_app") }, handler);
        }

        public void MonitorInstall(InstallControl control, InstallEventHandler handler)
        {
            lock (monitors)
            {
                if (!monitors.TryGetValue(control.Id, out var l))
                {
                    monitors[control.Id] = l = new List<InstallEventHandler>();
                }
                if (!l.Contains(handler))
                {
                    l.Add(handler);
                }
            }
        }

        public void CancelMonitorInstall(InstallControl control)
        {
            lock (monitors)
            {
                monitors.Remove(control.Id);
            }
        }

        /// <summary>Cancels an install in progress: the app leaves the installing list, the handler hears the cancel, and the install does not happen.</summary>
        public void CancelDownload(InstallControl control, InstallEventHandler handler)
        {
            bool was;
            lock (installing)
            {
                was = installing.Remove(control.Id);
            }
            Notify(control.Id, was ? CallBackEventType.WAS_EVENT_DOWNLOAD_SET_CANCEL : CallBackEventType.WAS_EVENT_DOWNLOAD_FAIL, -1, was ? ErrorCodeEnum.WAS_SUCCESS : ErrorCodeEnum.WAS_ERROR_NOT_FOUND, handler);
        }

        /// <summary>App sync: the apps of the signed-in account (`db/was/account_apps`) that this TV lacks are listed
        /// and installed. Not signed in: the sync fails (it does not start: the sync state stays as it was).</summary>
        public void AppSync(IntPtr userData)
        {
            if (Platform.GetInt("memory/sso/login_status") == 0)
            {
                SyncResultNotify?.Invoke(this, new SyncResultEventArgs { Result = SyncResult.Fail });
                return;
            }
            Platform.Set("memory/was/appsync_status", (int)AppSyncStatus.Syncing);
            var args = new MgrListEventArgs();
            foreach (var node in WasStore.Read("db/was/account_apps").OfType<JsonObject>())
            {
                string id = node["app_id"]?.ToString();
                if (WasStore.Find("db/was/apps", id) == null)
                {
                    args.AppsList.Add(new SyncApp { StoreId = id, Title = node["title"]?.ToString(), AppIcon = node["icon_path"]?.ToString() ?? "" });
                }
            }
            SyncListNotify?.Invoke(this, args);
            foreach (var app in args.AppsList)
            {
                Install(new InstallControl(app.StoreId), null);
            }
            WasStore.Later(300, () =>
            {
                Platform.Set("memory/was/appsync_status", (int)AppSyncStatus.Updated);
                SyncResultNotify?.Invoke(this, new SyncResultEventArgs { Result = SyncResult.Success });
            });
        }

        /// <summary>The sync state: `memory/was/appsync_status` (Cached when the TV has not synced since start).</summary>
        public void GetAppSyncStatus(out AppSyncStatus status)
        {
            status = (AppSyncStatus)Platform.GetInt("memory/was/appsync_status", (int)AppSyncStatus.Cached);
        }

        // The Store's spellings: the event delegates, and the auto-update monitor.
        public delegate void SyncEventHandler(object sender, SyncResultEventArgs e);
        public delegate void SyncListEventHandler(object sender, MgrListEventArgs e);

        public enum AutoUpdateResult { SuccessGetMarket = 0, SuccessNoCandidate, Fail }
        public enum AutoUpdateStatus { SUCCESS = 0, IN_PROGRESS, FAIL_NOT_READY, Init = 0, Start = 1, Complete = 2, FailOther = 3, FailMemoryFull = 4 }

        public class AutoUpdateResultEventArgs : EventArgs
        {
            public AutoUpdateResult Result { get; set; }
        }

        public event EventHandler<AutoUpdateResultEventArgs> AutoUpdateResultNotify;
        public event EventHandler<MgrListEventArgs> AutoUpdateListNotify;

        private static AutoUpdateStatus autoUpdateStatus = AutoUpdateStatus.Init;
        /// <summary>Bytes the last auto update lacked on the TV.</summary>
        private static long autoUpdateNeed;

        /// <summary>Checks the installed apps for updates (`is_need_update`): lists them, then reports the result. With
        /// auto update on (`db/apps/auto_update`) the apps are updated; one larger than `db/was/free_space` MB fails the
        /// auto update for lack of memory.</summary>
        public void MonitorAppAutoUpdate(IntPtr userData)
        {
            var args = new MgrListEventArgs();
            foreach (var app in WasStore.Read("db/was/apps").OfType<JsonObject>().Where(a => a["is_need_update"]?.ToString() == "1"))
            {
                args.AppsList.Add(new SyncApp { StoreId = app["app_id"]?.ToString(), Title = app["title"]?.ToString() });
            }
            bool on = Platform.GetBool("db/apps/auto_update");
            Platform.Post(() =>
            {
                if (args.Count > 0)
                {
                    AutoUpdateListNotify?.Invoke(this, args);
                }
                if (!on || args.Count == 0)
                {
                    autoUpdateStatus = AutoUpdateStatus.Complete;
                    AutoUpdateResultNotify?.Invoke(this, new AutoUpdateResultEventArgs { Result = args.Count > 0 ? AutoUpdateResult.SuccessGetMarket : AutoUpdateResult.SuccessNoCandidate });
                    return;
                }
                autoUpdateStatus = AutoUpdateStatus.Start;
                autoUpdateNeed = 0;
                foreach (var app in args.AppsList)
                {
                    long mb = long.TryParse(WasStore.Find("db/was/catalog", app.StoreId)?["size"]?.ToString(), out long m) ? m : 0;
                    if (mb > Platform.GetInt("db/was/free_space", int.MaxValue))
                    {
                        autoUpdateNeed += mb * 1024 * 1024;
                    }
                    Install(new InstallControl(app.StoreId), null);
                }
                WasStore.Later(WasStore.InstallTime + 1, () =>
                {
                    autoUpdateStatus = autoUpdateNeed > 0 ? AutoUpdateStatus.FailMemoryFull : AutoUpdateStatus.Complete;
                    AutoUpdateResultNotify?.Invoke(this, new AutoUpdateResultEventArgs { Result = AutoUpdateResult.SuccessGetMarket });
                });
            });
        }

        public void GetAppAutoUpdateStatus(ref AutoUpdateStatus status)
        {
            status = autoUpdateStatus;
        }

        public class DebugInfo
        {
            public string AppsDBStatus { get; set; } = "ready";
            public string NetworkStatus { get; set; } = "connected";
            public string HubsiteStatus { get; set; } = "";
            public string SyncStatus { get; set; } = "";
            public string ServerType { get; set; } = "operating";
            public string Duid { get; set; } = "";
            public string Country { get; set; } = "";
            public string ModelId { get; set; } = "";
            public string Mac { get; set; } = "";
            public string FirmwareVer { get; set; } = "";
            public string SefVer { get; set; } = "";
            public string WPBaseline { get; set; } = "";
            public string LocalTime { get; set; } = "";
            public string ProductType { get; set; } = "";
            public string CategoryType { get; set; } = "";
            public string ChipInfo { get; set; } = "";
            public string Lineup { get; set; } = "";
            public string LocalSet { get; set; } = "";
            public string WebRunTimeDataBase { get; set; } = "";
            public string WebAppLaunchFail { get; set; } = "";
        }

        public DebugInfo GetDebugInfo() => new DebugInfo
        {
            Duid = Platform.Get("db/comss/duid", ""),
            Country = Platform.Get("db/comss/countrycode", ""),
            ModelId = Platform.Get("db/comss/modelid", ""),
            SyncStatus = Platform.GetInt("memory/was/appsync_status", (int)AppSyncStatus.Cached).ToString(),
            LocalTime = Platform.Now.ToString(),
            ServerType = Platform.Get("db/was/server_type", "operating"),
        };

        /// <summary>Uninstalls the apps one after the other, then reports the whole batch complete (with the last app).</summary>
        public void MultiUninstall(string[] storeIds, int count, InstallEventHandler handler, IntPtr userData)
        {
            for (int i = 0; i < Math.Min(count, storeIds.Length); i++)
            {
                Uninstall(new InstallControl(storeIds[i]), handler);
            }
            WasStore.Later(300, () => Notify(storeIds.LastOrDefault() ?? "", CallBackEventType.WAS_EVENT_MULTI_UNINSTALL_COMPLETE, 100, ErrorCodeEnum.WAS_SUCCESS, handler));
        }

        public void CancelMultiUninstall(InstallEventHandler handler, IntPtr userData) { }

        /// <summary>Memory an install needs on each device: the USB drives of `memory/usb/mount_paths`, and the TV ("tv")
        /// when the last auto update lacked memory.</summary>
        public void GetDeviceNeedMemoryForOperation(NeedMemoryType type, ref List<DeviceNeedMemory> list, ref int count)
        {
            list = (Platform.Get("memory/usb/mount_paths") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => new DeviceNeedMemory { DevicePath = p.Trim(), NeedMemory = 0 }).ToList();
            if (type == NeedMemoryType.Update && autoUpdateNeed > 0)
            {
                list.Insert(0, new DeviceNeedMemory { DevicePath = "tv", NeedMemory = autoUpdateNeed });
            }
            count = list.Count;
        }
    }

    /// <summary>Launches an installed store app (its Tizen app id) for the caller.</summary>
    public class AppLaunch
    {
        public class LaunchStatusChangedEventArgs : EventArgs
        {
            public string AppId { get; internal set; }
            public int Status { get; internal set; }
        }

        public delegate void LaunchStatusChangedEventHandler(LaunchStatusChangedEventArgs e);

        public static event LaunchStatusChangedEventHandler LaunchStatusChanged;

        public void SendLaunchRequest(AppControl request)
        {
            AppControl.SendLaunchRequest(request);
            LaunchStatusChanged?.Invoke(new LaunchStatusChangedEventArgs { AppId = request.ApplicationId, Status = 0 });
        }

        public int SendLaunchRequest(AppControl request, IntPtr userData)
        {
            SendLaunchRequest(request);
            return 0;
        }
    }

    public class DownLoadableAppException : Exception
    {
        public DownLoadableAppException(string message) : base(message) { }
    }
}
