/*
 * Decides whether content should be locked for parental control, from a rating string or a small
 * JSON map of rating systems, the current country and the device model year. The constructor
 * registers change listeners, reads country and model year once, loads the country's
 * restricted-rating lists and builds the set of rating strings it accepts. CheckAdultLock first
 * checks country-specific lock settings, then turns the rating into an age value through
 * TransferRatingValue and one per-country converter, and compares that value with a threshold.
 * CheckAdultLockUsingMultiJsonString handles Canada by matching each rating field against the
 * restricted list of its rating system. The restricted lists are reloaded whenever one of the
 * watched lock settings changes.
 */
using Tizen.TV.Service.SAFSdk;
using Newtonsoft.Json.Linq;
using Tizen.TV.System;
using Tizen.TV.Service.SAFCommonPluginLog;


namespace Tizen.TV.Service.ParentLockPlugin
{
    public class ParentLockPlugin : UtilityPlugIn
    {

        /// <summary>
        /// US restricted ratings, filled only when the country is US and searched by
        /// TransferRatingValueForUS with normalized, upper-cased strings; in any other country it
        /// stays null.
        /// </summary>
        private List<string>? LegacyRestrictedRatingsList;
        /// <summary>
        /// This list and the three below are filled only for Canada and read only by
        /// CheckAdultLockUsingMultiJsonString, which returns early for every other country.
        /// </summary>
        private List<string>? TVRatingRestrictedRatingsList;
        private List<string>? MPAARestrictedRatingsList;
        private List<string>? CanadianEnglishRestrictedRatingsList;
        private List<string>? CanadianFrenchRestrictedRatingsList;

        /// <summary>
        /// Exact rating strings accepted for the current country, compared case-sensitively; a
        /// rating must appear here before the per-country converters or the Canadian lists see it.
        /// </summary>
        private List<string>? validRatingList;

        /// <summary>
        /// Selects which lock settings gate the checks: from 2022 on, the parental lock setting
        /// must also be on.
        /// </summary>
        private int TVModelYear;

        /// <summary>
        /// Every branch that picks rules, lists or converters compares against these two-letter
        /// codes, so an unmatched code falls into the generic paths.
        /// </summary>
        private string countryCode = "";

        public ParentLockPlugin()
        {
            PluginLogger.I("SAFCommonPlugin version: 4.23.12130");

            // The callback registered here reloads restricted lists based on countryCode, which is
            // set just after this call.
            AddListener();

            // Read once; nothing else in the class updates the country code or the model year.
            countryCode = CommonFunction.GetCountryCode();
            TVModelYear = CommonFunction.GetTVModelYear();

            // Must run after countryCode is set, because the country decides which lists are
            // loaded; MakeValidRatingList depends on the country in the same way.
            InitEnvUSCARestric();
            MakeValidRatingList();
        }

