// Replacement for the Gaming Hub plug-in GHRatingLockPlugin, written from its caller here (008 GHRatingLockPluginWrapper).
using System;
using System.Collections.Generic;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System;

namespace Tizen.TV.Service.GameRatingLock
{
    /// <summary>
    /// The game rating lock lists: the ratings locked by the user and all the ratings of the country's
    /// system, kept in the settings as comma lists. The caller locks a rating that is locked or unknown.
    /// </summary>
    public class GHRatingLockPlugin : UtilityPlugIn
    {
        public const string LOCKED_RATINGS_KEY = "db/gaminghub/rating/locked";
        public const string FULL_RATINGS_KEY = "db/gaminghub/rating/full";

        /// <summary>CallAPI("GetRatingListFully", {lockedList, fullList}): fills both lists.</summary>
        public void GetRatingListFully(List<string> lockedList, List<string> fullList)
        {
            Fill(lockedList, LOCKED_RATINGS_KEY);
            Fill(fullList, FULL_RATINGS_KEY);
            PluginLogger.I("locked = " + string.Join(",", lockedList) + ", full = " + string.Join(",", fullList));
        }

        private static void Fill(List<string> list, string key)
        {
            if (list == null)
            {
                return;
            }
            list.Clear();
            foreach (string rating in (Vconf.GetString(key) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                list.Add(rating);
            }
        }
    }
}
