/*
 * Keeps a process-wide disk cache of per-app images. Each image is stored as a numbered .jpg slot
 * file in one directory, and a CacheInfo record, saved as JSON followed by an end marker, tracks
 * which app owns which slot. Init must run first, and every public method returns early until it
 * has. Images are written either at once by AddSingleImage or queued by AddImage and written later
 * by AddImageList, both on background tasks that hold threadLock. Writes go to the tail slot and
 * wrap at fileCountLimit; eviction scans from the head slot once the directory grows past
 * totalFileSizeLimit.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.FLUX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LITJson = LitJson;
using System.Threading.Tasks;
using Tizen.TV.Logger;

namespace Tizen.TV.Service.CommonStore
{
   public class AppImageCacheManagerPlus
    {
		
		/// <summary>
		/// Persisted state, written whole by Json.NET and read back field by field in
		/// LoadCacheInfo, so a new field needs handling in both places.
		/// </summary>
		private class CacheInfo
		{
			/// <summary>
			/// InitEnv compares the loaded limits with the requested ones; on any mismatch it
			/// replaces the limits and resets both indices to 0.
			/// </summary>
			public int totalFileSizeLimit;
			public int singleFileSizeLimit;
			public int fileCountLimit;

			/// <summary>
			/// Slot number the next image is written to; it advances after each stored image and
			/// wraps to 0 at fileCountLimit.
			/// </summary>
			public int tailOfFileIndex;
			/// <summary>
			/// Slot where DeleteOldImages starts its eviction scan; it moves only when that scan
			/// deletes something.
			/// </summary>
			public int headOfFileIndex;
			
			/// <summary>
			/// Maps appId to JSON text holding the source url and the slot number as a string, so
			/// fileName "7" means the file 7.jpg.
			/// </summary>
			public Dictionary<string, string> objectDict = new Dictionary<string, string>();
		}
      
		/// <summary>
		/// Appended after the JSON on every save; LoadCacheInfo rejects a file that does not end
		/// with it, so an interrupted write is treated as no saved cache.
		/// </summary>
		private const string SAFE_END = "SAFEEND";
		private const string CACHE_FILE_NAME = "CacheInfo.data";
		private const string IMAGE_POSTFIX = ".jpg"; 
		
		private string cacheDirPath = "";
		private string cacheFilePath = "";
		/// <summary>
		/// Pending AddSingleImage tasks: raised on the caller thread before the task starts and
		/// lowered at the end of its try block; SaveCacheInfo polls it.
		/// </summary>
		private int addImageTaskCount;
		
		/// <summary>
		/// Serializes the background write tasks, SaveCacheInfo, ClearAll and GetCachedImagePath
		/// over cacheInfo and the slot files.
		/// </summary>
		private object threadLock = new object();
		
        private CacheInfo cacheInfo = new CacheInfo();
		/// <summary>
		/// appId-to-url pairs queued by AddImage when save is false; only the first url per appId
		/// is kept, and AddImageList reads a copy without clearing it.
		/// </summary>
		private Dictionary<string,string> imageUrlList = new Dictionary<string, string>();
		

		/// <summary>
		/// Shared by the background tasks, but only touched while threadLock is held.
		/// </summary>
		private ImageBuffer imageBuffer = null;
		/// <summary>
		/// Set by Init and checked by every public method before it touches cacheInfo.
		/// </summary>
		private bool bInit = false;
		
		/// <summary>
		/// Eagerly created single instance returned by GetInstance.
		/// </summary>
		private static AppImageCacheManagerPlus instance = new AppImageCacheManagerPlus();
		public  AppImageCacheManagerPlus()
        {
        }
        public static AppImageCacheManagerPlus GetInstance()
        {
            return instance;
        }
     
        
        /// <summary>
        /// Runs its body once; bInit is set before ClearImageList because that method returns early
        /// while bInit is false.
        /// </summary>
        public void Init()
        {
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			if (bInit == false)
			{
				bInit = true;
				ClearImageList();
				// Argument order follows InitEnv: 1,048,576 bytes per image, 52,428,800 bytes for
				// the whole directory, and 2000 slots.
				InitEnv("/home/owner/apps_rw/com.quavilor.tv.store/data/ImageCache/",
					1*1024*1024,
					10*5*1024*1024,
					2000
					);
			}
			
		}
		
		/// <summary>
		/// Creates the directory if needed. It then keeps the state read by LoadCacheInfo when the
		/// saved limits equal the requested ones; otherwise it truncates the cache file and starts
		/// from the requested limits with both indices at 0. Returns false only when the path is
		/// empty or the directory or file cannot be created.
		/// </summary>
		private bool InitEnv(string cacheDirPath, int singleFileSizeLimit = 1*1024, int totalFileSizeLimit = 1 * 1024, int fileCountLimit = 50)
		{
			AppsLogger.Log("cacheDirPath = " + cacheDirPath + ",totalFileSizeLimit = " + totalFileSizeLimit + ",singleFileSizeLimit = " + singleFileSizeLimit + ",fileCountLimit = " + fileCountLimit, AppsLogger.LogLevel.LOG_ERROR);
			if (String.IsNullOrEmpty(cacheDirPath))
			{
				AppsLogger.Log("cachePath is empty", AppsLogger.LogLevel.LOG_ERROR);
				return false;
			}
			
			if (Directory.Exists(cacheDirPath) != true)
			{
				AppsLogger.Log("cachePath is not exist", AppsLogger.LogLevel.LOG_ERROR);
				try
				{
					Directory.CreateDirectory(cacheDirPath);
				}
				catch (Exception e)
				{
					AppsLogger.Log("Create directory failed!!! " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
					return false;
				}
			}
			
			this.cacheDirPath = cacheDirPath;
			
			
			cacheFilePath = this.cacheDirPath + "/" + CACHE_FILE_NAME;
			
			// True here means the loaded state can be kept as it is.
			bool bNeedInit = false;
			if (File.Exists(cacheFilePath))
			{
				AppsLogger.Log("cacheFile exist", AppsLogger.LogLevel.LOG_ERROR);
				// A freshly created empty file, or a truncated one, fails the end-marker check and
				// leads to reinitialization.
				if (LoadCacheInfo())
				{
					AppsLogger.Log("cache data exist", AppsLogger.LogLevel.LOG_ERROR);
					if(totalFileSizeLimit == cacheInfo.totalFileSizeLimit
						&& singleFileSizeLimit == cacheInfo.singleFileSizeLimit
						&& fileCountLimit == cacheInfo.fileCountLimit)
					{
						AppsLogger.Log("cache data valid", AppsLogger.LogLevel.LOG_ERROR);
						bNeedInit = true;
					}else
					{
						AppsLogger.Log("cache data init info changed", AppsLogger.LogLevel.LOG_ERROR);
						bNeedInit = false;
					}
				}
			}
			
			if (bNeedInit == false)
			{
				AppsLogger.Log("cache data is not exist or valid", AppsLogger.LogLevel.LOG_ERROR);

				try
				{
					// File.Create truncates an existing file, so unreadable data is discarded; the
					// file stays empty until the next save.
					File.Create(cacheFilePath).Dispose();

					cacheInfo.totalFileSizeLimit = totalFileSizeLimit;
					cacheInfo.singleFileSizeLimit = singleFileSizeLimit;
					cacheInfo.fileCountLimit = fileCountLimit;
					cacheInfo.tailOfFileIndex = 0;
					cacheInfo.headOfFileIndex = 0;
				}
				catch (Exception e)
				{
					AppsLogger.Log("Create hash file failed!!! " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
					return false;
				}
				
			}
			return true;
		}
		
		
		/// <summary>
		/// Skips empty urls and images already cached under the same url. With save true the image
		/// is written at once; otherwise it is queued for AddImageList. GetCachedImagePath deletes
		/// the stored image when the url for appId has changed, so a changed url counts as not
		/// cached.
		/// </summary>
		public void AddImage(string appId, string url, bool save = false)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			if (bInit == false)
			{
				AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.", AppsLogger.LogLevel.LOG_ERROR);
				return;
			}
			
			if(String.IsNullOrEmpty(url) == false)
			{
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
				if (String.IsNullOrEmpty(GetCachedImagePath(appId, url)))
				{
					AppsLogger.Log("GetCachedImagePath() Is NullOrEmpty", AppsLogger.LogLevel.LOG_ERROR);
					
					if(save)
					{
						AddSingleImage(appId, url, save);
					}else
					{
						if(imageUrlList.ContainsKey(appId) == false)
						{
							imageUrlList.Add(appId,url);
						}
					}
				}
			}
		}
		
		// this method will download/save/update the cache immediately
		
		public void AddSingleImage(string appId, string url, bool save)
		{
			// The counter is raised on the caller's thread, so a SaveCacheInfo started right after
			// this call already sees the task as pending.
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			if (bInit == false)
			{
				AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.", AppsLogger.LogLevel.LOG_ERROR);
				return;
			}
			
			addImageTaskCount++;
			// The whole write, including building the ImageBuffer, happens while threadLock is
			// held, so GetCachedImagePath callers wait for it.
			Task.Run(() => {
			AppsLogger.Log("wait for lock", AppsLogger.LogLevel.LOG_ERROR);
				lock (threadLock)
				{
					AppsLogger.Log("get lock", AppsLogger.LogLevel.LOG_ERROR);
					try{
						// The image always goes to the current tail slot, overwriting whatever
						// file was there.
						string fileName = cacheDirPath + "/" + cacheInfo.tailOfFileIndex + IMAGE_POSTFIX;
						AppsLogger.Log("fileName = " + fileName, AppsLogger.LogLevel.LOG_ERROR);
						imageBuffer = new ImageBuffer(url);
						imageBuffer.SaveToFile(fileName);
						// CheckFileSize returns true after deleting an oversized file; cacheInfo
						// then stays unchanged and the tail does not move, so the slot is reused.
						if(CheckFileSize(fileName)==false)
						{
							// An earlier image for this appId is deleted and its entry dropped, so
							// that one app does not hold two slots.
							if(cacheInfo.objectDict.ContainsKey(appId))
							{
								LITJson.JsonData jsObj = LITJson.JsonMapper.ToObject(cacheInfo.objectDict[appId]);
								AppsLogger.Log("jsObj.ToString() = " + jsObj, AppsLogger.LogLevel.LOG_ERROR);
								if(jsObj != null && jsObj["fileName"] != null)
								{
									string tmpFileName = cacheDirPath + "/" + jsObj["fileName"] + IMAGE_POSTFIX;
									if(File.Exists(tmpFileName))
									{
										File.Delete(tmpFileName);
										
										cacheInfo.objectDict.Remove(appId);
									}
								}
							}
							
							// Another app may still point at the tail slot from a previous wrap;
							// its entry must go because the file now holds this image.
							RemoveEntryOfFileIndex(cacheInfo.tailOfFileIndex);
							
							
							if(cacheInfo.objectDict.ContainsKey(appId) == false)
							{
								LITJson.JsonData obj = new LITJson.JsonData();
								obj.Add("url",url);
								obj.Add("fileName",cacheInfo.tailOfFileIndex.ToString());
								AppsLogger.Log("obj.toString() = " + obj, AppsLogger.LogLevel.LOG_ERROR);
								cacheInfo.objectDict.Add(appId,obj.ToString());
								
								// With fileCountLimit 2000, a tail of 1999 becomes 2000 and wraps
								// to 0.
								cacheInfo.tailOfFileIndex ++;
								
								if(cacheInfo.tailOfFileIndex >= cacheInfo.fileCountLimit)
								{
									cacheInfo.tailOfFileIndex = 0;
								}
								
								// Eviction runs after the new file is on disk, so the counted
								// total includes it.
								CheckDirectorySize();
							}
						}
					
						if(save)
						{
							AppsLogger.Log("need to save cache info", AppsLogger.LogLevel.LOG_ERROR);
							SaveCacheInfoDirectly();
						}

						// Only reached when no exception was thrown in the try block.
						addImageTaskCount--;
					}
					catch (Exception e){
						AppsLogger.E("exception: " + e.Message);
					}
					AppsLogger.Log("release lock", AppsLogger.LogLevel.LOG_ERROR);
				}
			});
		}
		
		/// <summary>
		/// Writes every queued image in one background task and then saves the cache info. The copy
		/// lets callers keep adding to imageUrlList while the task enumerates its own dictionary.
		/// </summary>
		public void AddImageList()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			if (bInit == false)
			{
				AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.", AppsLogger.LogLevel.LOG_ERROR);
				return;
			}
			
			AddImageList(new Dictionary<string, string>(imageUrlList), true);
		}
		
		/// <summary>
		/// Unlike AddSingleImage, this skips an appId that already has an entry even if its url
		/// differs. It does not touch addImageTaskCount, so SaveCacheInfo does not wait for this
		/// task.
		/// </summary>
		private void AddImageList(Dictionary<string, string> urlList, bool save)
		{
			AppsLogger.Log("urlList.Count = " + urlList.Count, AppsLogger.LogLevel.LOG_ERROR);
			if (urlList.Count == 0)
			{
				AppsLogger.Log("no image needs do cache, just return", AppsLogger.LogLevel.LOG_ERROR);
				return;
			}
			
			Task.Run(() => {
			AppsLogger.Log("wait for lock", AppsLogger.LogLevel.LOG_ERROR);
				lock (threadLock)
				{
					AppsLogger.Log("get lock", AppsLogger.LogLevel.LOG_ERROR);
					try{
						foreach(KeyValuePair<string,string> tmpKeyValuePairs in urlList)
						{
							string appId = tmpKeyValuePairs.Key;
							AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
							if(cacheInfo.objectDict.ContainsKey(appId) == false)
							{
								string url = tmpKeyValuePairs.Value;
								AppsLogger.Log("url = " + url, AppsLogger.LogLevel.LOG_ERROR);
								string fileName = cacheDirPath + "/" + cacheInfo.tailOfFileIndex + IMAGE_POSTFIX;
								AppsLogger.Log("fileName = " + fileName, AppsLogger.LogLevel.LOG_ERROR);
								imageBuffer = new ImageBuffer(url);
								imageBuffer.SaveToFile(fileName);
								AppsLogger.Log("SaveToFile end", AppsLogger.LogLevel.LOG_ERROR);
								// The oversized image was deleted, and the tail slot stays free
								// for the next url.
								if(CheckFileSize(fileName))
								{
									continue;
								}
								// Same slot-reuse rule as in AddSingleImage: any older owner of
								// this slot loses its entry.
								RemoveEntryOfFileIndex(cacheInfo.tailOfFileIndex);
								LITJson.JsonData obj = new LITJson.JsonData();
								obj.Add("url",url);
								obj.Add("fileName",cacheInfo.tailOfFileIndex.ToString());
								AppsLogger.Log("obj.toString() = " + obj.ToString(), AppsLogger.LogLevel.LOG_ERROR);
								cacheInfo.objectDict.Add(appId,obj.ToString());
								
								cacheInfo.tailOfFileIndex ++;
								AppsLogger.Log("tailOfFileIndex = " + cacheInfo.tailOfFileIndex, AppsLogger.LogLevel.LOG_ERROR);
								if(cacheInfo.tailOfFileIndex >= cacheInfo.fileCountLimit)
								{
									cacheInfo.tailOfFileIndex = 0;
								}
							}
						}
						
						// Size is checked once, after the whole batch, so the directory can exceed
						// the limit until the loop ends.
						CheckDirectorySize();
					
						if(save)
						{
							AppsLogger.Log("need to save cache info", AppsLogger.LogLevel.LOG_ERROR);
							SaveCacheInfoDirectly();
						}
					}
					catch (Exception e){
						AppsLogger.E("exception: " + e.Message);
					}
					AppsLogger.Log("release lock", AppsLogger.LogLevel.LOG_ERROR);
				}
			});
		}
		
		
		/// <summary>
		/// Polls up to 60 times, one second apart, for AddSingleImage tasks to finish, then saves
		/// under threadLock. It saves even if tasks are still pending after about 60 seconds.
		/// </summary>
		public void SaveCacheInfo()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			int count = 60;
			Task.Run(() => {
					while(addImageTaskCount > 0 && count > 0)
					{
						global::System.Threading.Thread.Sleep(1000);
						AppsLogger.Log("addImageTaskCount = " + addImageTaskCount + ", count = " + count, AppsLogger.LogLevel.LOG_ERROR);
						count --;
					}
					
					lock (threadLock)
					{
						SaveCacheInfoDirectly();
					}
					AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
				}
			);
		}
		
		
		/// <summary>
		/// Every caller holds threadLock. The serialized JSON ends with a closing brace, which
		/// LoadCacheInfo relies on when it trims the marker.
		/// </summary>
		private void SaveCacheInfoDirectly()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			string cacheStr = JsonConvert.SerializeObject(cacheInfo);
			cacheStr += SAFE_END;
			File.WriteAllText(cacheFilePath, cacheStr);
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
		}
		
		/// <summary>
		/// True when the image is on disk for this url or waiting in imageUrlList; the cache lookup
		/// may delete an outdated image as a side effect.
		/// </summary>
		public bool IsExistOrInUrllist(string appId, string url)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			if (bInit == false)
			{
				AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.", AppsLogger.LogLevel.LOG_ERROR);
				return false;
			}
			
			if(!String.IsNullOrEmpty(GetCachedImagePath(appId, url)))
			{
				AppsLogger.Log("Exist in cache path", AppsLogger.LogLevel.LOG_ERROR);
				return true;
			}
			if(imageUrlList.ContainsKey(appId))
			{
				AppsLogger.Log("Exist in url list", AppsLogger.LogLevel.LOG_ERROR);
				return true;
			}
			
			AppsLogger.Log("Doesn't exit", AppsLogger.LogLevel.LOG_ERROR);
			return false;
		}
		
		/// <summary>
		/// Returns the slot file path for appId, or null when the cache is not initialized, no
		/// entry exists, or the file is missing. If the stored url differs from url, the old image
		/// is deleted first, so the method returns null and the caller can add the image again.
		/// </summary>
		public string GetCachedImagePath(string appId, string url)
		{
			AppsLogger.Log("appId = " + appId + ",url = " + url, AppsLogger.LogLevel.LOG_ERROR);
			
			if (bInit == false)
			{
				AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.", AppsLogger.LogLevel.LOG_ERROR);
				return null;
			}
			
			string cachedUrl = null;
			// Reading objectDict under the lock keeps a background task from changing it in the
			// middle of the lookup.
			lock (threadLock)
			{
			if (cacheInfo != null && cacheInfo.objectDict != null
					&& cacheInfo.objectDict.ContainsKey(appId))
			{
				LITJson.JsonData jsObj = LITJson.JsonMapper.ToObject(cacheInfo.objectDict[appId]);
				AppsLogger.Log("jsObj.ToString() = " + jsObj, AppsLogger.LogLevel.LOG_ERROR);
				if(jsObj != null)
				{
					string fileName =  jsObj["fileName"]?.ToString();
					string urlSaved =  jsObj["url"]?.ToString();
					// url.Equals needs a non-null url whenever the entry has a saved url.
					if(!String.IsNullOrEmpty(urlSaved) && !url.Equals(urlSaved))
					{
						AppsLogger.E( "urlSaved exists, but it has changed");
						DeleteSingleImage(appId, urlSaved);
					}
					
					// fileName was read before DeleteSingleImage ran, so after a url change this
					// path names the just-deleted file and the existence check yields null.
					cachedUrl = cacheDirPath + "/" + fileName + IMAGE_POSTFIX;
					if(File.Exists(cachedUrl)==false)
					{
						AppsLogger.E( "File not exist!!!");
						cachedUrl = null;
					}
					
				}
			}
			
			}
			AppsLogger.Log("cachedUrl = " + cachedUrl, AppsLogger.LogLevel.LOG_ERROR);
			return cachedUrl;
		}
		
		
		
		/// <summary>
		/// Reads the file into the existing cacheInfo. Returns false for an empty file, a missing
		/// end marker or any parse failure, including a missing field, because int.Parse(null)
		/// throws.
		/// </summary>
		private bool LoadCacheInfo()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			try{
				string stringData = File.ReadAllText(cacheFilePath);
				
				if(stringData.EndsWith(SAFE_END))
				{
					// TrimEnd strips any trailing run of the characters S, A, F, E, N and D, not
					// the exact word; it stops at the JSON's closing brace, so the JSON itself
					// stays intact.
					stringData = stringData.TrimEnd(SAFE_END.ToCharArray());
					JObject jObject = JObject.Parse(stringData);
					foreach (JProperty property in jObject["objectDict"])
					{
						// The values were saved as JSON strings, so ToString yields the inner JSON
						// text that LitJson parses later.
						cacheInfo.objectDict.Add(property.Name,property.Value.ToString());
					}
					cacheInfo.singleFileSizeLimit = int.Parse(jObject["singleFileSizeLimit"]?.ToString(),CultureInfo.InvariantCulture);
					cacheInfo.totalFileSizeLimit = int.Parse(jObject["totalFileSizeLimit"]?.ToString(),CultureInfo.InvariantCulture);
					cacheInfo.fileCountLimit = int.Parse(jObject["fileCountLimit"]?.ToString(),CultureInfo.InvariantCulture);
					cacheInfo.tailOfFileIndex = int.Parse(jObject["tailOfFileIndex"]?.ToString(),CultureInfo.InvariantCulture);
					cacheInfo.headOfFileIndex = int.Parse(jObject["headOfFileIndex"]?.ToString(),CultureInfo.InvariantCulture);
					
					return true;
				}
				
			}catch (Exception e)
			{
				AppsLogger.E( "LoadCacheInfo failed, exception = " + e.Message);
			}
			return false;
		}
		
		/// <summary>
		/// Returns true, after deleting the file, when it exceeds singleFileSizeLimit; with a limit
		/// of 1,048,576 a 1,200,000-byte file gives true. FileInfo.Length throws when the file was
		/// not written, and the calling task's catch absorbs that.
		/// </summary>
		private bool CheckFileSize(string fileName)
		{	
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			FileInfo fi = new FileInfo(fileName);
			AppsLogger.Log("fi.Length = " + fi.Length, AppsLogger.LogLevel.LOG_ERROR);
			if(fi.Length > cacheInfo.singleFileSizeLimit)
			{
				AppsLogger.Log("filesize exceed limitation, delete", AppsLogger.LogLevel.LOG_ERROR);
				File.Delete(fileName);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Drops the first entry whose slot equals fileIndex. The break is required because
		/// removing from a Dictionary during enumeration makes the next MoveNext throw.
		/// </summary>
		private void RemoveEntryOfFileIndex(int fileIndex)
		{
			foreach(KeyValuePair<string,string> kv in cacheInfo.objectDict )
			{
				LITJson.JsonData jsObj = LITJson.JsonMapper.ToObject(kv.Value);
				if(jsObj != null && jsObj["fileName"] != null && jsObj["fileName"].ToString() == fileIndex.ToString())
				{
					AppsLogger.Log("another file with same value, need to remove, cacheInfo.currentCount = " + fileIndex, AppsLogger.LogLevel.LOG_ERROR);
					cacheInfo.objectDict.Remove(kv.Key);
					break;
				}
			}
		}
		
		/// <summary>
		/// Sums the sizes of all top-level files, CacheInfo.data included, and runs one eviction
		/// pass when the sum exceeds totalFileSizeLimit; one pass can leave the total still above
		/// it. Callers ignore the return value.
		/// </summary>
		private bool CheckDirectorySize()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			DirectoryInfo directoryInfo = new DirectoryInfo(cacheDirPath);
			long totalSize = 0;
			foreach (FileInfo fi in directoryInfo.GetFiles())
			{
				totalSize += fi.Length;
			}
			
			AppsLogger.Log("total size =" + totalSize, AppsLogger.LogLevel.LOG_ERROR);
			if(totalSize > cacheInfo.totalFileSizeLimit)
			{
				DeleteOldImages();
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Deletes one fifth of the entries, at least one: 2000 entries give 400, and 3 entries
		/// give 1 because 3/5 is 0.
		/// </summary>
		private void DeleteOldImages()
		{
			AppsLogger.Log("this.cacheInfo.objectDict.Count = " + cacheInfo.objectDict.Count, AppsLogger.LogLevel.LOG_ERROR);
			
			int fileCount = cacheInfo.objectDict.Count;
			int deleteCount = fileCount/5;
			
			if(deleteCount == 0)
			{
				deleteCount = 1;
			}
			
			AppsLogger.Log("fileCount = " + fileCount + ", deleteCount = " + deleteCount + ", headOfFileIndex = " + cacheInfo.headOfFileIndex, AppsLogger.LogLevel.LOG_ERROR);
			int removeFileIndex = cacheInfo.headOfFileIndex;
			List<string> deletedOriFileList = new List<string>();
			int checkedCount = 0;

			// Checks at most fileCountLimit slots from the head, wrapping to 0. Any existing slot
			// file is deleted and counted, whether or not an entry still names it.
			while(deleteCount > 0 && checkedCount < cacheInfo.fileCountLimit)
			{
				if(removeFileIndex >= cacheInfo.fileCountLimit)
				{
					removeFileIndex = 0;
				}
				string fileName = cacheDirPath + "/" + removeFileIndex + IMAGE_POSTFIX;
				if(File.Exists(fileName))
				{
					File.Delete(fileName);
					deletedOriFileList.Add(removeFileIndex.ToString());
					deleteCount--;
				}

				removeFileIndex ++;
				checkedCount ++;
			}
			
			// delete from dictionary
			
			if(deletedOriFileList.Count > 0)
			{
				// Head moves to one past the last slot checked. Example: with head 0, deleteCount
				// 2 and files 0 and 1 present, both are deleted and head becomes 2. The value can
				// equal fileCountLimit; the next scan wraps it at the top of its loop.
				cacheInfo.headOfFileIndex = removeFileIndex;
				// Keys are collected first and removed afterwards, because the dictionary cannot
				// change during the foreach.
				List<string> deletedKeyList = new List<string>();
				foreach(KeyValuePair<string,string> kv in cacheInfo.objectDict )
				{
					LITJson.JsonData jsObj = LITJson.JsonMapper.ToObject(kv.Value);
					if(jsObj != null && jsObj["fileName"] != null)
					{
						string fileName = jsObj["fileName"].ToString();
						if(deletedOriFileList.Contains(fileName))
						{
							AppsLogger.Log("need deleted fn = " + fileName, AppsLogger.LogLevel.LOG_ERROR);
							deletedKeyList.Add(kv.Key);
						}
					}
				}
				AppsLogger.Log("deletedOriFileList.Count = " + deletedKeyList.Count, AppsLogger.LogLevel.LOG_ERROR);
				foreach(string key in deletedKeyList)
				{
					AppsLogger.Log("remove from dic, key = " + key, AppsLogger.LogLevel.LOG_ERROR);
					cacheInfo.objectDict.Remove(key);
				}
				AppsLogger.Log("after delete, cacheInfo.objectDict.Count = " + cacheInfo.objectDict.Count, AppsLogger.LogLevel.LOG_ERROR);
			}
		}
		
      /// <summary>
      /// Acts only when cachePath exists and holds CacheInfo.data. It resets the in-memory state
      /// and deletes every file below cachePath, CacheInfo.data included, while keeping the
      /// directories. It runs without threadLock and saves nothing afterwards.
      /// </summary>
      public void DeleteCacheFile(string cachePath)
      {
			AppsLogger.Log("cachePath = " + cachePath, AppsLogger.LogLevel.LOG_ERROR);
			if (bInit == false)
			{
				AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.", AppsLogger.LogLevel.LOG_ERROR);
				return;
			}
			
			if(String.IsNullOrEmpty(cachePath))
			{
				AppsLogger.Log("cachePath is empty", AppsLogger.LogLevel.LOG_ERROR);
				return;
			}
			
			if (Directory.Exists(cachePath) == true)
			{
				AppsLogger.Log("cachePath exists", AppsLogger.LogLevel.LOG_ERROR);
			
			
				try
				{
					if (File.Exists(cachePath + "/" + CACHE_FILE_NAME))
					{
						ClearCacheInfo();
						
						RemoveFolderFiles(cachePath);
						AppsLogger.Log("cachePath is deleted", AppsLogger.LogLevel.LOG_ERROR);
					}
				}
				catch (Exception e)
				{
					AppsLogger.Log("Create directory failed!!! " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
				}
			}
      }
	  
	  /// <summary>
	  /// Empties the queue that AddImage fills when save is false.
	  /// </summary>
	  public void ClearImageList()
	  {
		AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
      	if (bInit == false)
		{
			AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.", AppsLogger.LogLevel.LOG_ERROR);
			return;
		}
      	imageUrlList.Clear();		
	  }
	  
      /// <summary>
      /// Resets the entries and indices and saves the empty state on a background task under
      /// threadLock. Image files stay on disk, and new writes overwrite them slot by slot from 0.
      /// </summary>
      public void ClearAll()
      {
		AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
		
		if (bInit == false)
		{
			AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.", AppsLogger.LogLevel.LOG_ERROR);
			return;
		}
		

		Task.Run(() => {
			AppsLogger.Log("wait for lock", AppsLogger.LogLevel.LOG_ERROR);
			lock (threadLock)
			{
				AppsLogger.Log("get lock, cacheInfo = " + cacheInfo?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
				try{
					if (cacheInfo != null && cacheInfo.objectDict != null)
					{
						AppsLogger.Log("before delete hash values", AppsLogger.LogLevel.LOG_ERROR);
						
						cacheInfo.objectDict.Clear();
						
						cacheInfo.tailOfFileIndex = 0;
						cacheInfo.headOfFileIndex = 0;
						
						AppsLogger.Log("after delete file and hash values", AppsLogger.LogLevel.LOG_ERROR);
					}
					
					SaveCacheInfoDirectly();
				}
				catch (Exception e){
					AppsLogger.Log("exception: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
				}
				AppsLogger.Log("release lock", AppsLogger.LogLevel.LOG_ERROR);
			}
			});
      }
	  
	   /// <summary>
	   /// Same reset as ClearAll, but synchronous, without threadLock and without saving.
	   /// </summary>
	   private void ClearCacheInfo()
	   {
		AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
		
		try{
					if (cacheInfo != null && cacheInfo.objectDict != null)
					{
						AppsLogger.Log("before delete hash values", AppsLogger.LogLevel.LOG_ERROR);
						
						cacheInfo.objectDict.Clear();
						
						cacheInfo.tailOfFileIndex = 0;
						cacheInfo.headOfFileIndex = 0;
						
						AppsLogger.Log("after delete file and hash values", AppsLogger.LogLevel.LOG_ERROR);
					}
				}
				catch (Exception e){
					AppsLogger.Log("exception: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
				}
	   }
		 
       /// <summary>
       /// Deletes files recursively but leaves every directory in place. An exception stops the
       /// remaining deletions in that directory, while a failure inside a subdirectory is caught by
       /// the call for that subdirectory.
       /// </summary>
       public void RemoveFolderFiles(string path)
       {
		AppsLogger.Log("path = " + path, AppsLogger.LogLevel.LOG_ERROR);
		if (bInit == false)
		{
			AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.", AppsLogger.LogLevel.LOG_ERROR);
			return;
		}
				try{
					if (Directory.Exists(path) == true)
					{
						AppsLogger.Log("Path exist, Delete inside files.", AppsLogger.LogLevel.LOG_ERROR);
						DirectoryInfo di = new DirectoryInfo(path);
						foreach (FileSystemInfo i in di.GetFileSystemInfos())
						{
							if (i is DirectoryInfo)
							{
								AppsLogger.Log("i.FullName = " + i.FullName, AppsLogger.LogLevel.LOG_ERROR);
								RemoveFolderFiles(i.FullName);
							}
							else
							{
								AppsLogger.Log("Delete file.", AppsLogger.LogLevel.LOG_ERROR);
								File.Delete(i.FullName);
							}
						}
					}
				}
				catch (Exception e)
				{
					AppsLogger.Log("RemoveFolderFiles Exception. " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
				}
				AppsLogger.Log("release lock", AppsLogger.LogLevel.LOG_ERROR);
      }	

      /// <summary>
      /// Deletes the slot file for appId and removes its entry, but only while the file still
      /// exists; url is only checked for being non-empty and is not compared with the stored url.
      /// Takes no lock itself; GetCachedImagePath calls it while holding threadLock.
      /// </summary>
      public void DeleteSingleImage(string appId, string url)
      {
		AppsLogger.Log("appId =" + appId + ", url = " + url, AppsLogger.LogLevel.LOG_ERROR);
		if (bInit == false)
		{
			AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.", AppsLogger.LogLevel.LOG_ERROR);
			return;
		}
		
		
		if (String.IsNullOrEmpty(url) == false && cacheInfo != null && cacheInfo.objectDict != null
					&& cacheInfo.objectDict.ContainsKey(appId))
		{
			LITJson.JsonData jsObj = LITJson.JsonMapper.ToObject(cacheInfo.objectDict[appId]);
			if(jsObj != null && jsObj["fileName"] != null)
			{
				string imageFileName = cacheDirPath + "/" + jsObj["fileName"]?.ToString() + IMAGE_POSTFIX;
				AppsLogger.Log("imageFileName = " + imageFileName, AppsLogger.LogLevel.LOG_ERROR);
				if(File.Exists(imageFileName))
				{
					AppsLogger.Log("before deleting file", AppsLogger.LogLevel.LOG_ERROR);
					File.Delete(imageFileName);
					cacheInfo.objectDict.Remove(appId);
				}
			}
		}
      }
   }
}
