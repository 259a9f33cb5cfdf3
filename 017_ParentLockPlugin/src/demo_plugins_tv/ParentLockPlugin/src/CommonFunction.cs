/*
 * Reads parental-lock settings from the TV's vconf store and turns them into lists of restricted
 * rating labels. The MPAA, Canadian English and Canadian French settings each hold one integer
 * threshold, and a switch expands it into every label at or above that level, so a lower number
 * blocks more labels. US TV ratings instead keep one flag per label, and each flag is read on its
 * own. The US list merges the MPAA and TV results. The class keeps no state: each call reads vconf
 * again, using the key paths in ParentLockCommonDefines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Tizen.TV.System;
using static Tizen.TV.Service.SAFCommonPluginLog.PluginLogger;

namespace Tizen.TV.Service.ParentLockPlugin
{
    internal static class CommonFunction
    {
        public static int GetTVModelYear()
        {
            // Takes the four characters starting at index 10 of the infolink version string and
            // parses them as an integer with the invariant culture. A null string reaches
            // int.Parse as null and throws ArgumentNullException. A string shorter than 14
            // characters makes Substring throw ArgumentOutOfRangeException. Non-digit characters
            // make int.Parse throw FormatException.
            return int.Parse(VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.VCONF_DB_COMSS_INFOLINKVERSION)?.Substring(10, 4), CultureInfo.InvariantCulture);
        }

        public static string RemoveSpecialCharacters(string str)
        {
            // Each run of characters outside ASCII letters and digits is replaced with nothing, so
            // "TV-14" becomes "TV14" and "PG-13" becomes "PG13". That is the same form as the
            // labels built below. A null input throws from Regex.Replace.
            return Regex.Replace(str, "[^a-zA-Z0-9]+", "", RegexOptions.Compiled);
        }

        //CHLock
        public static Boolean GetCHLock()
        {
            // Reads the channel-lock flag and logs it before returning it.
            bool result = VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_BROADCASTING_CHANNEL_LOCK);
            I("value: " + result);
            return result;
        }
        //program lock for dvb
        public static int GetProgramLockDVB()
        {
            // Returns the raw DVB rating-lock integer unchanged; this method does not interpret
            // it.
            int result = VconfWrapper.Instance.GetIntVconf(VconfWrapper.IntKeys.VCONF_DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB);
            I("value: " + result);
            return result;
        }
        //program lock
        public static Boolean GetProgramLock()
        {
            bool result = VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK);
            I("value: " + result);
            return result;
        }

        public static String GetCountryCode()
        {
            string result = VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.VCONF_DB_COMSS_COUNTRYCODE);
            I("value: " + result);
            return result;
        }

        /// <summary>
        /// MPAA labels come first and TV labels after them. Distinct keeps the first occurrence of
        /// each label, so that order survives in the merged list.
        /// </summary>
        public static List<string> GetCurrentUSRestrictedRatingsList()
        {
            List<string> list_rating = new List<string>();
            foreach (var item in GetCurrentRestrictedMPAAList())
            {
                list_rating.Add(item);
            }
            foreach (var item in GetCurrentRestrictedTVRatingsList())
            {
                list_rating.Add(item);
            }
            list_rating = list_rating.Distinct().ToList();
            return list_rating;
        }


        public static List<string> GetCurrentRestrictedMPAAList()
        {
            List<string> list_rating = new List<string>();

            int val;
            Tizen.TV.System.Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE, out val);
            // The threshold counts down from 6 (X only) to 1 (G, which blocks all six labels). For
            // example, 4 gives X, NC17 and R. 0 and any value outside 0–6 match no label case, so
            // the list stays empty at this point.
            switch (val)
            {
                case 6: //X
                    list_rating.Add("X");
                    break;
                case 5: //NC17
                    list_rating.Add("X");
                    list_rating.Add("NC17");
                    break;
                case 4: //R
                    list_rating.Add("X");
                    list_rating.Add("NC17");
                    list_rating.Add("R");
                    break;
                case 3: //PG13
                    list_rating.Add("X");
                    list_rating.Add("NC17");
                    list_rating.Add("R");
                    list_rating.Add("PG13");
                    break;
                case 2: //PG
                    list_rating.Add("X");
                    list_rating.Add("NC17");
                    list_rating.Add("R");
                    list_rating.Add("PG13");
                    list_rating.Add("PG");
                    break;
                case 1: //G
                    list_rating.Add("X");
                    list_rating.Add("NC17");
                    list_rating.Add("R");
                    list_rating.Add("PG13");
                    list_rating.Add("PG");
                    list_rating.Add("G");
                    break;
                case 0: //No limit (status off)
                    break;
            }

            int val_nr;
            Tizen.TV.System.Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR, out val_nr);
            // NR has its own key and does not depend on the threshold. Any positive value adds it,
            // so a threshold of 0 with NR set still returns ["NR"].
            if (val_nr > 0)
            {
                list_rating.Add("NR");
            }
            list_rating = list_rating.Distinct().ToList();
            return list_rating;
        }

        //get current restricted tv rating list
        public static List<string> GetCurrentRestrictedTVRatingsList()
        {
            List<string> list_rating = new List<string>();

            // Each entry pairs a vconf key with the label added when that key is set. Each label
            // is an independent flag, not a level on a scale.
            List<String[]> rating_info = new List<String[]>() {
                new String[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y,   "TVY"},
                new String[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7,  "TVY7"},
                new String[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_G,   "TVG"},
                new String[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG,  "TVPG"},
                new String[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_14,  "TV14"},
                new String[]{ ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_MA,  "TVMA"}
            };

            foreach (var rating in rating_info)
            {
                String pathName = rating.First();
                String name = rating.ElementAt(1);
                int val;
                Tizen.TV.System.Vconf.GetInt(pathName, out val);                
                // Only values above zero count as locked. If only the tv_14 and tv_ma keys are
                // positive, the result is ["TV14", "TVMA"], in table order.
                if (val > 0)
                    list_rating.Add(name);
            }

            list_rating = list_rating.Distinct().ToList();
            return list_rating;
        }

        //get current restricted ca english rating list
        public static List<string> GetCurrentCAEnglishRestrictedRatingsList()
        {
            List<string> list_rating = new List<string>();

            int val;
            Tizen.TV.System.Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CERaing, out val);
            // Canadian English runs from 1 (C, which blocks all six labels) to 6 (18 only). For
            // example, 3 gives 18, 14, PG and G. Other values match no label case and return an
            // empty list.
            switch (val)
            {
                case 6: //18
                    list_rating.Add("18");
                    break;
                case 5: //14
                    list_rating.Add("18");
                    list_rating.Add("14");
                    break;
                case 4: //PG
                    list_rating.Add("18");
                    list_rating.Add("14");
                    list_rating.Add("PG");
                    break;
                case 3: //G
                    list_rating.Add("18");
                    list_rating.Add("14");
                    list_rating.Add("PG");
                    list_rating.Add("G");
                    break;
                case 2: //C8
                    list_rating.Add("18");
                    list_rating.Add("14");
                    list_rating.Add("PG");
                    list_rating.Add("G");
                    list_rating.Add("C8");
                    break;
                case 1: //C
                    list_rating.Add("18");
                    list_rating.Add("14");
                    list_rating.Add("PG");
                    list_rating.Add("G");
                    list_rating.Add("C8");
                    list_rating.Add("C");
                    break;
                case 0: //status off
                    break;
            }
            list_rating = list_rating.Distinct().ToList();
            return list_rating;
        }

        //get current restricted ca french rating list
        public static List<string> GetCurrentCAFrenchRestrictedRatingsList()
        {
            List<string> list_rating = new List<string>();

            int val;
            Tizen.TV.System.Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CFRaing, out val);
            // Canadian French has five levels: 1 (G, which blocks all five labels) up to 5 (18ANS
            // only). For example, 3 gives 18ANS, 16ANS and 13ANS. A stored 6 matches no case and
            // returns an empty list, just like 0.
            switch (val)
            {
                case 5: //18ANS
                    list_rating.Add("18ANS");
                    break;
                case 4: //16ANS
                    list_rating.Add("18ANS");
                    list_rating.Add("16ANS");
                    break;
                case 3: //13ANS
                    list_rating.Add("18ANS");
                    list_rating.Add("16ANS");
                    list_rating.Add("13ANS");
                    break;
                case 2: //8ANS
                    list_rating.Add("18ANS");
                    list_rating.Add("16ANS");
                    list_rating.Add("13ANS");
                    list_rating.Add("8ANS");
                    break;
                case 1: //G
                    list_rating.Add("18ANS");
                    list_rating.Add("16ANS");
                    list_rating.Add("13ANS");
                    list_rating.Add("8ANS");
                    list_rating.Add("G");
                    break;
                case 0: //status off
                    break;
            }
            list_rating = list_rating.Distinct().ToList();
            return list_rating;
        }

     
    }

    //Parent Lock TV
    public class ParentLockCommonDefines
    {
        //for TV Rating
        public static readonly string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y";
        public static readonly string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7";
        public static readonly string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_G = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_g";
        public static readonly string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg";
        public static readonly string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_14 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_14";
        public static readonly string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_MA = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma";
        //for MPAA Rating
        public static readonly string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE = "db/menu/broadcasting/program_rating_lock/movie_rating";
        /// <summary>
        /// This is the separate NR flag key. GetCurrentRestrictedMPAAList reads it independently of
        /// the movie threshold key above.
        /// </summary>
        public static readonly string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR = "db/menu/broadcasting/program_rating_lock/movie_rating_nr";
        //for Canadian English
        public static readonly string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CERaing = "db/menu/broadcasting/program_rating_lock/canadian_english_rating";

        //for Canadian French
        public static readonly string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CFRaing = "db/menu/broadcasting/program_rating_lock/canadian_french_rating";




        /// <summary>
        /// Every member except the first two equals the age in its name. RATING_NO_LIMIT is -1, and
        /// there are no members for 0–2 or 20–30.
        /// </summary>
        public enum ProgramAgeRatingValue
        {
            RATING_NO_LIMIT = -1,
            RATING_AGE_3 = 3,
            RATING_AGE_4 = 4,
            RATING_AGE_5 = 5,
            RATING_AGE_6 = 6,
            RATING_AGE_7 = 7,
            RATING_AGE_8 = 8,
            RATING_AGE_9 = 9,
            RATING_AGE_10 = 10,
            RATING_AGE_11 = 11,
            RATING_AGE_12 = 12,
            RATING_AGE_13 = 13,
            RATING_AGE_14 = 14,
            RATING_AGE_15 = 15,
            RATING_AGE_16 = 16,
            RATING_AGE_17 = 17,
            RATING_AGE_18 = 18,
            RATING_AGE_19 = 19,
            RATING_AGE_31 = 31
        };
    }

}
