/*
 * Static helpers that read parental-control settings from vconf and shape them for the plugin.
 * Most reads go through VconfWrapper, and the US and Canadian rating levels are read directly with
 * Vconf.GetInt. The simple getters each return one setting (a lock flag, the DVB rating level or
 * the country code) and log the value read. GetCurrentUSRestrictedRatingsList folds the US TV, US
 * movie, Canadian French and Canadian English rating settings into one deduplicated list of
 * uppercase tokens. The plugin matches rating strings against that list after
 * RemoveSpecialCharacters has stripped their punctuation. Nothing is cached, so each call reads
 * the current settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.System;

namespace Tizen.TV.Service.ParentLockPlugin
{
    internal static class CommonFunction
    {
        /// <summary>
        /// Takes the four characters starting at index 10 of the info-link version string and
        /// parses them as an invariant-culture integer. The stored string must be at least 14
        /// characters long with digits in that slot. Otherwise Substring throws, and a null value
        /// becomes null through ?., which Int32.Parse then rejects with an exception.
        /// </summary>
        public static int GetTVModelYear()
        {
            string infoLinkVersion = VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.VCONF_DB_COMSS_INFOLINKVERSION);
            string result = infoLinkVersion?.Substring(10, 4);
            return Int32.Parse(result, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Deletes every run of characters outside ASCII letters and digits, so "TV-14" becomes
        /// "TV14" and "PG-13" becomes "PG13". Case is kept, so a caller matching against the
        /// uppercase lock tokens must uppercase the result itself.
        /// </summary>
        public static string RemoveSpecialCharacters(string str)
        {
            return Regex.Replace(str, "[^a-zA-Z0-9]+", String.Empty, RegexOptions.Compiled);
        }

        public static Boolean GetCHLock()
        {
            Boolean prop = VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_BROADCASTING_CHANNEL_LOCK);
            PluginLogger.I("value: " + prop.ToString());
            return prop;
        }

        /// <summary>
        /// Returns the raw DVB program-rating level; the plugin adds 3 to it to get an age
        /// threshold and treats 255 as no lock.
        /// </summary>
        public static int GetProgramLockDVB()
        {
            int prop = VconfWrapper.Instance.GetIntVconf(VconfWrapper.IntKeys.VCONF_DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB);
            PluginLogger.I("value: " + prop.ToString());
            return prop;
        }

        public static Boolean GetProgramLock()
        {
            Boolean prop = VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK);
            PluginLogger.I("value: " + prop.ToString());
            return prop;
        }

        public static string GetCountryCode()
        {
            string prop = VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.VCONF_DB_COMSS_COUNTRYCODE);
            PluginLogger.I("value: " + prop);
            return prop;
        }

        /// <summary>
        /// Each setting adds the tokens it locks. The TV ratings are independent flags. The movie
        /// and Canadian settings are single levels where a lower number locks more ratings,
        /// cumulatively.
        /// </summary>
        public static List<string> GetCurrentUSRestrictedRatingsList()
        {
            List<string> needLockValueList = new List<string>();

            // Pairs of a vconf key and the token added when that key holds a positive value. The
            // tokens are TV rating names without the hyphen, matching what RemoveSpecialCharacters
            // makes of labels such as "TV-PG".
            string[][] keyPair =
            {
                new[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y , "TVY" },
                new[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7, "TVY7"},
                new[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_G , "TVG"},
                new[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG, "TVPG"},
                new[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_14, "TV14"},
                new[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_MA, "TVMA"},

            };

            int movieValue = 0;
            int canadaFrenchValue = 0;
            int canadaEnglishValue = 0;
            int movieValueNRValue = 0; //only for us

            // for tv rating
            foreach (string[] item in keyPair)
            {
                string vconfKey = item[0];
                string keyString = item[1];
                int value = 0;

                Vconf.GetInt(vconfKey, out value);

                // Any positive value counts as locked; zero or a negative value leaves that TV
                // rating out.
                if (value > 0)
                {
                    needLockValueList.Add(keyString);
                }
            }

            // for movie
            Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE, out movieValue);

            // Level n locks every movie rating above the one named in its case comment, for
            // example 4 (PG-13) adds X, NC17 and R, and 1 (NR) adds all six. Zero or any value
            // outside 1 to 6 adds nothing.
            switch (movieValue)
            {
                case 6: //NC-17
                    needLockValueList.Add("X");
                    break;
                case 5: // R
                    needLockValueList.Add("X");
                    needLockValueList.Add("NC17");
                    break;
                case 4: // PG-13
                    needLockValueList.Add("X");
                    needLockValueList.Add("NC17");
                    needLockValueList.Add("R");
                    break;
                case 3: // PG
                    needLockValueList.Add("X");
                    needLockValueList.Add("NC17");
                    needLockValueList.Add("R");
                    needLockValueList.Add("PG13");
                    break;
                case 2: // G
                    needLockValueList.Add("X");
                    needLockValueList.Add("NC17");
                    needLockValueList.Add("R");
                    needLockValueList.Add("PG13");
                    needLockValueList.Add("PG");
                    break;
                case 1: // NR
                    needLockValueList.Add("X");
                    needLockValueList.Add("NC17");
                    needLockValueList.Add("R");
                    needLockValueList.Add("PG13");
                    needLockValueList.Add("PG");
                    needLockValueList.Add("G");
                    break;

                default:
                    break;
            }

            // for canada french
            Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CFRaing, out canadaFrenchValue);

            // Same cumulative pattern for the Canadian French scale, but the named level is
            // included: 3 (13+) adds 18, 16 and 13.
            switch (canadaFrenchValue)
            {
                case 5: // 18+
                    needLockValueList.Add("18");
                    break;
                case 4: // 16+
                    needLockValueList.Add("18");
                    needLockValueList.Add("16");
                    break;
                case 3: // 13+
                    needLockValueList.Add("18");
                    needLockValueList.Add("16");
                    needLockValueList.Add("13");
                    break;
                case 2: // 8+
                    needLockValueList.Add("18");
                    needLockValueList.Add("16");
                    needLockValueList.Add("13");
                    needLockValueList.Add("8");
                    break;
                case 1: // G
                    needLockValueList.Add("18");
                    needLockValueList.Add("16");
                    needLockValueList.Add("13");
                    needLockValueList.Add("8");
                    needLockValueList.Add("G");
                    break;

                default:
                    break;
            }

            // for canada english
            Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CERaing, out canadaEnglishValue);

            // The Canadian English levels are unlabelled. Level 6 adds only 18, and each lower
            // level adds one more token, down to 1, which adds 18, 14, PG, G, C8 and C.
            switch (canadaEnglishValue)
            {
                case 6:
                    needLockValueList.Add("18");
                    break;
                case 5:
                    needLockValueList.Add("18");
                    needLockValueList.Add("14");
                    break;
                case 4:
                    needLockValueList.Add("18");
                    needLockValueList.Add("14");
                    needLockValueList.Add("PG");
                    break;
                case 3:
                    needLockValueList.Add("18");
                    needLockValueList.Add("14");
                    needLockValueList.Add("PG");
                    needLockValueList.Add("G");
                    break;
                case 2:
                    needLockValueList.Add("18");
                    needLockValueList.Add("14");
                    needLockValueList.Add("PG");
                    needLockValueList.Add("G");
                    needLockValueList.Add("C8");
                    break;
                case 1:
                    needLockValueList.Add("18");
                    needLockValueList.Add("14");
                    needLockValueList.Add("PG");
                    needLockValueList.Add("G");
                    needLockValueList.Add("C8");
                    needLockValueList.Add("C");
                    break;

                default:
                    break;
            }

            // for movie NR
            Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR, out movieValueNRValue);

            // Unrated movies are locked by this separate flag, independent of the movie level
            // above.
            if (movieValueNRValue > 0)
            {
                needLockValueList.Add("NR");
            }

            // This is logged before deduplication, so the log can show a token twice.
            foreach (var item in needLockValueList)
            {
                PluginLogger.I("needLockValue : " + item);
            }

            if (needLockValueList.Count == 0)
            {
                PluginLogger.I("needLockValue : empty!!!");
            }

            // for remove duplicated value
            needLockValueList = needLockValueList.Distinct().ToList();

            return needLockValueList;

        }
    } 
} 
