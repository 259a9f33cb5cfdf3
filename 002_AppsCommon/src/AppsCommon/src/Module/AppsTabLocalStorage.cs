using System;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Key-value cache persisted as one JSON line followed by the valid_end marker. Instances that
    /// Init after a file was loaded reuse the dictionary stored for it in fileMemCacheMap.
    /// </summary>
    public class AppsTabLocalStorage
    {
        const string valid_end = "APPSTABEND";
        /* store key-value pairs with dictionary type, every app need have one savefile.*/
        private Dictionary<string, string>memoryCache = new Dictionary<string, string>();
        private string cachePath;
        private string validEnd = valid_end;
        private static AppsTabLocalStorage instance = new AppsTabLocalStorage();
        private static Dictionary<string, Dictionary<string, string>>fileMemCacheMap = new Dictionary<string, Dictionary<string, string>>();
        private static string FILE_PATH              = "/home/owner/share/AppsTab/dataCache/DataCache.dat";
        public static string IMAGE_PATH              = "/home/owner/share/AppsTab/imagecache/";
        private static bool isInit = false;
        public AppsTabLocalStorage(){
        }
        public static AppsTabLocalStorage Instance {
            get {
                return instance;
            }  
        }
        /**
         * @brief initial the storage, create the cache directories for FILE_PATH and IMAGE_PATH and load the cache dictionary
         * @return no report
         */
        public void Init() {
            AppsCommonLogger.Debug("init");
            isInit = true;
            cachePath        = FILE_PATH;
            //check the directory, if not exist, create it.
            try {
                // Keeps everything up to and including the last '/', giving
                // "/home/owner/share/AppsTab/dataCache/".
                string directoryPath = FILE_PATH.Substring(0, FILE_PATH.LastIndexOf('/') + 1);                  
                AppsCommonLogger.Debug("directoryPath: " + directoryPath);
                if (!Directory.Exists(directoryPath))
                {
                    AppsCommonLogger.Debug(directoryPath + " do not exist, create~");
                    Directory.CreateDirectory(directoryPath);
                }
                // IMAGE_PATH already ends with '/', so this yields the whole path unchanged.
                string imagePath = IMAGE_PATH.Substring(0, IMAGE_PATH.LastIndexOf('/') + 1);                  
                AppsCommonLogger.Debug("imagePath: " + imagePath);
                if (!Directory.Exists(imagePath))
                {
                    AppsCommonLogger.Debug(imagePath + " do not exist, create~");
                    Directory.CreateDirectory(imagePath);
                }
            }
            catch (Exception e){
                AppsCommonLogger.Debug("cache directory check exception = " + e.Message);
            }
            // A file already loaded in this process is not read again; the shared dictionary is
            // reused.
            if (fileMemCacheMap.ContainsKey(FILE_PATH)){
                AppsCommonLogger.Debug(FILE_PATH + " has been inited, get the memorycache");
                fileMemCacheMap.TryGetValue(FILE_PATH, out memoryCache);
            }else{
                AppsCommonLogger.Debug(FILE_PATH + " is not init, readcache to init memoryCache");
                ReadCache();        
            }
        }
        /**
         * @brief write the cache into file; write memorycache into file.
         */
        private void WriteCache() {
            // Before Init cachePath is null, so writes are skipped and only memory changes.
            if (String.IsNullOrEmpty(cachePath)) {
                AppsCommonLogger.Debug(" cachePath is null, return");
                return;
            }

            try {                
                using (StreamWriter cacheWriter = new StreamWriter(File.Open(cachePath, FileMode.OpenOrCreate))) {
                    string dataJson = JsonHelper.Convert2Json(memoryCache);
                    // The marker lets ReadCache tell a complete write from a truncated one:
                    // content not ending in it is discarded.
                    dataJson += validEnd;
                    cacheWriter.WriteLine(dataJson);
                    cacheWriter.Dispose();
                }
            }catch (IOException e) {
                AppsCommonLogger.Debug("WriteCache exception = " + e.Message);
            }
        }
        /**
         * @brief read the cache for init, write the cache data into memorycache.
         * @return no report
         */
        private void ReadCache() {
            if (String.IsNullOrEmpty(cachePath)) {
                AppsCommonLogger.Debug(" cachePath is null, return");
                return;
            }

            try {
                if (File.Exists(cachePath)){
                    AppsCommonLogger.Debug(cachePath + " exists");
                }else{
                    AppsCommonLogger.Debug(cachePath + " not exists");
                }
                // OpenOrCreate creates an empty file when none exists, which then reads as null
                // and clears the cache.
                using (StreamReader cacheReader = new StreamReader(File.Open(cachePath, FileMode.OpenOrCreate))) {
                    // Only the first line is read; WriteCache puts the whole JSON on one line.
                    string localJson = cacheReader.ReadLine();
                    
                    AppsCommonLogger.Debug("localJson : " + localJson);
                    if (null != localJson && localJson.Length > 0 && this.isValidString(localJson))
                    {
                        AppsCommonLogger.Debug("LocalJson is valid end, remove the valid end string first, this.validEnd.ToCharArray() = " + (this.validEnd.ToCharArray()));
                        // TrimEnd removes any trailing run of the marker's characters, not the
                        // exact string; it stops at the JSON object's closing brace.
                        localJson = localJson.TrimEnd(this.validEnd.ToCharArray());

                        memoryCache = JsonHelper.ParseJson<Dictionary<string, string>>(localJson);
                        AppsCommonLogger.Debug("************** Dictionary read start ************");
                        foreach (var pair in memoryCache)
                        {
                            AppsCommonLogger.Debug("Key: " + pair.Key + "; Value: " + pair.Value);
                        }
                        AppsCommonLogger.Debug("************** Dictionary read end **************"); 
                    }else{
                        AppsCommonLogger.Debug("the content json string is null or is not valid");
                        memoryCache.Clear();                        
                    }
                    cacheReader.Dispose();
                }
                // Registered even when the file was empty or invalid, so later Init calls for this
                // path reuse this dictionary without rereading.
                fileMemCacheMap[cachePath] = memoryCache;
            }catch (IOException ex){
                AppsCommonLogger.Debug("ReadCache exception = " + ex.Message);
            }
        }
        /**
         * @brief set item into memorycache and write into file.
         * @param key key string
         * @param value the content string in json type
         */
        public void SetItem(string key, string value) {
            if (!isInit){
                Init();
            }
            // Existing keys are overwritten; every SetItem rewrites the whole file.
            if(memoryCache.ContainsKey(key)){
                memoryCache[key] = value;
            }else{
                memoryCache.Add(key, value);
            }
            WriteCache();
        }

        /**
         * @brief get the content string by key from memorycache or file
         * @return the content string in json type
         * @param key key string
         */
        public object GetItem(string key) {
            // A missing key yields an empty string, not null.
            if (!isInit){
                Init();
            }
            if(memoryCache.ContainsKey(key)){
                return memoryCache[key];
            }else{
                return "";
            }
        }
        /**
         * @brief remove the the element of correspondent key from memorycache and write the changes into file.
         * @param key key string
         */
        public void RemoveItem(string key) {
            if (!isInit){
                Init();
            }
            // A missing key causes no write.
            if(memoryCache.ContainsKey(key)){
                memoryCache.Remove(key);
                WriteCache();
            }
        }

        /**
         * @brief clear all the element for memorycache and write the changes into file
         */
        public void  Clear() {
            AppsCommonLogger.Debug("clear all");
            memoryCache.Clear();
            WriteCache();
        }

        /**
         * @return return 'true' if the content is valid, it means ending with validEnd set; others return 'false'
         * @param content the file content
         */
        private bool isValidString(string content){
            bool isValid = false;
            isValid = content.EndsWith(validEnd);
            AppsCommonLogger.Debug("is end of '"+validEnd+"' = " + isValid);
            return isValid;
        }

    }
}
