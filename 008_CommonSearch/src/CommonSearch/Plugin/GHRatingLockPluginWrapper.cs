/*
 * Loads a rating-lock utility plugin from a fixed application library path and asks it to fill two
 * rating lists. This happens once, while the static instance is built. CheckAdultLock then answers
 * only from those cached lists, so results reflect what the plugin returned at construction unless
 * UpdateRatingList runs again. If creating the plugin throws, the failure is logged and the plugin
 * stays null. In that case both lists stay empty and every rating check returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    public class GHRatingLockPluginWrapper
    {
        /// <summary>
        /// Built during type initialization, so the plugin load and the first list fetch finish
        /// before the first read of Instance returns.
        /// </summary>
        private static GHRatingLockPluginWrapper instance = new GHRatingLockPluginWrapper();
        private IUtilityPlugInBase ghRatingLockPlugin;
        /// <summary>
        /// Set just before the first list fetch. Init runs only from the constructor, so a failed
        /// plugin creation is never retried.
        /// </summary>
        private bool bInit;
        /// <summary>
        /// Ratings the plugin reports as locked; the list object is handed to the plugin to write
        /// into.
        /// </summary>
        List<string> _locked_ratingList = new List<string>();
        /// <summary>
        /// Every rating the plugin knows; when non-empty, any rating outside it is treated as
        /// locked.
        /// </summary>
        List<string> _full_ratingList = new List<string>();


        private GHRatingLockPluginWrapper()
        {
            Init();
        }

        public static GHRatingLockPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }
        /***
         * Init Gaming Hub PluginWrapper
         */
        private void Init()
        {
            try
            {
                SearchLogger.Log();
                if (!bInit)
                {
                    // The netcoreapp2.0 library is preferred when present; otherwise the net6.0
                    // path is used without an existence check, and any failure of the create call
                    // lands in the catch below.
                    if (File.Exists("/opt/usr/apps/com.quavilor.tv.gaminghub/shared/res/lib/netcoreapp2.0/GHRatingLockPlugin.dll")) {
                        ghRatingLockPlugin = FunctionProvider.UnsafeCreateUtiliyPlugin("/opt/usr/apps/com.quavilor.tv.gaminghub/shared/res/lib/netcoreapp2.0/GHRatingLockPlugin.dll", "Tizen.TV.Service.GameRatingLock.GHRatingLockPlugin");
                    } else {
                        ghRatingLockPlugin = FunctionProvider.UnsafeCreateUtiliyPlugin("/opt/usr/apps/com.quavilor.tv.gaminghub/shared/res/lib/net6.0/GHRatingLockPlugin.dll", "Tizen.TV.Service.GameRatingLock.GHRatingLockPlugin");
                    }
                    SearchLogger.Log("Create GHRatingLockPlugin success.");
                    bInit = true;
                    // Fetches the lists right after creation so CheckAdultLock has data from the
                    // first use.
                    UpdateRatingList();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception = " + e.Message);
            }
        }
        public bool CheckAdultLock(string strRating)
        {
            SearchLogger.Log("strRating = " + strRating);
            // Example: full list [G, PG, M] and locked list [M]. For "R", the first branch returns
            // true because R is not in the full list. For "M", the locked branch returns true. For
            // "PG", the result is false. With an empty full list, only the locked list decides, so
            // unknown ratings are not locked.
            if (_full_ratingList.Count != 0 && !_full_ratingList.Contains(strRating))
            {
                return true;
            }
            else if (_locked_ratingList.Contains(strRating))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /***
          * Plugin API
          * Get RatingList Fully
          * It should be called first to update ratingLists before calling other key APIs belong to the plugin
          */
        public void UpdateRatingList()
        {
            SearchLogger.Log();
            if (ghRatingLockPlugin != null)
            {
                // The lists are passed inside the argument array and read back afterwards, so
                // their entries come from the plugin writing into these same objects; the call's
                // return value is ignored.
                object[] param = new object[] {
                    _locked_ratingList,
                    _full_ratingList,
                };
                // Not wrapped in a try, so a plugin exception reaches the caller; when reached
                // from Init it is caught there, with bInit already true.
                ghRatingLockPlugin.CallAPI("GetRatingListFully", param);
                foreach (string locked in _locked_ratingList)
                {
                    SearchLogger.Log("Lock: " + locked);
                }
                foreach (string full in _full_ratingList)
                {
                    SearchLogger.Log("Full: " + full);
                }
            } else
            {
                SearchLogger.Log("Plugin is null");
            }
        }
        /***
          * Plugin SFA API caller
          */
        private bool CallAPI(string method, object[] paramObj/*ex. new object[]{langCode, countryCode} */, out  object output)
        {
            try
            {
                if (ghRatingLockPlugin != null)
                {
                    output = ghRatingLockPlugin.CallAPI(method, paramObj)?.ToString();
                    SearchLogger.Log($"API {method} called output: [{output}]");
                    return true;
                }
                else
                {
                    SearchLogger.Log("ghRatingLockPlugin is not ready yet.");
                }
                output = "";
            }
            catch (Exception e)
            {
                SearchLogger.Log("CallAPI Exception = " + e.Message);
                output = "";
            }
            return false;
        }
    }
}
