/*
 * Decides whether content with a given rating string must be locked by parental control. At
 * construction it reads the country code and model year once, builds the US/Canada
 * restricted-token list and a per-country table of recognised labels, and registers one callback
 * on all ten rating-lock keys so the restricted list is rebuilt when those settings change.
 * CheckAdultLock first applies master lock switches that depend on country and model year. It then
 * turns the rating string into an age through TransferRatingValue or a plain integer parse.
 * Finally it compares that age against 18 for KR, US and CA, or against the DVB menu setting
 * elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System;

namespace Tizen.TV.Service.ParentLockPlugin
{
    public class ParentLockPlugin : UtilityPlugIn
    {
        // Val
        private int TVModelYear;
        /// <summary>
        /// Read once in the constructor and never refreshed. Every country branch in this class
        /// keys on it, and an unlisted code falls through to the DVB threshold path.
        /// </summary>
        private String countryCode = "";
        /// <summary>
        /// Tokens built by CommonFunction. The field is set only for US and CA, which are also the
        /// only countries that reach TransferRatingValueForUS, the one method that reads it.
        /// </summary>
        private List<String> RestrictedRatingsList = null;
        /// <summary>
        /// Labels that are passed to the per-country converters; any other non-empty label is
        /// parsed as a plain integer instead.
        /// </summary>
        private List<String> validRatingList = null;

        /// <summary>
        /// The country code must be read before InitEnvUSRestric and MakeValidRatingList because
        /// both branch on it. The listeners are registered first, so a change notification that
        /// arrives before the code is read finds countryCode empty and builds nothing.
        /// </summary>
        public ParentLockPlugin()
        {
            PluginLogger.I("ParentLockPlugin Version = " + ParentLockCommonDefines.ParentLockPluginVersion);
            AddListener();

            this.countryCode = CommonFunction.GetCountryCode();
            this.TVModelYear = CommonFunction.GetTVModelYear();

            InitEnvUSRestric();
            MakeValidRatingList();
        }

        /// <summary>
        /// All ten keys share one callback, which rebuilds the whole restricted list instead of
        /// updating the single key that changed. The listeners are registered for every country,
        /// but the callback has an effect only for US and CA.
        /// </summary>
        private void AddListener()
        {
            PluginLogger.I("");

            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y, OnRatingLockUSChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7, OnRatingLockUSChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_G, OnRatingLockUSChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG, OnRatingLockUSChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_14, OnRatingLockUSChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_MA, OnRatingLockUSChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE, OnRatingLockUSChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR, OnRatingLockUSChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CERaing, OnRatingLockUSChange, IntPtr.Zero);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CFRaing, OnRatingLockUSChange, IntPtr.Zero);
            return;
        }

        /// <summary>
        /// For US or CA, replaces RestrictedRatingsList with a fresh read of the settings; for
        /// other countries the field is left as it was.
        /// </summary>
        public void InitEnvUSRestric()
        {
            PluginLogger.I("");

            if (countryCode == "US" || countryCode == "CA")
            {
                PluginLogger.I("%%InitEnvUSRestirc -> US or CA");
                RestrictedRatingsList = CommonFunction.GetCurrentUSRestrictedRatingsList();
            }
        }

        /// <summary>
        /// Builds the table of labels that CheckAdultLock hands to the converters. List.Contains
        /// compares exactly and case-sensitively, so "tv-14" is not found in the US table and goes
        /// to the integer parse instead.
        /// </summary>
        private void MakeValidRatingList()
        {
            if (validRatingList != null)
            {
                validRatingList.Clear();
                validRatingList = null;
            }

            if (countryCode == "US" || countryCode == "CA")
            {
                PluginLogger.I("%%MakeValidRatingList -> US or CA");
                // US and CA share one table that covers TV, movie and Canadian labels.
                validRatingList = new List<string>
                {
                    "Y", "Y7", "G", "PG", "14", "MA",
                    "TV-Y", "TV-G", "TV-MA", "TV-PG", "PG-13", "TV-Y7", "R", "TV-14",
                    "NC-17", "C", "C8", "14+", "18+", "8+", "13+", "16+"
                };
            }
            else if (countryCode == "KR")
            {
                validRatingList = new List<string>
                {
                    "7+", "12+", "15+", "19+", "ALL"
                };
            }
            else if (countryCode == "DE")
            {
                validRatingList = new List<string>
                {
                    "FSK: 12", "FSK: 6", "FSK: 16", "FSK: 18", "FSK: 0"
                };
            }
            else if (countryCode == "FR")
            {
                validRatingList = new List<string>
                {
                    "10", "12", "18", "Tous", "16"
                };
            }
            else if (countryCode == "IT")
            {
                validRatingList = new List<string>
                {
                    "16", "14", "12", "10", "T", "18"
                };
            }
            else if (countryCode == "GB")
            {
                validRatingList = new List<string>
                {
                    "R18", "15", "NR", "12A", "PG", "18", "12", "U"
                };
            }
            else if (countryCode == "ES")
            {
                validRatingList = new List<string>
                {
                    "12", "16", "13", "A", "7", "iA", "18"
                };
            }
            else if (countryCode == "IN")
            {
                validRatingList = new List<string>
                {
                    "U/A", "U", "A"
                };
            }
            else
            {
                // Unlisted countries get an empty table. An empty or null rating then reaches
                // TransferRatingValue, which returns RATING_NO_LIMIT for these countries, and
                // numeric labels are parsed directly.
                validRatingList = new List<string>
                {
                };
            }

            if (validRatingList != null)
            {
                foreach (var rate in validRatingList)
                {
                    PluginLogger.I(" rate === " + rate);
                }
            }
        }

        /// <summary>
        /// Returns true when the content must be locked. Master switches are checked first and
        /// return false early. On 2022 and later models the parental lock must be on, then KR also
        /// needs the adult-content lock and US/CA the program rating lock. Older models check only
        /// the channel lock for KR and the program rating lock for US/CA. Other countries on older
        /// models go straight to the rating.
        /// </summary>
        public Boolean CheckAdultLock(String strRating = "")
        {
            PluginLogger.I(strRating ?? "");

            int contentRating;

            if (TVModelYear >= 2022)
            {
                bool prop1 = VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_SECURITY_PARENTAL_LOCK);
                if (!prop1)
                {
                    PluginLogger.I("Parental Lock is disabled, return false!");
                    PluginLogger.I("TVModelYear >= 2022 & PARENTAL_LOCK: UNLOCK");
                    return false;
                }

                // Read for every country but consulted only for KR.
                bool prop2 = VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_SYSTEM_ADULT_CONTENT_LOCK);
                if (countryCode == "KR")
                {
                    if (!prop2)
                    {
                        PluginLogger.I("Country Code is KR and Adult Content Lock is disabled, return false!");
                        return false;
                    }
                }
                else if (countryCode == "US" || countryCode == "CA")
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
                if (countryCode == "KR")
                {
                    if (!CommonFunction.GetCHLock())
                    {
                        PluginLogger.I("Country Code is KR and Channel Lock is disabled, return false!");
                        return false;
                    }
                }
                else if (countryCode == "US" || countryCode == "CA")
                {
                    if (!CommonFunction.GetProgramLock())
                    {
                        PluginLogger.I("Country Code is US and Program Rating Lock is disabled, return false!");
                        PluginLogger.I("TVModelYear < 2022 & PROGRAM_LOCK: UNLOCK & PARENTAL_LOCK: LOCK");
                        return false;
                    }
                }
            }

            // Known labels and an empty or null rating go through the per-country converter.
            // Anything else is parsed as an integer, so a bare "15" counts as age 15, and an
            // unparseable label becomes RATING_NO_LIMIT and never locks.
            if (validRatingList.Contains(strRating) || String.IsNullOrEmpty(strRating))
            {
                contentRating = TransferRatingValue(strRating);
            }
            else
            {
                Int32 legacyRatingValue;
                bool parsFlag = Int32.TryParse(strRating, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out legacyRatingValue);
                if (parsFlag)
                {
                    PluginLogger.I("strRating : " + strRating + " NuberStyles.Any : " + NumberStyles.Any.ToString()
                    + " CultureInfo.InvariantCulture : " + System.Globalization.CultureInfo.InvariantCulture?.ToString() + "legacyRatingValue : " + legacyRatingValue.ToString());
                    contentRating = legacyRatingValue;
                }
                else
                {
                    contentRating = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;
                }
            }

            Boolean adultNeedLock = false;

            // Values at or below RATING_NO_LIMIT skip every threshold and leave the result false.
            if (contentRating > (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT)
            {
                if (countryCode == "KR")
                {
                    if (contentRating >= (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18)
                    {
                        adultNeedLock = true;
                    }
                }
                else if (countryCode == "US" || countryCode == "CA")
                {
                    // KR, US and CA lock at 18 and above. The US converter returns 19 for a
                    // restricted token and 18 for an empty rating, so both lock, while an
                    // unrestricted label gives -1.
                    if (contentRating >= (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18)
                    {
                        adultNeedLock = true;
                    }
                }
                else
                {
                    // legacy progrom rating for DVB countries
                    int vconfRating = CommonFunction.GetProgramLockDVB();

                    // The DVB setting is offset by 3 to get an age threshold. A stored 9 gives 12,
                    // so in DE "FSK: 12" (12) locks while "FSK: 6" (6) does not.
                    int menuRating = vconfRating + 3;

                    PluginLogger.I("vconfRating = [" + vconfRating.ToString() + "], menuRating = [" + menuRating.ToString() + "], contentRating = [" + contentRating.ToString() + "]");
                    // A stored 255 turns the DVB lock off whatever the content rating is.
                    if (vconfRating != 255 && contentRating >= menuRating)
                    {
                        adultNeedLock = true;
                    }
                    else
                    {
                        adultNeedLock = false;
                    }
                }
            }

            PluginLogger.I("return lock flag = " + adultNeedLock.ToString());
            return adultNeedLock;
        }

        /// <summary>
        /// Dispatches on the cached country code, and an unlisted country returns RATING_NO_LIMIT.
        /// Each helper treats an empty rating in its own way: US/CA, IN, DE, GB and ES give 18, and
        /// KR, IT and FR give no limit.
        /// </summary>
        public Int32 TransferRatingValue(String strRating = "")
        {
            int ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;

            PluginLogger.I("strRating = " + strRating + "  countryCode = " + countryCode);

            switch (countryCode)
            {
                case "US":
                case "CA":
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
        /// Strips the label to letters and digits and uppercases it, then returns 19 if the result
        /// is a restricted token. For example "TV-14" matches "TV14", and "14+" matches the
        /// Canadian English "14". An empty rating gives 18, and any other label gives
        /// RATING_NO_LIMIT.
        /// </summary>
        private Int32 TransferRatingValueForUS(String strRating = "")
        {
            int ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;

            if (String.IsNullOrEmpty(strRating))
            {
                ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
            }
            else
            {
                if (RestrictedRatingsList.Contains(CommonFunction.RemoveSpecialCharacters(strRating).ToUpperInvariant()))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_19;
                }
            }

            return ratingValue;
        }

        /// <summary>
        /// Any label containing "19" maps to 19 and locks. Other labels are parsed as integers:
        /// "15+" gives 15 because NumberStyles.Any accepts a trailing sign, and "ALL" fails to
        /// parse and stays at no limit.
        /// </summary>
        private Int32 TransferRatingValueForKR(String strRating = "")
        {
            int ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;

            if (String.IsNullOrEmpty(strRating))
            {
                ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;
            }
            else
            {
                if (strRating.Contains("19"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_19;
                }
                else
                {
                    Int32 legacyRatingValue;
                    bool parsFlag = Int32.TryParse(strRating, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out legacyRatingValue);
                    if (parsFlag)
                    {
                        ratingValue = legacyRatingValue;
                    }
                }
            }

            return ratingValue;
        }

        // INDIA
        private Int32 TransferRatingValueForIN(String strRating = "")
        {
            // Exact matches only: "U" gives 3, "U/A" gives 12 and "A" gives 18. A label that is
            // none of these and not an integer also gives 18.
            int ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;

            if (String.IsNullOrEmpty(strRating))
            {
                ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
            }
            else
            {
                if (strRating == "U")
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_3;
                }
                else if (strRating == "U/A")
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_12;
                }
                else if (strRating == "A")
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
                }
                else
                {
                    Int32 legacyRatingValue;
                    bool parsFlag = Int32.TryParse(strRating, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out legacyRatingValue);
                    if (parsFlag)
                    {
                        ratingValue = legacyRatingValue;
                    }
                    else
                    {
                        return (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
                    }
                }
            }

            return ratingValue;
        }

        // GERMANY
        private Int32 TransferRatingValueForDE(String strRating = "")
        {
            int ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;

            if (String.IsNullOrEmpty(strRating))
            {
                ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
            }
            else
            {
                // The substring tests run from high to low, so "FSK: 16" is caught by "16" before
                // the "6" test can claim it, and "FSK: 0" maps to 3. A label that matches no test
                // and is not an integer gives 18.
                if (strRating.Contains("18"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
                }
                else if (strRating.Contains("16"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_16;
                }
                else if (strRating.Contains("12"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_12;
                }
                else if (strRating.Contains("6"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_6;
                }
                else if (strRating.Contains("0") || strRating.Contains("3"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_3;
                }
                else
                {
                    Int32 legacyRatingValue;
                    bool parsFlag = Int32.TryParse(strRating, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out legacyRatingValue);
                    if (parsFlag)
                    {
                        ratingValue = legacyRatingValue;
                    }
                    else
                    {
                        return (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
                    }
                }
            }

            return ratingValue;
        }

        // GREAT BRITAIN
        private Int32 TransferRatingValueForGB(String strRating = "")
        {
            int ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;

            if (String.IsNullOrEmpty(strRating))
            {
                ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
            }
            else
            {
                // The PG/U test runs first. "U" and "PG" give 8, while "12A" contains neither and
                // reaches the "12" branch. "R18" gives 18, and "NR" matches nothing and fails to
                // parse, so it also gives 18.
                if (strRating.Contains("PG") || strRating.Contains("U"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_8;
                }
                else if (strRating.Contains("18"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
                }
                else if (strRating.Contains("15"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_15;
                }
                else if (strRating.Contains("12"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_12;
                }
                else
                {
                    Int32 legacyRatingValue;
                    bool parsFlag = Int32.TryParse(strRating, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out legacyRatingValue);
                    if (parsFlag)
                    {
                        ratingValue = legacyRatingValue;
                    }
                    else
                    {
                        ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
                    }
                }
            }

            return ratingValue;
        }

        // SPAIN
        private Int32 TransferRatingValueForES(String strRating = "")
        {
            int ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;

            if (String.IsNullOrEmpty(strRating))
            {
                ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
            }
            else
            {
                // Any label containing "X" gives 31, and any containing an uppercase "A", such as
                // "A" or "iA", gives 7. Numeric labels are parsed, and everything else gives 18.
                if (strRating.Contains("X"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_31;
                }
                else if (strRating.Contains("A"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_7;
                }
                else
                {
                    Int32 legacyRatingValue;
                    bool parsFlag = Int32.TryParse(strRating, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out legacyRatingValue);
                    if (parsFlag)
                    {
                        ratingValue = legacyRatingValue;
                    }
                    else
                    {
                        return (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_18;
                    }
                }
            }

            return ratingValue;
        }

        // ITALY
        private Int32 TransferRatingValueForIT(String strRating = "")
        {
            int ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;

            if (String.IsNullOrEmpty(strRating))
            {
                ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_NO_LIMIT;
            }
            else
            {
                // Labels containing an uppercase "T" ("T", and "Tous" through the French path)
                // give 10, and numbers are used as they are. An unparseable label keeps
                // RATING_NO_LIMIT, unlike the fallback of 18 in the IN, DE, GB and ES helpers.
                if (strRating.Contains("T"))
                {
                    ratingValue = (int)ParentLockCommonDefines.ProgramAgeRatingValue.RATING_AGE_10;
                }
                else
                {
                    Int32 legacyRatingValue;
                    bool parsFlag = Int32.TryParse(strRating, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out legacyRatingValue);
                    if (parsFlag)
                    {
                        ratingValue = legacyRatingValue;
                    }
                }
            }

            return ratingValue;
        }

        // FRANCE
        private Int32 TransferRatingValueForFR(String strRating = "")
        {
            // French labels reuse the Italian rules, so "Tous" becomes 10 and "16" becomes 16.
            return TransferRatingValueForIT(strRating);
        }

        /// <summary>
        /// Fired for any of the ten keys registered in AddListener. It rebuilds only the restricted
        /// list, because the label table and the country code do not depend on these settings.
        /// </summary>
        private void OnRatingLockUSChange(IntPtr node, IntPtr userData)
        {
            PluginLogger.I("OnRatingLockUSChange");

            InitEnvUSRestric();
        }
    }
}
