/*
 * Gathers the search app's device and platform helpers in one class, reached mostly through the
 * shared Instance, with a few static helpers called directly. The helpers cover installed-app
 * lookups, network and settings reads, text-to-speech chunking, text cleanup, reflection calls,
 * USB debug-file exchange, voice-assistant language detection, app launching and key-device
 * checks. Most helpers catch exceptions, log them through SearchLogger and return a fallback value
 * such as false, 0, "" or null rather than throwing. Three instance results are cached across
 * calls: the app version in a static field, the UMD-support flag and whether app lock info has
 * already been fetched. Launch and TTS helpers hand the real work to AppLaunch/AppControl and
 * TtsWrapper.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using Tizen.Applications;
using Tizen.TV.System.Config;
using Tizen.TV.System.Information;
using Tizen.TV.System;
using Tizen.TV.FLUX;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.SourceList;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Multimedia.ContentService;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Logger;
using Tizen.Uix.VoiceControl;
using Tizen.TV.Service.VoiceInteraction;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Holds per-instance caches (lock-info and UMD flags) plus AppDB and AppLaunch helpers, so
    /// callers that use Instance share those caches while separately constructed objects get their
    /// own.
    /// </summary>
    public class FunctionProvider
    {
        /// <summary>
        /// Process-wide cache for GetCommonSearchVer; an empty value means it has not been filled
        /// yet.
        /// </summary>
        private static string appVersion = "";
        public static readonly FunctionProvider Instance = new FunctionProvider();
        /// <summary>
        /// Set by GetAllDomainAppLockedInfo after its first lookup, so later calls skip the query
        /// unless forceGet is true.
        /// </summary>
        private bool hasGotLockInfo;
        private List<String> USRestrictedRatingsList;
        private AppDB appDB = new AppDB();
        private AppLaunch appLaunch = new AppLaunch();
        /// <summary>
        /// Caches only a positive result from IsSupportUMD; a false value is re-checked on every
        /// call.
        /// </summary>
        private bool isSupportUMDResult = false;
        public static String LAUNCHTYPE_DEFAULT = "default";
        public static String LAUNCHTYPE_FORCE = "ForceLaunch";
        public static String LAUNCHTYPE_DEEPLINK = "DeepLink";
        public static String LAUNCHTYPE_PRELOAD = "PreLoad";
        public static String LAUNCHTYPE_BACKGROUND = "BackGround";
        public static String LAUNCHTYPE_BCANDDEEPLINK = "BackgroundAndDeeplink";

        public FunctionProvider()
        {
            
        }

        /// <summary>
        /// Creates a SAF utility plug-in from its DLL: the device path, or the file of that name beside this program.
        /// </summary>
        public static SAFSdk.IUtilityPlugInBase UnsafeCreateUtiliyPlugin(string dllPath, string className)
        {
            SearchLogger.Log(dllPath);
            try
            {
                // Tries dllPath as given first, and only if that file is missing loads the same
                // file name from the application base directory.
                var assembly = Assembly.LoadFrom(File.Exists(dllPath) ? dllPath : Path.Combine(AppContext.BaseDirectory, Path.GetFileName(dllPath)));
                var type = assembly.GetType(className);
                // Returns null if the type is not found (CreateInstance then throws and the catch
                // handles it) or if the created object does not implement IUtilityPlugInBase (the
                // "as" cast yields null).
                return Activator.CreateInstance(type) as SAFSdk.IUtilityPlugInBase;
            }
            catch (Exception e)
            {
                SearchLogger.Log(e.ToString());
                return null;
            }
        }

        public bool GetTvSyncState(out WASDBSyncState state)
        {
            // Assigned before the call so the out parameter is defined on the catch path, which
            // returns false with it.
            state = default(WASDBSyncState);

            try
            {
                appDB.GetDBSyncStatus(out state);
                SearchLogger.Log("state " + state.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return false;
            }
            return true;
        }

        public bool AppIsInstalled(string appID)
        {
            // One fixed app ID is swapped for another before the lookup, so callers passing the
            // old ID check the new one instead.
            if (appID == "3201512006785")
            {
                SearchLogger.Log("-----server not update to new AMAZON APP ID, hard code for change amazon appid to new one");
                appID = "3201910019365";
            }

            // GetAppStateInfo returns 0 only when the app is not installed, so a locked app (2)
            // still counts as installed.
            return GetAppStateInfo(appID) != 0;
        }

        public String GetAppIdByTitle(String appTitle)
        {
            SearchLogger.Log("");
            String appId = null;
            try
            {
                // Any exception is logged and swallowed, so the caller gets null both when the
                // lookup fails and when no ID matches.
                appDB.GetStoreIdByRuntitle(appTitle, out appId);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exception: " + e.ToString());

            }
            SearchLogger.Log("appTitle = " + appTitle + ", appId = " + appId);
            return appId;
        }

        private String GetAppIdByStoreId(String storeId)
        {
            SearchLogger.Log("");
            String appId = null;

            try
            {
                // Exceptions are swallowed here, so a null result means either "not found" or
                // "lookup failed".
                appId = appDB.GetAppId(storeId);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exception: " + e.ToString());
            }

            SearchLogger.Log("storeId = " + storeId + ", appId = " + appId);
            return appId;
        }

        public string GetMetadataKey(string key, string storeId)
        {
            string result = "";
            // Maps the store ID to an installed package ID first; an empty or null result skips
            // everything and returns "".
            string pkgId = GetAppIdByStoreId(storeId);
            if (!String.IsNullOrEmpty(pkgId))
            {
                ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(pkgId);

                if (appInfo == null)
                {
                    SearchLogger.E("appInfo is null pkgID: [" + pkgId + "]");
                    return result;
                }

                // Apps whose executable lives under /usr/apps are not read; their metadata is
                // ignored and "" is returned.
                if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
                {
                    SearchLogger.D("Invalid install path : [" + appInfo.ExecutablePath + "]");
                }
                else
                {
                    // TryGetValue leaves result null when the key is missing; the next check turns
                    // that into "" so callers never get null.
                    appInfo.Metadata.TryGetValue(key, out result);

                    if (result == null)
                    {
                        result = "";
                    }
                }

                // Disposed on both the skip and read branches; only the null-appInfo early return
                // skips it.
                appInfo.Dispose();
            }

            SearchLogger.Log("metadataValue: " + result);
            return result;
        }


        /// <summary>
        /// 网络是否连接
        /// </summary>
        /// <returns>true/false</returns>
        public bool GetNetworkState()
        {
            SearchLogger.Log("-----");
            bool netActive = false;
            try
            {
                // netActive is passed by ref and stays false if the call throws, so any failure
                // reports "not connected".
                NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref netActive);
            }
            catch (InvalidOperationException e)
            {
                SearchLogger.E(e.Message);
            }
            catch (MethodAccessException e)
            {
                SearchLogger.E(e.Message);
            }
            catch (Exception e)
            {
                SearchLogger.E(e.Message);
            }

            SearchLogger.Log("Network Connection : " + netActive.ToString());

            return netActive;
        }

        public int GetTermsAndCondition()
        {
            SearchLogger.Log("-----");
            int value = 0;
            try
            {
                // value stays 0 when the setting cannot be read, so a read failure looks the same
                // as a 0 setting.
                SystemSettings.GetValueInt(SystemSettingsKey.TermsAgreedForDataCollectionForImprovingProduct, out value);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            return value;
        }

        public String GenerateUUID()
        {
            // Default Guid formatting: 32 hex digits in hyphenated groups, 36 characters.
            String uuid = Guid.NewGuid().ToString();
            SearchLogger.Log("uuid = " + uuid);
            return uuid;
        }

        public void VoiceGuide(string text, bool isNeedQueue = false)
        {
            SearchLogger.Log("begin");

            // Returns early when TTS is unsupported, before any text cleanup or playback.
            if (!SystemSettingsWrapper.Instance.GetTtsSupport())
            {
                SearchLogger.Log("does not support tts");
                return;
            }

            //Modify Escape symbol
            var escapeText = EscapeHtml(text);
            SearchLogger.Log("escapeText = " + escapeText);

            int textLength = escapeText.Length;
            // Chunk size in characters; longer text is spoken in pieces of at most this length.
            int readTextLength = 1900;

            SearchLogger.Log("textLength = " + textLength);

            try
            {
                //Limit the length of sentences, for example, 
                //In Germany the length tts should be less than 2000
                if (textLength > readTextLength)
                {
                    string readText = "";
                    string ttsString = "";
                    string leftText = "";
                    List<string> ttsStringList = new List<string>();

                    // Runs until the remainder drops below readTextLength; each pass is entered
                    // only with at least 1900 characters left, so Substring(0, readTextLength)
                    // cannot run past the end.
                    for (int i = 0; ; i++)
                    {
                        SearchLogger.Log("i = " + i);

                        if (i == 0)
                        {
                            readText = escapeText.Substring(0, readTextLength);
                        }
                        else
                        {
                            // From the second pass on, the working text is the remainder from the
                            // previous pass.
                            escapeText = leftText;
                            readText = escapeText.Substring(0, readTextLength);
                        }

                        int indexOfLastSpace = readText.LastIndexOf(" ");

                        SearchLogger.Log("cutText = " + readText);
                        SearchLogger.Log("indexOfLastSpace = " + indexOfLastSpace);

                        // A space at index 0 is treated like no space, so the chunk is cut at the
                        // full 1900 characters instead of producing an empty piece.
                        if (indexOfLastSpace > 0)
                        {
                            readText = readText.Substring(0, indexOfLastSpace);

                            SearchLogger.Log("readText = " + readText);
                            PlayTts(readText, isNeedQueue);

                            ttsStringList.Add(readText);

                            // The remainder starts at the space itself, so the next chunk begins
                            // with that space.
                            leftText = escapeText.Substring(indexOfLastSpace);
                            SearchLogger.Log("leftText = " + leftText);
                        }
                        else
                        {
                            SearchLogger.Log("no Space");
                            PlayTts(readText, isNeedQueue);

                            ttsStringList.Add(readText);

                            // No usable space: the hard 1900-character cut is spoken and the rest
                            // continues from there, which can split a word.
                            leftText = escapeText.Substring(readTextLength);
                        }

                        // Once under the limit, the remainder is spoken as the last chunk and the
                        // loop ends.
                        if (leftText.Length < readTextLength)
                        {
                            SearchLogger.Log("leftText.Length < MaxTtsReadLength  readText=  " + leftText);
                            PlayTts(leftText, isNeedQueue);

                            ttsStringList.Add(leftText);
                            break;
                        }
                        else
                        {
                            SearchLogger.Log("go to next loop");
                        }
                    }

                    //Combine again
                    ttsString = "";
                    string[] ttsStringArr = ttsStringList.ToArray();

                    for (int i = 0; i < ttsStringArr.Length; i++)
                    {
                        if (i == (ttsStringArr.Length - 1))
                        {
                            SearchLogger.Log("ttsString =  " + (ttsString += ttsStringArr[ttsStringArr.Length - 1]));
                        }
                        else
                        {
                            ttsString += ttsStringArr[i];
                        }
                    }
                }
                else
                {
                    SearchLogger.Log("originalText.Length < MaxTtsReadLength ");
                    // Text of up to 1900 characters is spoken in one call.
                    PlayTts(escapeText, isNeedQueue);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        private void PlayTts(string originalText, bool isNeedQueue = false)
        {
            try
            {
                // isNeedQueue is forwarded to TtsWrapper unchanged for every chunk.
                TtsWrapper.GetInstance().Play(originalText, isNeedQueue);
            }
            catch (InvalidOperationException e)
            {
                if (e.Message == "AudioPolicyBlocked")
                {
                    SearchLogger.Log("----- InvalidOperationException !!!!!!!!!!! AudioPolicyBlocked do nothing");
                }

            }
            catch (Exception e)
            {
                SearchLogger.Log("----- Exception : " + e);
            }
        }

        public string EscapeHtml(string descriptionText)
        {
            SearchLogger.Log("in");

            // escape escape character and html tag.
            string parsedStr = "";
            // Null or empty input returns "".
            if ((descriptionText != null) && (descriptionText != ""))
            {
                // Newlines, tabs and carriage returns become spaces, then <br> and <p> tags
                // written with whitespace inside, and a bare <p>, are replaced by spaces too.
                parsedStr = Regex.Replace(descriptionText, @"\n", " ");
                parsedStr = Regex.Replace(parsedStr, @"\t", " ");
                parsedStr = Regex.Replace(parsedStr, @"\r", " ");

                parsedStr = Regex.Replace(parsedStr, @"<br\s+>", " ");
                parsedStr = Regex.Replace(parsedStr, @"<p\s+>", " ");
                parsedStr = Regex.Replace(parsedStr, @"<p>", " ");

                // Collapses every whitespace run into one space before trimming. Example: "a\n<p>b
                // c " becomes "a b c".
                parsedStr = Regex.Replace(parsedStr, @"\s{1,}", " ");
                parsedStr = parsedStr.Trim();
            }
            return parsedStr;
        }

        public String GetAppInstallPath()
        {
            string entryDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            SearchLogger.Log("entry dir = " + entryDir);

            String installPath = "";
            // Takes everything before the first "bin" in the entry assembly's directory, e.g.
            // ".../apps/x/bin" gives ".../apps/x/"; if there is no "bin", returns "".
            int binDirIndex = entryDir.IndexOf("bin");
            if (binDirIndex != -1)
            {
                installPath = entryDir.Substring(0, binDirIndex);
            }

            SearchLogger.Log("install path = " + installPath);
            return installPath;
        }

        public String GetCommonSearchVer()
        {
            SearchLogger.Log("----- start ");
            // Filled from CommonDefine.SEARCHALL_VERSION on first use and reused afterwards.
            if (String.IsNullOrEmpty(appVersion))
            {
                appVersion = CommonDefine.SEARCHALL_VERSION;
            }

            SearchLogger.Log("----- end ");
            return appVersion;
        }

        public String GetCommonSearchPath()
        {
            // Fixed path, not derived from the running location (compare GetAppInstallPath).
            return "/opt/usr/apps/com.quavilor.tv.searchall/";
        }

        /// <summary>
        /// OSD是否反转
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsOSDReversed()
        {
            // Reads the current FLUX UI direction; it does not use GetUIDirection's language
            // table.
            if (FLUX.SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public UIDirection GetUIDirection(String language)
        {
            // Prefix match on the language code, e.g. "ar_AE" or "he" gives RightToLeft. A null
            // language throws.
            if (language.StartsWith("ur") || language.StartsWith("fa")
                || language.StartsWith("ar") || language.StartsWith("he")
                || language.StartsWith("ckb") || language.StartsWith("kk")
                || language.StartsWith("ks") || language.StartsWith("ku")
                || language.StartsWith("ml") || language.StartsWith("ms")
                || language.StartsWith("pa") || language.StartsWith("sd"))
            {
                return UIDirection.RightToLeft;
            }
            else
            {
                return UIDirection.LeftToRight;
            }
        }

        public void PrintFullLog(String str)
        {
            SearchLogger.Log("*************************** start");
            try
            {
                if ((str != "") && (str != null))
                {
                    SearchLogger.Log("str Length = " + str.Length);
                    // Splits long strings into 140-character log lines so each one fits a single
                    // log entry.
                    if (str.Length <= 140)
                    {
                        SearchLogger.Log("[0] : " + str);
                    }
                    else
                    {
                        // Example: a 300-character string gives count 3, logged as [0] 0–139, [1]
                        // 140–279 and [2] from 280 (20 characters). When the length is an exact
                        // multiple of 140, the last line is empty.
                        int count = str.Length / 140 + 1;
                        SearchLogger.Log("count = " + count);

                        for (int i = 0; i < count; i++)
                        {
                            int cutUnit = 140;
                            if (i == 0)
                            {
                                SearchLogger.Log("[" + i + "] : " + str.Substring(0, cutUnit));
                            }
                            else if (i == (count - 1))
                            {
                                SearchLogger.Log("[" + i + "] : " + str.Substring(i * cutUnit));
                            }
                            else if (i != 0 && i != (count - 1))
                            {
                                SearchLogger.Log("[" + i + "] : " + str.Substring((i * cutUnit), 140));
                            }
                        }
                    }
                }
                else
                {
                    SearchLogger.Log("string error");
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            SearchLogger.Log("*************************** end");
        }

        public bool IsUrl(string str)
        {
            // Null or empty input returns false before any suffix check.
            if (string.IsNullOrEmpty(str) || str.Length <= 0)
            {
                return false;
            }

            string lowerStr = str.ToLowerInvariant();

            SearchLogger.I("-----lowerStr : " + lowerStr);

            // Only the ending is checked: the last 3 characters against a list of two-letter
            // domains, then the last 4 against .com/.org/.net. Example: "abc.com" fails the
            // 3-character list ("com") and matches ".com".
            if (lowerStr.Length > 3)
            {
                string subStr = "";
                subStr = lowerStr.Substring(lowerStr.Length - 3, 3);
                if ((subStr == ".in") || (subStr == ".jp") || (subStr == ".cn") || (subStr == ".ru")
                    || (subStr == ".de") || (subStr == ".hk") || (subStr == ".uk") || (subStr == ".fr")
                    || (subStr == ".br") || (subStr == ".it") || (subStr == ".es") || (subStr == ".mx")
                    || (subStr == ".ca") || (subStr == ".co") || (subStr == ".id") || (subStr == ".se")
                    || (subStr == ".ly") || (subStr == ".tr") || (subStr == ".au") || (subStr == ".pl"))
                {
                    SearchLogger.I("-----" + str + " is an url");
                    return true;
                }
                else if (lowerStr.Length > 4)
                {
                    subStr = lowerStr.Substring(lowerStr.Length - 4, 4);
                    if ((subStr == ".com") || (subStr == ".org") || (subStr == ".net"))
                    {
                        SearchLogger.I("-----" + str + " is an url");
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public Object SafeCallProperty(object instance, string propertyName)
        {
            try
            {
                if (instance != null && !string.IsNullOrEmpty(propertyName))
                {
                    // GetProperty(name) finds public properties only; an ambiguous name throws,
                    // and that is caught below.
                    PropertyInfo pi = instance.GetType().GetProperty(propertyName);
                    if (pi != null)
                    {
                        SearchLogger.Log(propertyName + " exited");
                        // A property that exists but holds null returns the same null as a missing
                        // property.
                        return pi.GetValue(instance, null);
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }

            // Reached when the instance or name is empty, the property is missing, or an exception
            // was caught.
            SearchLogger.Log(propertyName + " not exited");
            return null;
        }

        public void SafeCallMethod(object instance, string methodName, object[] invokeArgs)
        {
            try
            {
                if (instance != null && !string.IsNullOrEmpty(methodName))
                {
                    // Public methods only; overloaded names make GetMethod throw an
                    // AmbiguousMatchException, which is logged and ignored.
                    MethodInfo mi = instance.GetType().GetMethod(methodName);
                    if (mi != null)
                    {
                        SearchLogger.Log(methodName + " exited");
                        // The return value is discarded. invokeArgs must match the method's
                        // parameters, or Invoke throws and the catch logs it.
                        mi.Invoke(instance, invokeArgs);
                    }
                    else
                    {
                        SearchLogger.Log(methodName + " not exited");
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        public String GetDummyDataFromUSB()
        {
            SearchLogger.Log("");
            string dummyTxt = "";
            try
            {
                List<SourceItem> items = new List<SourceItem>();
                SourceList.SourceList.GetSourceList(out items);
                for (int i = 0; i < items.Count; i++)
                {
                    SourceItem item = items[i];
                    SearchLogger.Log("[" + i + "]******************************");
                    SearchLogger.Log("item.connectionState : " + item.connectionState);
                    SearchLogger.Log("item.detectedName : " + item.detectedName);
                    SearchLogger.Log("item.editName : " + item.editName);

                    SearchLogger.Log("item.sourceType : " + item.sourceType.ToString());

                    SearchLogger.Log("item.uniqueKey : " + item.uniqueKey);

                    // Only source items with sourceType 53 are queried for USB data; every such
                    // item is checked in list order.
                    if (item.sourceType == 53)
                    {
                        USBData outUSBData;
                        SourceList.SourceList.GetUsbData(item.uniqueKey, out outUSBData);

                        SearchLogger.Log("outUSBData.devicePath : " + outUSBData.devicePath);
                        SearchLogger.Log("outUSBData.deviceType : " + outUSBData.deviceType.ToString());

                        // Reads only the unnumbered dummy_tvinfo.txt. The numbered copies that
                        // SaveDataToUSB may create are not looked at.
                        string path = outUSBData.devicePath + "/searchdebug/dummy_tvinfo.txt";
                        if (File.Exists(path))
                        {
                            SearchLogger.Log("have dummy_tvinfo.txt");
                            SearchStorage dummyTvInfoStorage = new SearchStorage(path);
                            dummyTxt = dummyTvInfoStorage.GetItem("dummy_data");
                            SearchLogger.Log("dummyTxt : " + dummyTxt);
                            // The first non-empty value found ends the search; otherwise the scan
                            // moves on to the next device.
                            if (dummyTxt != "")
                            {
                                return dummyTxt;
                            }
                        }
                        else
                        {
                            SearchLogger.Log("do not have dummy_tvinfo.txt");
                        }
                    }
                }
                items.Clear();
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }

            return dummyTxt;
        }

        public void SaveDataToUSB(String dummyTxt)
        {
            SearchLogger.Log("");
            try
            {
                List<SourceItem> items = new List<SourceItem>();
                SourceList.SourceList.GetSourceList(out items);
                for (int i = 0; i < items.Count; i++)
                {
                    SourceItem item = items[i];
                    SearchLogger.Log("[" + i + "]******************************");
                    SearchLogger.Log("item.connectionState : " + item.connectionState);
                    SearchLogger.Log("item.editName : " + item.editName);
                    SearchLogger.Log("item.sourceType : " + item.sourceType.ToString());

                    SearchLogger.Log("item.uniqueKey : " + item.uniqueKey);

                    // Only the first item with sourceType 53 is written to; the method returns
                    // right after that write.
                    if (item.sourceType == 53)
                    {
                        USBData outUSBData;
                        SourceList.SourceList.GetUsbData(item.uniqueKey, out outUSBData);

                        SearchLogger.Log("outUSBData.devicePath : " + outUSBData.devicePath);
                        SearchLogger.Log("outUSBData.deviceType : " + outUSBData.deviceType.ToString());


                        string dirPath = outUSBData.devicePath + "/searchdebug";
                        if (!Directory.Exists(dirPath))
                        {
                            Directory.CreateDirectory(dirPath);
                        }
                        string path = dirPath + "/dummy_tvinfo.txt";

                        // Never overwrites an existing file: it tries dummy_tvinfo(1).txt, (2) and
                        // so on until it finds an unused name.
                        for (int j = 1; File.Exists(path); )
                        {
                            path = outUSBData.devicePath
                                + "/searchdebug/dummy_tvinfo(" + j++ + ").txt";
                        }
                        SearchStorage dummyTvInfoStorage = new SearchStorage(path);
                        dummyTvInfoStorage.SetItem("dummy_data", dummyTxt);
                        return;
                    }

                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        public String GetPinCode()
        {
            SearchLogger.Log("start");
            // Read directly from Vconf with no try/catch, so a read failure propagates to the
            // caller. The value is not logged.
            string pinCode = Vconf.GetString("db/menu/system/change_pin");
            SearchLogger.Log("system pin read");
            return pinCode;
        }
        public bool IsSupportUMD()
        {
            SearchLogger.Log("");
            try
            {
                // A cached true skips the config read; false is never cached this way, so
                // unsupported devices re-read the config every call.
                if (isSupportUMDResult)
                {
                    return true;
                }
                string ugConfigRaw = SystemSettingsWrapper.Instance.GetUGConfig();
                SearchLogger.Log("ugConfigRaw = " + ugConfigRaw);
                // Parses the UG config as JSON and compares its SupportUGCountry value to "true"
                // without regard to case. A parse or cast failure lands in the catch and yields
                // false.
                String supportUGCountry = (String)SafeJsonElement.Parse(ugConfigRaw)["SupportUGCountry"];
                SearchLogger.Log("supportUGCountry: " + supportUGCountry);
                if (!string.IsNullOrEmpty(supportUGCountry) && supportUGCountry.ToLowerInvariant() == "true")
                {
                    isSupportUMDResult = true;
                    return true;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception: " + e.Message);
            }
            isSupportUMDResult = false;
            return false;
        }

        /// <summary>
        /// Returns 0 when the app is not installed, 2 when it is installed and locked, and 1
        /// otherwise, including when the lookup returns null. Only DownLoadableAppException is
        /// caught; other exceptions propagate.
        /// </summary>
        public int GetAppStateInfo(string appID)
        {
            DownloadableApp app = null;
            try
            {
                app = appDB.GetDownloadableApp(appID);
            }
            catch (DownLoadableAppException)
            {
                SearchLogger.Log("-----App[" + appID + "] is not been installed");
                return 0;
            }

            SearchLogger.Log("-----App[" + appID + "] has been installed");
            if (app != null && app.IsLocked)
            {
                return 2;
            }
            return 1;
        }

        public void GetAllDomainAppLockedInfo(bool forceGet = false)
        {
            if (hasGotLockInfo && !forceGet)
            {
                return;
            }

            // Stores the lock state of one fixed app ID in the isYoutubeLocked flag that
            // SearchResultViewState reads.
            if (GetAppStateInfo("111299001912") == 2)
            {
                StateMachine.SearchResultViewState.isYoutubeLocked = true;
            }
            else
            {
                StateMachine.SearchResultViewState.isYoutubeLocked = false;
            }

            hasGotLockInfo = true;
        }

        public bool IsRecoverableError(string errorCode)
        {
            // For these three codes, the part after the first three characters is written to the
            // ATOKEN_STATUS key, e.g. "1024103" stores "4103". All three are also in the
            // recoverable list below.
            if (errorCode == "1024103" || errorCode == "1024104" || errorCode == "1024001")
            {
                SearchLogger.Log("atoken error, tigger to update valid atoken");
                Vconf.SetString(VconfWrapper.StringKeys.ATOKEN_STATUS, errorCode.Substring(3));
            }
            // Exact string match against a fixed list; anything else, including null, is not
            // recoverable.
            if (errorCode == "1024101" || errorCode == "1024102" || errorCode == "1024103" || errorCode == "1024104" ||
                        errorCode == "1024105" || errorCode == "1024106" || errorCode == "1024107" || errorCode == "1024012" ||
                        errorCode == "1024001")
            {
                return true;
            }
            return false;
        }

        public string ReplaceString(string input, string pattern, string replacement)
        {
            SearchLogger.Log("input = " + input);
            
            string output = "";
            // pattern is a regular expression, not a literal; null or empty input returns ""
            // without running it.
            if ((input != null) && (input != ""))
            {
                output = Regex.Replace(input, pattern, replacement);
            }

            SearchLogger.Log("output = " + output);
            return output;
        }

        /// <summary>
        /// file, member and line are filled in at each call site by the caller-info attributes, so
        /// callers pass only the message.
        /// </summary>
        public void PerformanceCheck(string message,
            [CallerFilePath] String file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            string tag = "SearchAll";

            string msg = "[PERFORMANCE CHECK] " + message;
            // Logged at error level under the fixed tag "SearchAll".
            InternalLog.Error(tag, msg, file, member, line);

            try
            {
                string logMsg = "[SEARCHALL:" + message + "]";
                // The clock-log and tracer writes are wrapped because they may fail; a failure
                // there is only logged.
                Interop.HWClockLog.prctl(666, logMsg, logMsg.Length);
                Tracer.TraceValue(0, logMsg);
            }
            catch(Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            
            // The Streamline annotation runs outside the try, so an exception from it reaches the
            // caller.
            Streamline.Instance.AnnotateChannelColor(1017u,
                    Streamline.AnnotateColor.Blue, message);
            Streamline.Instance.AnnotateChannelEnd(1017u);
        }

        public string GetFirmwareBuildType()
        {
            SearchLogger.Log("----- start");
            string firmwareBuildType = "";
            try
            {
                // Checked in order debug, perf, release; the first marker file found wins, and
                // with none of them the result is "".
                if (File.Exists("/etc/debug"))
                {
                    firmwareBuildType = "debug";
                }
                else if (File.Exists("/etc/perf"))
                {
                    firmwareBuildType = "perf";
                }
                else if (File.Exists("/etc/release"))
                {
                    firmwareBuildType = "release";
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- exception = " + e);
            }

            SearchLogger.Log("----- imageType " + firmwareBuildType);
            return firmwareBuildType;
        }

        public bool IsDebugOrPerfFirmwareBuildType()
        {
            // Calls GetFirmwareBuildType again for each comparison, so the marker files may be
            // checked twice.
            if (GetFirmwareBuildType() == "debug" || GetFirmwareBuildType() == "perf")
            {
                return true;
            }

            return false;
        }

        public void UpdateLayout(ComponentBase comp, string addinfo = "")
        {
            // A null component is logged and ignored.
            if (null == comp)
            {
                SearchLogger.Log("null comp!");
                return;
            }
            
            SearchLogger.Log("Name = " + comp.Name + ", addinfo : " + addinfo);
            try
            {
                comp.UpdateLayout();
            }
            catch (StackOverflowException e)
            {
                SearchLogger.Log("Exception: " + e);
            }

            SearchLogger.Log("end " + comp.Name + ", addinfo : " + addinfo);
        }

        public int GetCPIconPixelSize()
        {
            // Converts the logo size unit constant to pixels for the current display.
            return DisplayMetrics.Instance.UnitToPixel(CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H);
        }
        
        public bool IsLiteMode()
        {
            // Lite mode means a PlatformSmartType value of exactly 1.
            int platformSmartType = system_info.GetInt((SystemInfoKeye.PlatformSmartType));
            SearchLogger.Log("platformSmartType = " + platformSmartType);

            if (platformSmartType == 1)
            {
                return true;
            }
            return false;
        }

        public static bool CheckDefaultImage(string URL)
        {
            // Substring test on the URL; a null URL throws.
            if (URL.Contains("default-images"))
            {
                return true;
            }
            return false;
        }

        public static string GetVoiceAssistant()
        {
            try
            {
                // Returns null on a read failure, which callers treat the same as "no assistant
                // selected".
                string appId = Vconf.GetString("db/multi-assistant/default_assistant_appid");
                SearchLogger.Log("Seleted VA = " + appId);
                return appId;
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            return null;
        }

        public static int GetVoiceAssistantByYouTubeRequirement()
        {
            String appId = GetVoiceAssistant();
            // A null or empty assistant ID maps to None; any ID not listed below also maps to
            // None.
            if (String.IsNullOrEmpty(appId)) return (int)YoutubeSupportVoiceAssistantType.None;

            switch (appId)
            {
                case "org.tizen.voice-app":
                    return (int)YoutubeSupportVoiceAssistantType.Bixby;
                case "com.quavilor.tv.alexa-client":
                    return (int)YoutubeSupportVoiceAssistantType.Alexa;
                case "com.quavilor.tv.google-assistant":
                    return (int)YoutubeSupportVoiceAssistantType.Google;
                default:
                    return (int)YoutubeSupportVoiceAssistantType.None;
            }
        }

        public static string GetVALanguage()
        {
            try
            {
                string appId = GetVoiceAssistant();
                // With no assistant selected, falls back to the menu locale and drops any suffix
                // from the first '.', e.g. "en_US.UTF-8" gives "en_US".
                if (string.IsNullOrEmpty(appId))
                {
                    string menuLang = "";
                    SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLang);
                    if (menuLang.Contains("."))
                    {
                        menuLang = menuLang.Substring(0, menuLang.IndexOf('.'));
                    }
                    SearchLogger.Log("Menu Lang = " + menuLang);
                    return menuLang;
                }
                else
                {
                    if (appId == "org.tizen.voice-app")
                    {
                        SearchLogger.Log("Init VoiceControlClient...");
                        // This assistant's language comes from the voice control client, which is
                        // initialized before CurrentLanguage is read.
                        VoiceControlClient.Initialize();
                        SearchLogger.Log("Init VoiceControlClient... end.");
                        String bixbyLanguage = VoiceControlClient.CurrentLanguage;
                        SearchLogger.Log("Bixby Lang = " + bixbyLanguage);
                        return bixbyLanguage;
                    }
                    else
                    {
                        string rawLanguage = Vconf.GetString("db/multi-assistant/mva_language");
                        SearchLogger.Log("MVA Language Setting = " + rawLanguage);
                        // Other assistants: the setting is a JSON list of entries with app_id and
                        // language; the first entry matching this app ID with a non-empty language
                        // wins.
                        SafeJsonElement language_setting = SafeJsonElement.Parse(rawLanguage);
                        if (language_setting.Count > 0)
                        {
                            for (int i = 0; i < language_setting.Count; i++)
                            {
                                if ((String)language_setting[i]["app_id"] == appId)
                                {
                                    String mvaLang = (String)language_setting[i]["language"];
                                    if (!string.IsNullOrEmpty(mvaLang))
                                    {
                                        SearchLogger.Log("MVA Lang = " + mvaLang);
                                        return mvaLang;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            // Reached when no entry matches, or after any exception.
            return null;
        }

        public static Boolean CheckVoiceHintShowingCondition(out String lang)
        {
            lang = null;
            //--------------- Checking support voice ---------------
            try
            {
                // A missing or false voice feature flag returns false, with lang left null.
                Boolean isVoiceSupported = system_info.GetCustomBoolean("com.quavilor/featureconf/voice.voice_recognition_support");
                SearchLogger.Log("IsVoiceSupported = " + isVoiceSupported);
                if (!isVoiceSupported) return false;
            }
            catch (Exception e)
            {
                SearchLogger.E("Exception : " + e.Message);
                return false;
            }
            //------------------------------------------------------

            //--------------- Checking language ---------------
            String VALanguage = GetVALanguage();
            SearchLogger.Log("VALanguage = " + VALanguage);
            
            String countryCode = SystemSettingsWrapper.Instance.GetCountrycode();
            SearchLogger.Log("countryCode = " + countryCode);

            // Shows the hint only when the assistant language exactly matches the typical language
            // for the current country code. lang is set only in that case.
            if (CommonFunction.GetTypicalLanguage(countryCode) == VALanguage)
            {
                SearchLogger.Log("CheckVoiceHintShowingCondition result: True");
                lang = VALanguage;
                return true;
            }
            //------------------------------------------------------
            SearchLogger.Log("CheckVoiceHintShowingCondition result: False");
            return false;
        }

        public static void PrintWholeResponse(String str)
        {
            SearchLogger.Log("********************************************************************************");
            SearchLogger.Log("PrintWholeResponse Start...");
            SearchLogger.Log("********************************************************************************");
            // Logs in 140-character pieces, e.g. 300 characters as 140, 140 and 20. An empty
            // string logs only the banners; a null string throws.
            int cutUnit = 140;
            int strLth = str.Length;
            int index = 0;
            while (index < strLth)
            {
                if (index + cutUnit >= strLth)
                {
                    SearchLogger.Log(str.Substring(index));
                }
                else
                {
                    SearchLogger.Log(str.Substring(index, cutUnit));
                }
                index += cutUnit;
            }
            SearchLogger.Log("********************************************************************************");
            SearchLogger.Log("PrintWholeResponse End!");
            SearchLogger.Log("********************************************************************************");
        }

        public void LaunchWebAppWithWAS(string appId, string callerId, string payload, string operation = "default")
        {
            SearchLogger.Log("operation :" + operation);
            // The launch runs on a background task, so this method returns before the request is
            // sent, and launch exceptions are logged inside the task instead of reaching the
            // caller.
            Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("payload :" + payload);
                // An empty handler is attached to the static LaunchStatusChanged event only while
                // the request is sent, then removed after the try/catch.
                AppLaunch.LaunchStatusChangedEventHandler handler = delegate (AppLaunch.LaunchStatusChangedEventArgs eventArgs) { };
                AppLaunch.LaunchStatusChanged += handler;
                try
                {
                    AppControl launchRequest = new AppControl();
                    launchRequest.ApplicationId = appId;
                    SearchLogger.Log("launchRequest.ExtraData :" + launchRequest.ExtraData);
                    if (launchRequest.ExtraData != null)
                    {
                        launchRequest.ExtraData.Add("CallerId", callerId);
                        launchRequest.ExtraData.Add("Operation", operation);
                        // callerId is sent both as CallerId and as RelocateBelowApp; PayLoad is
                        // added only when it is non-empty.
                        launchRequest.ExtraData.Add("RelocateBelowApp", callerId);
                        if (!string.IsNullOrEmpty(payload))
                        {
                            launchRequest.ExtraData.Add("PayLoad", payload);
                        }
                    }
                    appLaunch.SendLaunchRequest(launchRequest);
                }
                catch (Exception e)
                {
                    SearchLogger.Log("exceptin:" + e);
                }
                AppLaunch.LaunchStatusChanged -= handler;
            });
        }

        public void LaunchAppWithAul(string appId, Dictionary<string, string> param = null)
        {
            SearchLogger.Log("param count :" + param?.Count);
            try
            {
                AppControl launchRequest = new AppControl();
                launchRequest.ApplicationId = appId;
                // Pairs with an empty key or value are skipped; a null param sends the launch with
                // no extra data.
                if (launchRequest.ExtraData != null && param != null)
                {
                    foreach (KeyValuePair<string, string> kvp in param)
                    {
                        if (!string.IsNullOrEmpty(kvp.Key) && !string.IsNullOrEmpty(kvp.Value))
                        {
                            SearchLogger.Log("Add ExtraData(" + kvp.Key +"," + kvp.Value + ")");
                            launchRequest.ExtraData.Add(kvp.Key, kvp.Value);
                        }
                    }
                }

                // Sent synchronously through AppControl's static launch call, unlike
                // LaunchWebAppWithWAS, which uses the AppLaunch instance on a task.
                AppControl.SendLaunchRequest(launchRequest);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exceptin:" + e);
            }
        }

        public static bool IsUSBKeyboard(View.KeyEventArgs e)
        {
            // skip gamepad
            if (e.Key.DeviceName.Length > 0 && e.Key.DeviceName.Contains("gamepad-service"))
            {
                return false;
            }

            // Since && binds tighter than ||, this is true when the name contains "eyboard"
            // (matching "Keyboard" or "keyboard"), or when the device class is Keyboard with no
            // subclass.
            if (e.Key.DeviceName.Length > 0 && e.Key.DeviceName.Contains("eyboard")
                || (e.Key.DeviceClass == DeviceClassType.Keyboard
                && e.Key.DeviceSubClass == DeviceSubClassType.None))
            {
                return true;
            }
            return false;
        }

        public static bool IsDetentKeyDevice(View.KeyEventArgs e)
        {
            // Requires an exact device-name match, unlike the substring tests in IsUSBKeyboard.
            if (e.Key.DeviceName.Length > 0 && e.Key.DeviceName == "detent_key_device")
            {
                return true;
            }

            return false;
        }

        public static int GetThumbnailImageHeight()
        {
            // Displays 2160 pixels tall or more get double the thumbnail height (368 = 2 × 184).
            if (TVStatusGetter.Instance.GetMaxResolutionHeight() >= 2160)
                return 368;
            else
                return 184;
        }
    }
}
