/*
 * Keeps a single shared gateway to the FSDownloadManager image cache: it configures the manager's
 * storage limits, asks it for cached local paths of remote image URLs, and queues downloads under
 * a key made from an app id and an image type. Init feeds a lazily built FSInit configuration to
 * the static FSDownloadManager.Initialize, and Destroy tears it down with
 * FSDownloadManager.Finish. Every per-image call goes through the one downloadManager instance
 * with null-conditional access, so after Destroy these calls quietly do nothing. The class
 * registers itself as the download listener, but completion is only logged.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CommonStore
{
    public class AppsDownloadMgr : IFSDownloadManagerListener
    {
        /// <summary>
        /// Created eagerly when the type is first used, so Instance never returns null and every
        /// caller shares the same downloadManager.
        /// </summary>
        private static AppsDownloadMgr instance = new AppsDownloadMgr();
        public static AppsDownloadMgr Instance
        {
            get
            {
                return instance;
            }
        }
        private FSDownloadManager downloadManager = new FSDownloadManager();
        /// <summary>
        /// 50 * 1024 * 1024 = 52,428,800 bytes, passed to FSInit as MaxSize next to the 8-thread
        /// and 10 MB per-file limits.
        /// </summary>
        private readonly int downloadManagerMaxSize = 50 * 1024 * 1024; // 50MB
        private FSDownloadManager.FSInit fsInit = null;
        private const int downloadManagerMaxThread = 8;
        private const int downloadManagerMaxFileSize = 10 * 1024 * 1024; // limit max image size 10MB

        public void Init()
        {
            AppsLogger.Log("Start");
            FSDownloadManager.Initialize(GetFSInit());
            AppsLogger.Log("End");
        }

        /// <summary>
        /// Builds the configuration on the first call and caches it in fsInit, so repeated Init
        /// calls hand the same object to FSDownloadManager.Initialize.
        /// </summary>
        private FSDownloadManager.FSInit GetFSInit()
        {
            if (fsInit == null)
            {
                fsInit = new FSDownloadManager.FSInit
                {
                    ImagePath = "/home/owner/apps_rw/com.quavilor.tv.store/data/fsdm/",
                    DownloadableMax = downloadManagerMaxThread,
                    MaxSize = downloadManagerMaxSize,
                    MaxFileSize = downloadManagerMaxFileSize
                };
            }
            return fsInit;
        }

        /// <summary>
        /// Once downloadManager is null, the request, lookup, clear and subscribe methods become
        /// no-ops, GetCacheImagePath returns null and RemoveImage returns false, because each of
        /// them uses null-conditional access or a null check.
        /// </summary>
        public void Destroy()
        {
            AppsLogger.Log("");
            FSDownloadManager.Finish();
            downloadManager = null;
        }

        /// <summary>
        /// Only GetPath being blank triggers a download here, and the file itself is not checked on
        /// disk. The cache key joins the app id and the type, so "app1" with the default type gives
        /// "app1-main". Exceptions are logged and swallowed.
        /// </summary>
        public void RequestDownloadImage(string appId, String strUrl, String type = "main")
        {
            try
            {
                AppsLogger.Log("appId = " + appId + ", strUrl = " + strUrl + ", type :" + type);
                if (string.IsNullOrWhiteSpace(downloadManager?.GetPath(strUrl)))
                {
                    AppsLogger.Log("Doesn't exist, need request to download.");
                    var key = appId + "-" + type;
                    FSDownloadManager.FSUrl url = new FSDownloadManager.FSUrl("com.quavilor.tv.store", key, strUrl);
                    downloadManager?.RequestDownloadImage(url, this);
                }
                else
                {
                    AppsLogger.Log("Already exists");
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString());
            }
            AppsLogger.Log("End");

        }

        /// <summary>
        /// A blank URL returns null without touching the cache. Otherwise the caller gets whatever
        /// GetPath returned. A re-download is queued when that path is blank or when File.Exists
        /// reports the file missing, so a path can be returned in the same call that re-requests
        /// its file. Exceptions are logged, and the value assigned so far is returned.
        /// </summary>
        public string GetCacheImagePath(string appId, String strUrl, String type = "main")
        {
            string localPathURL = null;
            try
            {
                AppsLogger.Log("strUrl = " + strUrl + " , type = " + type);
                if (!string.IsNullOrWhiteSpace(strUrl))   //No Url, mean not need to request image Url.
                {
                    localPathURL = downloadManager?.GetPath(strUrl);
                    if (string.IsNullOrWhiteSpace(localPathURL) || !File.Exists(localPathURL))   //Need request to download.
                    {
                        AppsLogger.Log("Request Again");
                        var key = appId + "-" + type;
                        FSDownloadManager.FSUrl url = new FSDownloadManager.FSUrl("com.quavilor.tv.store", key, strUrl);
                        downloadManager?.RequestDownloadImage(url, this);
                    }
                    else
                    {
                        AppsLogger.Log("Existed, localPathURL = " + localPathURL);
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString());
            }

            return localPathURL;
        }

        /// <summary>
        /// Only logs the outcome. No state changes here, so callers find the finished file by
        /// calling GetCacheImagePath again.
        /// </summary>
        public void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url)
        {
            AppsLogger.Log("isFSDMSuccess = " + isFSDMSuccess.ToString() + ", url = " + url?.fullfilename);
        }

        public void ClearCache()
        {
            AppsLogger.Log("Clear download manager cache");
            if (downloadManager != null)
            {
                downloadManager.Clear();
            }
        }

        /// <summary>
        /// Returns false when the manager has been dropped by Destroy, and otherwise returns the
        /// manager's own result.
        /// </summary>
        public bool RemoveImage(String url)
        {
            AppsLogger.Log("Remove image url = " + url);
            return downloadManager?.RemoveImage(url) ?? false;
        }

        public void SubscribeHandler(IFSGlobalHandler eventHandler)
        {
            downloadManager?.SubscribeHandler(eventHandler);
        }

        public void UnSubscribeHandler(IFSGlobalHandler eventHandler)
        {
            downloadManager?.UnsubscribeHandler(eventHandler);
        }
    }
}
