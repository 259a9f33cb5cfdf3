// Stand-in for the platform API `Tizen.TV.DownloadableApplications`: the TV's app database and launcher. The
// installed apps are the setting `db/apps/installed` (a JSON array of {"app_id", "store_id", "title", "locked"});
// a launch request is printed like any other.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    public enum WASDBSyncState { NotSynced = 0, Syncing, SyncComplete }
    public enum APPFeature { ALL = 0 }
    public enum APPViewMode { ALL_APP = 0 }
    public enum AppLockState { LOCK = 0, UNLOCK }

    public class DownloadableApp
    {
        public string AppId { get; set; }
        public string StoreId { get; set; }
        public string Title { get; set; }
        public bool IsLocked { get; set; }
    }

    public class AppDB
    {
        internal static List<DownloadableApp> Installed()
        {
            var list = new List<DownloadableApp>();
            string json = Platform.Get("db/apps/installed");
            if (string.IsNullOrEmpty(json))
            {
                return list;
            }
            using var doc = JsonDocument.Parse(json);
            foreach (var a in doc.RootElement.EnumerateArray())
            {
                string S(string k) => a.TryGetProperty(k, out var v) ? v.ToString() : null;
                list.Add(new DownloadableApp { AppId = S("app_id"), StoreId = S("store_id"), Title = S("title"), IsLocked = S("locked") == "true" || S("locked") == "True" });
            }
            return list;
        }

        public DownloadableApp GetDownloadableApp(string appIdOrStoreId) => Installed().FirstOrDefault(a => a.AppId == appIdOrStoreId || a.StoreId == appIdOrStoreId);
        public string GetAppId(string storeId) => Installed().FirstOrDefault(a => a.StoreId == storeId)?.AppId;
        public List<DownloadableApp> GetAppList() => Installed();
        public List<DownloadableApp> GetAppList(APPFeature feature, APPViewMode mode) => Installed();

        public bool GetStoreIdByRuntitle(string title, out string storeId)
        {
            storeId = Installed().FirstOrDefault(a => string.Equals(a.Title, title, StringComparison.OrdinalIgnoreCase))?.StoreId;
            return storeId != null;
        }

        public bool GetDBSyncStatus(out WASDBSyncState state)
        {
            state = WASDBSyncState.SyncComplete;
            return true;
        }
    }

    public class AppLaunch
    {
        public class LaunchStatusChangedEventArgs : EventArgs
        {
            public string AppId { get; internal set; }
            public int Status { get; internal set; }
        }

        public delegate void LaunchStatusChangedEventHandler(LaunchStatusChangedEventArgs e);

        public static event LaunchStatusChangedEventHandler LaunchStatusChanged;

        public int SendLaunchRequest(AppControl request) => SendLaunchRequest(request, IntPtr.Zero);

        public int SendLaunchRequest(AppControl request, IntPtr userData)
        {
            AppControl.SendLaunchRequest(request);
            LaunchStatusChanged?.Invoke(new LaunchStatusChangedEventArgs { AppId = request.ApplicationId, Status = 0 });
            return 0;
        }
    }
}