        /// <summary>
        /// Subscribes the same callback to ten rating-lock settings, so a change to any one of them
        /// reloads all restricted lists rather than updating a single entry.
        /// </summary>
        private void AddListener()
        {
            PluginLogger.I();
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y, OnRatingLockUSCAChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7, OnRatingLockUSCAChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_G, OnRatingLockUSCAChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG, OnRatingLockUSCAChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_14, OnRatingLockUSCAChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_MA, OnRatingLockUSCAChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE, OnRatingLockUSCAChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR, OnRatingLockUSCAChange, IntPtr.Zero);

            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CERaing, OnRatingLockUSCAChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CFRaing, OnRatingLockUSCAChange, IntPtr.Zero);
        }

        /// <summary>
        /// Replaces the restricted lists with fresh copies from the settings layer. US loads only
        /// the legacy list and Canada loads all four; any other country leaves every list as it
        /// was, which is null. Public, and also called from the change callback.
        /// </summary>
        public void InitEnvUSCARestric()
        {
            PluginLogger.I();

            if (countryCode == "US")
            {
                PluginLogger.I("%%InitEnvUSRestirc -> US");

                LegacyRestrictedRatingsList = CommonFunction.GetCurrentUSRestrictedRatingsList();
            }
            else if (countryCode == "CA")
            {
                PluginLogger.I("%%InitEnvUSRestirc -> CA");
                TVRatingRestrictedRatingsList = CommonFunction.GetCurrentRestrictedTVRatingsList();
                MPAARestrictedRatingsList = CommonFunction.GetCurrentRestrictedMPAAList();
                CanadianEnglishRestrictedRatingsList = CommonFunction.GetCurrentCAEnglishRestrictedRatingsList();
                CanadianFrenchRestrictedRatingsList = CommonFunction.GetCurrentCAFrenchRestrictedRatingsList();
            }

        }

        /// <summary>
        /// Builds validRatingList from a fixed table per country. A country without a table gets an
        /// empty list, so its ratings can pass CheckAdultLock only as plain integers or as an empty
        /// string.
        /// </summary>
        private void MakeValidRatingList()
        {
            // Drops any previous list before a new one is built; in the shown code this runs only
            // from the constructor, where the list is still null.
            if (validRatingList != null)
            {
                validRatingList.Clear();
                validRatingList = null;
            }

            // US and Canada share one list, so a Canadian label such as "13+" is also accepted in
            // the US and handed to the US converter.
            if (countryCode == "US" || countryCode == "CA")
            {
                validRatingList = new List<string>() { "Y",
                                                        "Y7",
                                                        "G",
                                                        "PG",
                                                        "14",
                                                        "MA",
                                                        "TV-Y",
                                                        "TV-G",
                                                        "TV-MA",
                                                        "TV-PG",
                                                        "PG-13",
                                                        "TV-Y7",
                                                        "R",
                                                        "TV-14",
                                                        "NC-17",
                                                        "C",
                                                        "C8",
                                                        "14+",
                                                        "18+",
                                                        "8+",
                                                        "13+",
                                                        "16+",
                                                        "STC",
                                                        "8 ans+",
                                                        "13 ans+",
                                                        "16 ans+",
                                                        "18 ans+",
                                                        "NR",
                                                        "X" };
            }
            else if (countryCode == "KR")
            {
                validRatingList = new List<string>() { "7+", "12+", "15+", "19+", "ALL" };
            }
            else if (countryCode == "DE")
            {
                validRatingList = new List<string>() { "FSK: 12", "FSK: 6", "FSK: 16", "FSK: 18", "FSK: 0" };
            }
            else if (countryCode == "FR")
            {
                validRatingList = new List<string>() { "10", "12", "18", "Tous", "16" };
            }
            else if (countryCode == "IT")
            {
                validRatingList = new List<string>() { "16", "14", "12", "10", "T", "18" };
            }
            else if (countryCode == "GB")
            {
                validRatingList = new List<string>() { "R18", "15", "NR", "12A", "PG", "18", "12", "U" };
            }
            else if (countryCode == "ES")
            {
                validRatingList = new List<string>() { "12", "16", "13", "A", "7", "iA", "18" };
            }
            else if (countryCode == "IN")
            {
                validRatingList = new List<string>() { "U/A", "U", "A" };
            }
            else
            {
                // An empty list rather than null keeps the Contains calls in both check methods
                // working for unknown countries.
                validRatingList = new List<string>();
            }

            // Logging only; the list is not null at this point.
            if (validRatingList != null)
            {
                foreach (var rate in validRatingList)
                {
                    PluginLogger.I(" rate === " + rate);
                }
            }
        }

        /// <summary>
        /// Returns true when content with the given rating should be locked. Any disabled setting
        /// checked first returns false before the rating is looked at; then the rating becomes an
        /// age value and is compared with a per-country threshold. Countries other than KR and US
        /// are gated only by the parental lock from 2022 on, and not at all before that, and are
        /// compared against the DVB age setting.
        /// </summary>
        public bool CheckAdultLock(string strRating = "")
        {
            PluginLogger.I(strRating ?? "");

            int ratingValue;

            // From 2022 on, the parental lock must be on for every country; after that, KR also
            // needs the adult content lock and US the program rating lock.
            if (TVModelYear >= 2022)
            {
                //For models beyond 2022, need settings via both Parental Lock and Program Rating Lock chained checks.
                //KR --> Parental Lock / US --> Program Rating Lock

                if (!VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_SECURITY_PARENTAL_LOCK))
                {
                    PluginLogger.I("Parental Lock is disabled, return false!");
                    PluginLogger.I("TVModelYear >= 2022 & PARENTAL_LOCK: UNLOCK");
                    return false;
                }

                // Read for every country, but only the KR branch uses it.
                var adultContentLock = VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_SYSTEM_ADULT_CONTENT_LOCK);
                if (countryCode == "KR" && !adultContentLock)
                {
                    PluginLogger.I("Country Code is KR and Adult Content Lock is disabled, return false!");
                    return false;
                }
                else if (countryCode == "US")
                {
                    if (!CommonFunction.GetProgramLock())
                    {
                        PluginLogger.I("Country Code is US and Program Rating Lock is disabled, return false!");
                        PluginLogger.I("TVModelYear >= 2022 & PROGRAM_LOCK: UNLOCK & PARENTAL_LOCK: LOCK");
                        return false;
                    }
                }
            }
            else
            {
                // Before 2022 there is no parental lock check: KR depends on the channel lock and
                // US on the program rating lock, and other countries pass straight through.
                if (countryCode == "KR" && !CommonFunction.GetCHLock())
                {
                    PluginLogger.I("Country Code is KR and Channel Lock is disabled, return false!");
                    return false;
                }
                else if (countryCode == "US")
                {
                    if (!CommonFunction.GetProgramLock())
                    {
                        PluginLogger.I("Country Code is US and Program Rating Lock is disabled, return false!");
                        PluginLogger.I("TVModelYear < 2022 & PROGRAM_LOCK: UNLOCK & PARENTAL_LOCK: LOCK");
                        return false;
                    }
                }
            }

            // Listed ratings and an empty or null rating go through the country converter, so an
            // empty rating gets that country's default: 18 for US, IN, DE, GB and ES, and -1 for
            // KR, IT and FR. Canada and unlisted countries get -1 from the converter.
            if (validRatingList.Contains(strRating) || string.IsNullOrEmpty(strRating))
            {
                ratingValue = TransferRatingValue(strRating);
            }
            else
            {
                // An unlisted string is used only if it parses as an integer, so "21" becomes 21;
                // anything else becomes -1, which never locks.
                if (int.TryParse(strRating, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out int cr))
                {
                    ratingValue = cr;
                }
                else
                {
                    ratingValue = -1;
                }
            }

            var ret = false;
            // An age value of -1 means the rating is unknown, and the result stays false.
            if (ratingValue > -1)
            {
                // KR and US lock at an age value of 18 or more. A listed US rating reaches 19 only
                // when its normalized form is in the restricted list, and an empty US rating gives
                // 18, so both of those lock.
                if (countryCode == "KR")
                {
                    if (ratingValue >= 18)
                    {
                        ret = true;
                    }
                }
                else if (countryCode == "US")
                {
                    if (ratingValue >= 18)
                    {
                        ret = true;
                    }
                }
                else
                {
                    //++ Always same with age restriction level of VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_DVB

                    //Fallback to DVB

                    int vconfRating = CommonFunction.GetProgramLockDVB();
                    // Example: a stored vconfRating of 9 gives a threshold of 12, so a GB "12A"
                    // (converted to 12) locks, while "PG" (converted to 8) does not.
                    int menuRating = vconfRating + 3; // 3 < = > 10 +3 : DVB start from 3
                    PluginLogger.I("vconfRating = [" + vconfRating.ToString() + "], menuRating = [" + menuRating.ToString() + "], contentRating = [" + ratingValue.ToString() + "]");

                    // A stored value of 255 never locks, whatever the content rating.
                    if (vconfRating != 255 && ratingValue >= menuRating)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
            }

            PluginLogger.I("return lock flag = " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// Canadian check on a JSON object whose fields hold ratings in different systems. Returns
        /// false when the country isn't CA or a required lock setting is off, and true for missing,
        /// unparseable or empty JSON. Otherwise it returns true as soon as any recognized field
        /// matches its restricted list, and false when none does.
        /// </summary>
        public bool CheckAdultLockUsingMultiJsonString(string jsonMultiString)
        {
            if (countryCode != "CA")
            {
                PluginLogger.I("Country != CA, return false");
                return false;
            }

            // Here the model year only adds the parental lock check; the program rating lock is
            // required for every model year.
            if (TVModelYear >= 2022 && !VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_SECURITY_PARENTAL_LOCK))
            {
                PluginLogger.I("Parental Lock is disabled, return false!");
                PluginLogger.I("TVModelYear >= 2022 & PARENTAL_LOCK: UNLOCK");
                return false;
            }

            if (!CommonFunction.GetProgramLock())
            {    
                PluginLogger.I("Program Rating Lock is disabled, return false!");
                return false;
            }

            //*Scan {"TVRating":"", "MPAA":"" }
            //ex) ===set {"TVRating":"TV-MA", "MPAA":"R" }
            //JSON Parsing
            if (string.IsNullOrWhiteSpace(jsonMultiString))
            {
                // Missing input is treated as restricted, not as unrated.
                PluginLogger.I("JSON Object String is not received, return true!");
                return true;
            }

            PluginLogger.I(jsonMultiString);

            JObject? parentRatingObject = null;
            try
            {
                // JObject.Parse throws for malformed text and for JSON that is not an object, such
                // as an array; both cases reach the catch below and lock.
                parentRatingObject = JObject.Parse(jsonMultiString);

                if (parentRatingObject == null)
                {
                    PluginLogger.E("JSON Parsing Failed, return lock true!");
                    return true;
                }
                else if (parentRatingObject.Count == 0)
                {
                    // An object such as {} has Count 0 and locks as well.
                    PluginLogger.E("JSON has no data, return lock true!");
                    return true;
                }
            }
            catch (Exception ex)
            {
                PluginLogger.E("exception : " + ex.Message);
                PluginLogger.E("JSON Parsing Failed, return lock true!");
                return true;
            }

            //++TVRating, MPAA
		    var ret = false;
            // Only string-valued fields count; a missing field or a number is skipped. A value
            // must match validRatingList exactly before TransferRatingValueForCA normalizes it for
            // the restricted-list lookup.
            if (parentRatingObject["TVRating"]?.Type == JTokenType.String)
            {
                var TVRatingStr = parentRatingObject["TVRating"].ToString();

                if (validRatingList.Contains(TVRatingStr))
                {
                    if (TVRatingRestrictedRatingsList.Contains(TransferRatingValueForCA(TVRatingStr)))
                    {
                        return true;
                    }
                }
            }
            // MPAA values are checked against the MPAA list only.
            if (parentRatingObject["MPAA"]?.Type == JTokenType.String)
            {
                var MPAARatingStr = parentRatingObject["MPAA"].ToString();

                if (validRatingList.Contains(MPAARatingStr))
                {
                    if (MPAARestrictedRatingsList.Contains(TransferRatingValueForCA(MPAARatingStr)))
                    {
                        return true;
                    }
                }
            }

            // A TVPLUS_CA label may belong to either system, so it is tried against the TV list
            // and then against the MPAA list.
            if (parentRatingObject["TVPLUS_CA"]?.Type == JTokenType.String)
            {
                var TVPLUS_CAStr = parentRatingObject["TVPLUS_CA"].ToString();

                if (validRatingList.Contains(TVPLUS_CAStr))
                {
                    if (TVRatingRestrictedRatingsList.Contains(TransferRatingValueForCA(TVPLUS_CAStr)))
                    {
                        return true;
                    }
                }

                if (validRatingList.Contains(TVPLUS_CAStr))
                {
                    if (MPAARestrictedRatingsList.Contains(TransferRatingValueForCA(TVPLUS_CAStr)))
                    {
                        return true;
                    }
                }
            }

            //++CPR, CQC
            if (parentRatingObject["CPR"]?.Type == JTokenType.String)
            {
                // CPR values are checked against the Canadian English list, and CQC values against
                // the Canadian French list.
                var CPRStr = parentRatingObject["CPR"].ToString();

                if (validRatingList.Contains(CPRStr))
                {
                    if (CanadianEnglishRestrictedRatingsList.Contains(TransferRatingValueForCA(CPRStr)))
                    {
                        return true;
                    }
                }
            }

            if (parentRatingObject["CQC"]?.Type == JTokenType.String)
            {
                var CQCStr = parentRatingObject["CQC"].ToString();

                if (validRatingList.Contains(CQCStr))
                {
                    if (CanadianFrenchRestrictedRatingsList.Contains(TransferRatingValueForCA(CQCStr)))
                    {
                        return true;
                    }
                }
            }

            // Reached only when no field matched; ret is never changed, so this returns false.
            PluginLogger.I("return lock flag = " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Sends the rating string to the converter for the current country and returns its age
        /// value, or -1 for CA and any country without a converter (logged as invalid). FR shares
        /// the IT rules.
        /// </summary>
        public int TransferRatingValue(string strRating = "")
        {
            int ratingValue = -1;

            PluginLogger.I("strRating = " + strRating + "  countryCode = " + countryCode);

            switch (countryCode)
            {
                case "US":
                ratingValue = TransferRatingValueForUS(strRating);
                break;

                case "KR":
                ratingValue = TransferRatingValueForKR(strRating);
                break;

                case "IN":
                ratingValue = TransferRatingValueForIN(strRating);
                break;

                case "DE":
                ratingValue = TransferRatingValueForDE(strRating);
                break;

                case "GB":
                ratingValue = TransferRatingValueForGB(strRating);
                break;

                case "ES":
                ratingValue = TransferRatingValueForES(strRating);
                break;

                case "IT":
                ratingValue = TransferRatingValueForIT(strRating);
                break;

                case "FR":
                ratingValue = TransferRatingValueForFR(strRating);
                break;

                default:
                PluginLogger.I("invalid countrycode = " + countryCode);
                break;
            }

            PluginLogger.I("ratingValue = " + ratingValue.ToString());

            return ratingValue;
        }

        /// <summary>
        /// Produces a lookup key rather than an age: special characters are removed, then the text
        /// is upper-cased with the invariant culture, so the match does not depend on the device
        /// locale.
        /// </summary>
        private string TransferRatingValueForCA(string strRating = "")
        {
            var originRating = CommonFunction.RemoveSpecialCharacters(strRating);
            return originRating.ToUpperInvariant();

        }

        /// <summary>
        /// Gives 19 when the normalized rating is in the legacy restricted list and -1 otherwise;
        /// an empty rating gives 18. Both 18 and 19 reach the US threshold in CheckAdultLock.
        /// </summary>
        private int TransferRatingValueForUS(string strRating = "")
        {
            int ratingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                ratingValue = 18;
            }
            else
            {
                var originRating = CommonFunction.RemoveSpecialCharacters(strRating);

                // This list is filled only when the country is US, which is the only case that
                // reaches this converter.
                if (LegacyRestrictedRatingsList.Contains(originRating.ToUpperInvariant()))
                {
                    ratingValue = 19;
                }
            }
            return ratingValue;
        }

        /// <summary>
        /// Any rating containing "19", such as "19+", maps to 19; otherwise the whole string must
        /// parse as an integer, or the result is -1. An empty rating also gives -1, so it never
        /// locks in KR.
        /// </summary>
        private int TransferRatingValueForKR(string strRating = "")
        {
            int ratingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                ratingValue = -1;
            }
            else
            {
                if (strRating.Contains("19"))
                {
                    ratingValue = 19;
                }
                else
                {
                    if (int.TryParse(strRating, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out int cr))
                    {
                        ratingValue = cr;
                    }
                }
            }
            return ratingValue;
        }

        /// <summary>
        /// Maps the three IN labels to 3, 12 and 18 by exact match; other text is parsed as an
        /// integer, and empty or unparseable input defaults to 18.
        /// </summary>
        private int TransferRatingValueForIN(string strRating = "")
        {
            int ratingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                ratingValue = 18;
            }
            else
            {
                if (strRating == "U")
                {
                    ratingValue = 3;
                }
                else if (strRating == "U/A")
                {
                    ratingValue = 12;
                }
                else if (strRating == "A")
                {
                    ratingValue = 18;
                }
                else
                {
                    if (int.TryParse(strRating, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out int cr))
                    {
                        ratingValue = cr;
                    }
                    else
                    {
                        return 18;
                    }
                }
            }
            return ratingValue;
        }

        /// <summary>
        /// Substring checks run from 18 down to 6, and the order matters: "FSK: 16" also contains
        /// "6", so testing "16" first keeps it from becoming 6. "FSK: 0" maps to 3, and empty or
        /// unmatched non-numeric input gives 18.
        /// </summary>
        private int TransferRatingValueForDE(string strRating = "")
        {
            int ratingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                ratingValue = 18;
            }
            else
            {
                if (strRating.Contains("18"))
                {
                    ratingValue = 18;
                }
                else if (strRating.Contains("16"))
                {
                    ratingValue = 16;
                }
                else if (strRating.Contains("12"))
                {
                	ratingValue = 12;
                }
                else if (strRating.Contains("6"))
                {
                    ratingValue = 6;
                }
                else if (strRating.Contains("0") || strRating.Contains("3"))
                {
                    ratingValue = 3;
                }
                else
                {
                    if (int.TryParse(strRating, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture,out int cr))
                    {
                	    ratingValue = cr;
                    }
                    else
                    {
                        return 18;
                    }
                }
            }
            return ratingValue;
        }

        /// <summary>
        /// "PG" and "U" are tested first and map to 8. "12A" contains "12" and gives 12, "R18"
        /// gives 18, and "NR" matches nothing and fails to parse, so it gives 18.
        /// </summary>
        private int TransferRatingValueForGB(string strRating = "")
        {
            int ratingValue = -1;

            if (string.IsNullOrEmpty(strRating))
            {
                ratingValue = 18;
            }
            else
            {
                if (strRating.Contains("PG") || strRating.Contains("U"))
                {
                    ratingValue = 8;
                }
                else if (strRating.Contains("18"))
                {
                    ratingValue = 18;
                }
                else if (strRating.Contains("15"))
                {
                    ratingValue = 15;
                }
                else if (strRating.Contains("12"))
                {
                    ratingValue = 12;
                }
                else
                {
                    if (int.TryParse(strRating, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture,out int cr))
                    {
                	    ratingValue = cr;
                    }
                    else
                    {
                        ratingValue = 18;
                    }
                }
            }
            return ratingValue;
        }

        /// <summary>
        /// Any rating containing "X" gives 31; otherwise any rating containing "A", such as "A" or
        /// "iA", gives 7. Numeric labels parse directly, so "16" gives 16, and empty or unparseable
        /// input gives 18.
        /// </summary>
        private int TransferRatingValueForES(string strRating = "")
        {
            int ratingValue = -1;

            if (string.IsNullOrEmpty(strRating))
            {
                ratingValue = 18;
            }
            else
            {
                if (strRating.Contains("X"))
                {
                    ratingValue = 31;
                }
                else if (strRating.Contains("A"))
                {
                    ratingValue = 7;
                }
                else
                {
                    if (int.TryParse(strRating, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture,out int cr))
                    {
                	    ratingValue = cr;
                    }
                    else
                    {
                        return 18;
                    }
                }
            }
            return ratingValue;
        }

        /// <summary>
        /// Any rating containing "T" maps to 10; otherwise the string must parse as an integer.
        /// Empty or unparseable input gives -1, so it never locks.
        /// </summary>
        private int TransferRatingValueForIT(string strRating = "")
        {
            int ratingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                ratingValue = -1;
            }
            else
            {
                if (strRating.Contains("T"))
                {
                    ratingValue = 10;
                }
                else
                {
                    if (int.TryParse(strRating, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture,out int cr))
                    {
                        ratingValue = cr;
                    }
                }
            }
            return ratingValue;
        }

        /// <summary>
        /// Under the IT rules, "Tous" contains "T" and maps to 10, and numeric labels such as "16"
        /// parse to 16.
        /// </summary>
        private int TransferRatingValueForFR(string strRating = "")
        {
            return TransferRatingValueForIT(strRating);
        }

        /// <summary>
        /// Reloads only the restricted lists; countryCode, TVModelYear and validRatingList keep the
        /// values they had after construction.
        /// </summary>
        private void OnRatingLockUSCAChange(IntPtr node, IntPtr userData)
        {
            PluginLogger.I("OnRatingLockUSChange");
            InitEnvUSCARestric();
        }
    }//End of ParentLockPlugin
} //Tizen.TV.Service.ParentLockPlugin
