/*
 * Keeps one shared table of beta-test apps keyed by app id and answers lookups against it: whether
 * an app is in the beta list, whether its beta build is installed, whether it is built in, and
 * what its native package name is. Entries are added by code outside this class; the methods here
 * only read or remove them. The change handler compares the table with the 'db/was/btgid' vconf
 * string. It drops each entry whose id no longer appears there but whose beta build is flagged as
 * installed.
 */
using Tizen.TV.FLUX;
using System.Collections.Generic;
using System;

namespace Tizen.TV.Service.AppsCommon
{
    // 'db/was/btgid'对应的app Id更改后，需要查询appInfo，以确认应用beta版本是否已安装
    public class BetaTestDataManager
    {
        /// <summary>
        /// The instance is created eagerly when the class is first used, so Instance never returns
        /// null and every caller shares the same dictionaries.
        /// </summary>
        private static BetaTestDataManager instance = new BetaTestDataManager();

        public static BetaTestDataManager Instance
        {
            get => instance;
        }

        private BetaTestDataManager()
        {
        }

        /// <summary>
        /// Takes the shape of a native change callback with a node pointer and a user-data pointer,
        /// but reads neither of them. It does nothing when the table is empty or the vconf string
        /// is null.
        /// </summary>
        private void OnWasAppChanged(IntPtr node, IntPtr userData)
        {
            AppsCommonLogger.Debug("");

            if (betaAppDictionary.Count > 0)
            {
                string vconfValue = VconfWrapper.GetString(AppsCommonDefine.DB_WAS_BTGID);

                AppsCommonLogger.Debug("'db/was/btgid' value :" + vconfValue);

                foreach (KeyValuePair<string, BetaTestAppInfo> item in betaAppDictionary)
                {
                    // betaAppDictionary is the temp list of beta test applist;
                    string keyAppId = item.Key;

                    if (vconfValue != null)
                    {
                        // Presence is a plain substring search of the whole vconf string, so an id
                        // that appears anywhere inside it counts as still listed.
                        int index = vconfValue.IndexOf(keyAppId);

                        AppsCommonLogger.Debug("idx = " + index.ToString());

                        if (index > -1)
                        {
                            AppsCommonLogger.Debug("the cur appId " + keyAppId + " is still in vconf.");
                        }
                        else if (IsBetaVersionInstalled(keyAppId))
                        {
                            // the app has been removed from 'db/was/btgid',  need  update''beta<=>normal'  button state in store
                            AppsCommonLogger.Debug("cur appId " + keyAppId + " has been removed from vconf in WAS side, need refesh store ");
                            // Only entries that are missing from vconf and flagged as installed
                            // are removed. Missing entries whose beta build is not installed stay
                            // in the table.
                            RemoveBetaTestApp(keyAppId);
                        }
                        else
                        {
                            AppsCommonLogger.Debug("The beta version of cur appId " + keyAppId + " has not installed.");
                        }
                    }
                }
            }
        }

        public void RemoveBetaTestApp(string appid)
        {
            AppsCommonLogger.Debug("RemoveBetaTestApp appid = " + appid);

            if (betaAppDictionary.ContainsKey(appid))
            {
                betaAppDictionary.Remove(appid);
            }
        }

        public bool IsBetaVersionInstalled(string appID)
        {
            // An unknown id returns false instead of throwing, because the key check runs before
            // the indexer.
            if (betaAppDictionary.ContainsKey(appID) && betaAppDictionary[appID].IsBetaVersionInstalled)
            {
                AppsCommonLogger.Debug("BetaVersion Installed");
                return true;
            }
            else
            {
                AppsCommonLogger.Debug("BetaVersion not Install");
                return false;
            }
        }

        public bool IsBetaTestApp(string appID)
        {
            if (betaAppDictionary.ContainsKey(appID))
            {
                AppsCommonLogger.Debug("This is BetaTestApp");
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsBuiltInApp(string appID)
        {
            // Only the exact string "Y" marks a built-in app. Any other value, including an empty
            // string, gives false.
            if (betaAppDictionary.ContainsKey(appID) && betaAppDictionary[appID].builtinApp == "Y")
            {
                AppsCommonLogger.Debug(appID + " is Built-in app");
                return true;
            }
            else
            {
                return false;
            }
        }

        public string GetNativeAppPackageName(string appID)
        {
            AppsCommonLogger.Debug("appID = " + appID);

            string packageName = "";

            try
            {
                // For apps that are not built in, this read is skipped, so packageName stays empty
                // and the retry below runs.
                if (IsBuiltInApp(appID))
                {
                    packageName = betaAppDictionary[appID].packageName;
                }

                if (string.IsNullOrEmpty(packageName))
                {
                    // add a backup processing if packageName is null
                    AppsCommonLogger.Debug("packageName is null,  try get it again.");
                    WasWrapper.GetPackageNameFromWas();

                    // The entry is read again after the WAS call. If the id is not in the table,
                    // this indexer throws, the catch logs the error, and the method returns an
                    // empty string.
                    packageName = betaAppDictionary[appID].packageName;
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception = " + ex.Message);
            }

            AppsCommonLogger.Debug("packageName = " + packageName);

            return packageName;
        }

        /// <summary>
        /// Keyed by app id. The field is public, so code outside this class can add the entries
        /// that the lookups here read.
        /// </summary>
        public Dictionary<string, BetaTestAppInfo> betaAppDictionary = new Dictionary<string, BetaTestAppInfo>();
        public string BetaTermsInformation = "";
        public string tempActivateCode = "";

        public Dictionary<string, string> BuiltInAppDictionary = new Dictionary<string, string>();
    }

    public class BetaTestAppInfo
    {
        public string appid = "";
        public string betaTargetGroupTag = "";
        public bool NormalAppSupported;
        public bool IsBetaVersionInstalled;
        public string betaAppGuide = "";
        public string builtinApp = "";
        public string packageName = "";
        public string activationcode = "";
        public string NormalAppVersion = "";
        public string BetaAppVersion = "";
    }
}
