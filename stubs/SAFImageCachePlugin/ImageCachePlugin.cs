// Replacement for the platform plug-in SAFImageCachePlugin, written from its callers here (008 ImageCachePluginWrapper, RecentSelectionImageCache).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.ImageCachePlugin
{
    /// <summary>
    /// Fetches image URLs into a cache folder in the background and answers the cached file's path.
    /// CallAPI("InitEnv", {folder, singleFileKB, totalKB, fileCount}), ("AddImage", {url, save}),
    /// ("AddImageList", {urls, save}), ("GetCachedImagePath", {url}) and ("SaveCacheInfo").
    /// </summary>
    public class ImageCachePlugin : UtilityPlugIn
    {
        private const string CACHE_INFO_FILE = "CacheInfo.json";
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private readonly object cacheLock = new object();
        private Dictionary<string, string> files = new Dictionary<string, string>();
        private string cacheDir;
        private long singleFileLimit;
        private long totalLimit;
        private int fileCountLimit;

        /// <summary>A device folder (/home/owner/..., /opt/...) is kept under the program's folder, in data/.</summary>
        public bool InitEnv(string cacheDirPath, int singleFileSizeLimit, int totalFileSizeLimit, int fileCountLimit)
        {
            PluginLogger.I("cacheDirPath = " + cacheDirPath + ", limits(KB) = " + singleFileSizeLimit + "/" + totalFileSizeLimit + ", count = " + fileCountLimit);
            if (string.IsNullOrEmpty(cacheDirPath))
            {
                return false;
            }
            if (cacheDirPath.StartsWith("/home/owner/") || cacheDirPath.StartsWith("/opt/"))
            {
                cacheDirPath = Path.Combine(AppContext.BaseDirectory, "data", cacheDirPath.TrimStart('/'));
            }
            lock (cacheLock)
            {
                Directory.CreateDirectory(cacheDirPath);
                cacheDir = cacheDirPath;
                singleFileLimit = singleFileSizeLimit * 1024L;
                totalLimit = totalFileSizeLimit * 1024L;
                this.fileCountLimit = fileCountLimit;
                files = new Dictionary<string, string>();
                string infoPath = Path.Combine(cacheDir, CACHE_INFO_FILE);
                if (File.Exists(infoPath))
                {
                    var saved = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(infoPath)) ?? new Dictionary<string, string>();
                    files = saved.Where(kv => File.Exists(Path.Combine(cacheDir, kv.Value))).ToDictionary(kv => kv.Key, kv => kv.Value);
                }
            }
            return true;
        }

        public void AddImage(string url, bool save = false)
        {
            AddImageList(new List<string> { url }, save);
        }

        public void AddImageList(List<string> urls, bool save = false)
        {
            var todo = urls?.Where(u => !string.IsNullOrEmpty(u) && GetCachedImagePath(u) == u).Distinct().ToList();
            if (cacheDir == null || todo == null || todo.Count == 0)
            {
                return;
            }
            Task.Run(async () =>
            {
                foreach (string url in todo)
                {
                    await Fetch(url);
                }
                if (save)
                {
                    SaveCacheInfo();
                }
            });
        }

        /// <summary>The cached file's path, or the URL itself when it is not cached.</summary>
        public string GetCachedImagePath(string url)
        {
            lock (cacheLock)
            {
                if (url != null && cacheDir != null && files.TryGetValue(url, out var name) && File.Exists(Path.Combine(cacheDir, name)))
                {
                    return Path.Combine(cacheDir, name);
                }
            }
            return url;
        }

        public void SaveCacheInfo()
        {
            lock (cacheLock)
            {
                if (cacheDir != null)
                {
                    File.WriteAllText(Path.Combine(cacheDir, CACHE_INFO_FILE), JsonConvert.SerializeObject(files));
                }
            }
        }

        private async Task Fetch(string url)
        {
            try
            {
                var uri = new Uri(url, UriKind.RelativeOrAbsolute);
                byte[] data = uri.IsAbsoluteUri && !uri.IsFile ? await client.GetByteArrayAsync(uri) : File.ReadAllBytes(uri.IsAbsoluteUri ? uri.LocalPath : url);
                if (singleFileLimit > 0 && data.Length > singleFileLimit)
                {
                    PluginLogger.E("too big (" + data.Length + " bytes): " + url);
                    return;
                }
                string ext = Path.GetExtension(uri.IsAbsoluteUri ? uri.AbsolutePath : url);
                string name = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))).Substring(0, 16) + (string.IsNullOrEmpty(ext) ? ".jpg" : ext);
                lock (cacheLock)
                {
                    File.WriteAllBytes(Path.Combine(cacheDir, name), data);
                    files[url] = name;
                    Trim();
                }
                PluginLogger.I("cached " + url + " as " + name);
            }
            catch (Exception e)
            {
                PluginLogger.E("fetch failed: " + url + ": " + e.Message);
            }
        }

        /// <summary>Drops the oldest files beyond the count and size limits.</summary>
        private void Trim()
        {
            var entries = files.Select(kv => new FileInfo(Path.Combine(cacheDir, kv.Value)))
                .Where(f => f.Exists).OrderBy(f => f.LastWriteTimeUtc).ToList();
            long total = entries.Sum(f => f.Length);
            while (entries.Count > 0 && ((fileCountLimit > 0 && entries.Count > fileCountLimit) || (totalLimit > 0 && total > totalLimit)))
            {
                var oldest = entries[0];
                entries.RemoveAt(0);
                total -= oldest.Length;
                oldest.Delete();
                foreach (var key in files.Where(kv => kv.Value == oldest.Name).Select(kv => kv.Key).ToList())
                {
                    files.Remove(key);
                }
            }
        }
    }
}
