/*
 * Size, date, rating and text helpers for the store UI and its voice guide, all static and
 * stateless. The size helpers turn strings with or without a unit suffix into byte counts using
 * the OSDDefines KILOBYTE, MEGABYTE and GIGABYTE constants, and back into display or spoken text.
 * CompareSize builds on ConvertSize, and CalcAppSize yields byte strings of the kind FormatSize
 * and FormatSizeForTTS read. The remaining helpers format dates by region setting, round grade
 * averages, build star markup, clean HTML-ish text and clip voice text to a byte limit.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;


using CommonResource;

using System.Globalization;
using Tizen.TV.System;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state and may come in any order.
    /// </summary>
    public class ConvertFunction
    {
        /// <summary>
        /// Returns the size as a number string in outUnit, rounded to two decimals. A unit suffix
        /// inside size wins over inUnit. With outUnit empty, the largest unit that the value
        /// reaches is chosen.
        /// </summary>
        public static string ConvertSize(string size, string inUnit = "", string outUnit = "", bool bNeedOutUnit = false, bool bNeedBlank = false)
        {
            AppsLogger.I("size: " + size + ",outUnit: " + outUnit + ",bNeedOutUnit: " + bNeedOutUnit + ",bNeedBlank: " + bNeedBlank);

            double nSize = 0;
            // Suffix checks run from largest to smallest, because "B" also occurs in "GB", "MB"
            // and "KB". The text before the first unit letter must parse as an invariant-culture
            // number, or Parse throws.
            if (size.IndexOf("GB") != -1)
            {
                nSize = double.Parse(size.Substring(0, size.IndexOf('G')), CultureInfo.InvariantCulture);
                nSize = nSize * OSDDefines.GIGABYTE;
            }
            else if (size.IndexOf("MB") != -1)
            {
                nSize = double.Parse(size.Substring(0, size.IndexOf('M')), CultureInfo.InvariantCulture);
                nSize = nSize * OSDDefines.MEGABYTE;
            }
            else if (size.IndexOf("KB") != -1)
            {
                nSize = double.Parse(size.Substring(0, size.IndexOf('K')), CultureInfo.InvariantCulture);
                nSize = nSize * OSDDefines.KILOBYTE;
            }
            else if (size.IndexOf("B") != -1)
            {
                // Reached for a plain "B" suffix, for example "500B", which stays as a byte count.
                nSize = double.Parse(size.Substring(0, size.IndexOf('B')), CultureInfo.InvariantCulture);
            }
            else if (inUnit == "GB")
            {
                nSize = double.Parse(size, CultureInfo.InvariantCulture);
                nSize = nSize * OSDDefines.GIGABYTE;
            }
            else if (inUnit == "MB")
            {
                nSize = double.Parse(size, CultureInfo.InvariantCulture);
                nSize = nSize * OSDDefines.MEGABYTE;
            }
            else if (inUnit == "KB")
            {
                nSize = double.Parse(size, CultureInfo.InvariantCulture);
                nSize = nSize * OSDDefines.KILOBYTE;
            }
            else
            {
                nSize = double.Parse(size, CultureInfo.InvariantCulture);
            }

            // Trace: "1.5GB" with no outUnit parses to 1.5, is multiplied by GIGABYTE, reaches the
            // GB threshold and is divided back to 1.5. With outUnit "B", none of the three
            // branches match, so the value stays in bytes.
            if (outUnit == "GB" || (outUnit == "" && nSize >= OSDDefines.GIGABYTE))
            {
                nSize = nSize / OSDDefines.GIGABYTE;
                outUnit = "GB";
            }
            else if (outUnit == "MB" || (outUnit == "" && nSize >= OSDDefines.MEGABYTE))
            {
                nSize = nSize / OSDDefines.MEGABYTE;
                outUnit = "MB";
            }
            else if (outUnit == "KB" || (outUnit == "" && nSize >= OSDDefines.KILOBYTE))
            {
                nSize = nSize / OSDDefines.KILOBYTE;
                outUnit = "KB";
            }
            else
            {
                outUnit = "B";
            }

            nSize = Math.Round(nSize, 2);
            // The en-US format keeps "." as the decimal separator, so CompareSize can parse the
            // result again with the invariant culture.
            string strSize = nSize.ToString(new CultureInfo("en-US"));

            if (bNeedOutUnit == true)
            {
                if (bNeedBlank)
                {
                    strSize += " ";
                }

                strSize += outUnit;
            }

            AppsLogger.I("after converted, size: " + strSize);
            return strSize;
        }

        /// <summary>
        /// Turns both sizes into byte strings through ConvertSize and compares them. Equal sizes
        /// return true. Both values are rounded to two decimals before the comparison.
        /// </summary>
        public static bool CompareSize(string size1, string size2, string unit1 = "", string unit2 = "")
        {
            AppsLogger.I("size1: " + size1 + ",size2: " + size2 + ",unit1: " + unit1 + ",unit2: " + unit2);

            double size_1 = double.Parse(ConvertSize(size1, unit1, "B"), CultureInfo.InvariantCulture);
            double size_2 = double.Parse(ConvertSize(size2, unit2, "B"), CultureInfo.InvariantCulture);
            return (size_1 >= size_2) ? true : false;
        }

        /// <summary>
        /// Returns the needed byte count as a string. An installed app just echoes fileSize.
        /// Otherwise a per-extension rule applies, matched only in all-lower or all-upper case.
        /// </summary>
        public static string CalcAppSize(string fileSize, string fileDecompSize = "", string fileExtension = "", bool isInstalled = false)
        {
            AppsLogger.I("CalcAppSize, fileSize: " + fileSize + ",fileDecompSize:" + fileDecompSize + ",fileExtension:" + fileExtension + ",isInstalled:" + isInstalled);

            string result = "";
            if(isInstalled)
            {
                // Uses ToString with no culture argument, so the current culture formats the
                // result.
                result = (double.Parse(fileSize, CultureInfo.InvariantCulture)).ToString();
            }
            else
            {
                switch (fileExtension)
                {
                    case "wgt":
                    case "WGT":
                        // For example, a fileSize of "1000" gives "2000" here.
                        result = (double.Parse(fileSize, CultureInfo.InvariantCulture) * 2).ToString();
                        break;
                    case "tmg":
                    case "TMG":
                        result = (double.Parse(fileSize, CultureInfo.InvariantCulture) + 10485760d).ToString();
                        break;
                    case "tpk":
                    case "TPK":
                        // fileDecompSize must hold a number here and in the default case, since
                        // its empty default would not parse.
                        result = (double.Parse(fileSize, CultureInfo.InvariantCulture) + double.Parse(fileDecompSize, CultureInfo.InvariantCulture)).ToString();
                        break;
                    case "tmk":
                    case "TMK":
                        // Doubles fileSize and adds the same 10485760 that the tmg case adds.
                        result = (double.Parse(fileSize, CultureInfo.InvariantCulture) * 2 + 10485760d).ToString();
                        break;
                    default:
                        result = (double.Parse(fileSize, CultureInfo.InvariantCulture)
                                    + double.Parse(fileDecompSize, CultureInfo.InvariantCulture)
                                    + 10485760d).ToString();
                        break;
                }
            }

            AppsLogger.Log("result: " + result, AppsLogger.LogLevel.LOG_ERROR);
            return result;
        }

        /// <summary>
        /// Renders a byte count with two fixed decimals and a unit with no space, for example
        /// "1.50GB". A null or empty input returns an empty string.
        /// </summary>
        public static string FormatSize(string fileSize)
        {
            StringBuilder strBuild = new StringBuilder();
            if (fileSize != null && fileSize.Length > 0)
            {
                double dSize = double.Parse(fileSize, CultureInfo.InvariantCulture);
                if (dSize >= OSDDefines.GIGABYTE)
                {
                    strBuild.Clear().Append((dSize / OSDDefines.GIGABYTE).ToString("F2", new CultureInfo("en-US"))).Append("GB");
                }
                else if (dSize >= OSDDefines.MEGABYTE)
                {
                    strBuild.Clear().Append((dSize / OSDDefines.MEGABYTE).ToString("F2", new CultureInfo("en-US"))).Append("MB");
                }
                else if (dSize >= OSDDefines.KILOBYTE)
                {
                    strBuild.Clear().Append((dSize / OSDDefines.KILOBYTE).ToString("F2", new CultureInfo("en-US"))).Append("KB");
                }
                else
                {
                    // Values below the KILOBYTE threshold get the word "bytes" instead of a unit
                    // abbreviation.
                    strBuild.Clear().Append(dSize.ToString("F2", new CultureInfo("en-US"))).Append("bytes");
                }
            }

            AppsLogger.I("result: " + strBuild);
            return strBuild.ToString();
        }

        /// <summary>
        /// Spoken form of FormatSize: the same thresholds, but localized unit words from
        /// StoreResources, separated by a space. The bytes case stays unlocalized and has no space.
        /// </summary>
        public static string FormatSizeForTTS(string fileSize)
        {
            StringBuilder strBuild = new StringBuilder();
            if (fileSize != null && fileSize.Length > 0)
            {
                double dSize = double.Parse(fileSize, CultureInfo.InvariantCulture);
                if (dSize >= OSDDefines.GIGABYTE)
                {
                    strBuild.Clear().Append((dSize / OSDDefines.GIGABYTE).ToString("F2", new CultureInfo("en-US")))
                                    .Append(" ").Append(StoreResources.GetText("TV_SID_APPS_CANOV_GIGABYTE"));
                }
                else if (dSize >= OSDDefines.MEGABYTE)
                {
                    strBuild.Clear().Append((dSize / OSDDefines.MEGABYTE).ToString("F2", new CultureInfo("en-US")))
                                    .Append(" ").Append(StoreResources.GetText("TV_SID_APPS_MEGABYTE"));
                }
                else if (dSize >= OSDDefines.KILOBYTE)
                {
                    strBuild.Clear().Append((dSize / OSDDefines.KILOBYTE).ToString("F2", new CultureInfo("en-US")))
                                    .Append(" ").Append(StoreResources.GetText("TV_SID_APPS_KILOBYTE"));
                }
                else
                {
                    strBuild.Clear().Append(dSize.ToString("F2", new CultureInfo("en-US")))
                                    .Append("bytes");
                }
            }
            AppsLogger.I("result: " + strBuild);
            return strBuild.ToString();
        }

        /// <summary>
        /// Turns line-break markup and tabs into newlines or spaces and trims the ends. Empty text
        /// is returned untouched. The replacements run in order, and later steps rely on earlier
        /// ones.
        /// </summary>
        public static string ConvertHtmlText(string text)
        {
            AppsLogger.I("resource text:" + text);

            string retText = text;
            if (retText.Length > 0)
            {
                // Matches a "<br" tag with attributes or a space and a self-closing "/>", but only
                // if whitespace follows. Such tags become newlines, and the whitespace after them
                // is removed.
                retText = Regex.Replace(retText, "<br\\s+.*?/>\\s+", "\n");
                // Removes indentation after each newline, including the newlines made in the step
                // before.
                retText = Regex.Replace(retText, "\\n\\s+", "\n", RegexOptions.IgnoreCase);
                // Must run before tabs become newlines, or a bullet followed by a tab would be
                // split from its item.
                retText = Regex.Replace(retText, "\\u2022\\t", "\u2022 ");
                retText = Regex.Replace(retText, "\\t", "\n");
                // Any bare "<br>" or "<br />" still left, meaning one not followed by whitespace,
                // becomes a single space.
                retText = Regex.Replace(retText, "<br>", " ");
                retText = Regex.Replace(retText, "<br />", " ");
                retText = retText.Trim();

                AppsLogger.I("after replace, retText:" + retText);
            }

            return retText;
        }

        /// <summary>
        /// Reads a whole-number size with an optional unit in any case, and returns it as a long in
        /// the unit given by unit. Integer division drops any remainder.
        /// </summary>
        public static long GetSize(string strSize, string unit)
        {
            AppsLogger.I("strSize: " + strSize);

            // Removes letters and whitespace to keep the number, so "512 mb" gives "512". A
            // decimal such as "1.5GB" leaves "1.5", which long.Parse rejects.
            string nMemory = Regex.Replace(strSize, "[a-zA-Z\\s]+", "");
            // Keeps only letters, upper-cased, so "512 mb" gives "MB".
            string strUnit = Regex.Replace(strSize, "[^a-zA-Z]", "").ToUpperInvariant();

            AppsLogger.I("nMemory: " + nMemory + ",strUnit:" + strUnit);

            // Any unit other than MB, KB or GB divides by 1, so the result is in bytes.
            long nUnit = 1;
            if (unit == "MB")
            {
                nUnit = OSDDefines.MEGABYTE;
            }
            else if (unit == "KB")
            {
                nUnit = OSDDefines.KILOBYTE;
            }
            else if (unit == "GB")
            {
                nUnit = OSDDefines.GIGABYTE;
            }
            long nSize = long.Parse(nMemory, CultureInfo.InvariantCulture);
            // An unknown or missing suffix leaves the number as bytes.
            switch (strUnit)
            {
                case "MB":
                    nSize *= OSDDefines.MEGABYTE;
                    break;
                case "KB":
                    nSize *= OSDDefines.KILOBYTE;
                    break;
                case "GB":
                    nSize *= OSDDefines.GIGABYTE;
                    break;
            }

            return nSize / nUnit;
        }

        /// <summary>
        /// Parses date with Convert.ToDateTime and prints it without zero padding. The order is
        /// year/month/day for country code KR, and otherwise follows the system info value read
        /// below.
        /// </summary>
        public static string CovertFormatDate(string date)
        {
            string formatDate = "";
            DateTime modifyData = Convert.ToDateTime(date);
            AppsLogger.Log("modifyData = " + modifyData.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            int nYear = (int)modifyData.Year;
            int nMonth = (int)modifyData.Month;
            int nDay = (int)modifyData.Day;
            int dtvType = (int)Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.VCONFKEY_SETAPPL_VISUAL_DECELERATION_EFFECT_BOOL_INT);

            AppsLogger.Log("dtvType = " + dtvType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // The country check comes first, so KR ignores dtvType.
            if (DeviceInfo.Instance.Countrycode == "KR")
            {
                formatDate = nYear.ToString() + "/" + nMonth.ToString() + "/" + nDay.ToString();
            }
            else if (dtvType == 0)
            {
                // Month first. For example, month 3 and day 5 start the string with "3/5/".
                formatDate = nMonth.ToString() + "/" + nDay.ToString() + "/" + nYear.ToString();
            }
            else if (dtvType == 1)
            {
                formatDate = nDay.ToString() + "/" + nMonth.ToString() + "/" + nYear.ToString();
            }
            else
            {
                formatDate = nYear.ToString() + "/" + nMonth.ToString() + "/" + nDay.ToString();
            }

            AppsLogger.Log("formatDate = " + formatDate, AppsLogger.LogLevel.LOG_ERROR);
            return formatDate;
        }

        /// <summary>
        /// Returns the grade average as a whole star count. A null model, a null gradeAvg or a
        /// value that fails to parse all yield 0.
        /// </summary>
        public static int GetGradeAvg(DetailModel model)
        {
            AppsLogger.I("GetGradeAvg, model: " + model);

            if (model == null)
            {
                return 0;
            }

            double nRating = 0;
            AppsLogger.Log("GetGradeAvg, model.gradeAvg: " + model.gradeAvg, AppsLogger.LogLevel.LOG_ERROR);
            if (model.gradeAvg != null)
            {
                try
                {
                    nRating = double.Parse(model.gradeAvg, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    AppsLogger.Log("parse exception: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
                AppsLogger.Log("GetGradeAvg, nRating: " + nRating, AppsLogger.LogLevel.LOG_ERROR);

                // The two steps below act as rounding before the truncating cast. 3.2 becomes 3.5,
                // which the second check leaves alone, so the result is 3. 3.7 becomes 4. 3.5
                // stays 3.5 and gives 3.
                if (nRating > 0)
                {
                    double lowInt = Math.Floor(nRating);
                    double highInt = Math.Ceiling(nRating);

                    // covert special value type
                    AppsLogger.I("lowInt = " + lowInt + ",highInt =" + highInt);
                    // A fraction strictly between .0 and .5 moves up to .5.
                    if (lowInt < nRating && nRating < lowInt + 0.5)
                    {
                        nRating = lowInt + 0.5;
                    }

                    // A fraction strictly between .5 and 1 moves up to the next whole number.
                    if (highInt - 0.5 < nRating && nRating < highInt)
                    {
                        nRating = highInt;
                    }
                }
            }

            return (int)nRating;
        }

        /// <summary>
        /// Builds markup for exactly five stars, each with a leading space. The first rating stars
        /// use the star_checked markup. Ratings above 5 fill all stars, and ratings of 0 or less
        /// fill none.
        /// </summary>
        public static string UpdateStarText(int ratingNum)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string star_checked = "";
            string star_uncheck = "";
            string starText = "";
            int rating = ratingNum;
            // In reversed layout the two color markups swap and the count becomes 5 - ratingNum.
            // For example, a rating of 2 makes positions 1–3 the 0x66 color and 4–5 the 0xFF
            // color, so the two 0xFF stars sit at the end.
            if (DeviceInfo.Instance.IsReversed)
            {
                star_checked = " <color value='0x6629C5FF'>\uF072</color>";
                star_uncheck = " <color value='0xFF29C5FF'>\uF072</color>";
                rating = 5 - ratingNum;
            }
            else
            {
                star_checked = " <color value='0xFF29C5FF'>\uF072</color>";
                star_uncheck = " <color value='0x6629C5FF'>\uF072</color>";
            }

            for (int i = 1; i < 6; i++)
            {
                if (i <= rating)
                {
                    starText += star_checked;
                }
                else
                {
                    starText += star_uncheck;
                }

            }

            AppsLogger.Log("starText : " + starText, AppsLogger.LogLevel.LOG_ERROR);
            return starText;
        }

        /// <summary>
        /// Width divided by height as a float. A height of 0 gives infinity, or NaN when the width
        /// is also 0, rather than an exception.
        /// </summary>
        public static float GetScreenRatio(int screenWidth, int screenHight)
        {
            AppsLogger.Log("W ~~~ : " + screenWidth + " & H ~~~ : " + screenHight, AppsLogger.LogLevel.LOG_ERROR);
            return (float)screenWidth * 1.0f / (float)screenHight;
        }
        // VUI: To check whole message length
        public static string CheckWholeMsgByte(StringBuilder strBuild, int offsetByte = 0)
        {
            // The byte limit is the TTS maximum minus DETAIL_MORE_TTS_OFFSET, measured in UTF-8
            // bytes, not characters.
            int maxLength = VoiceGuideMgr.Instance.GetTtsMaxLength();
            AppsLogger.Log("maxLength = " + VoiceGuideMgr.Instance.GetTtsMaxLength() + ",strBuild.Length = " + strBuild.Length, AppsLogger.LogLevel.LOG_ERROR);

            int nMaxLen = maxLength - OSDDefines.DETAIL_MORE_TTS_OFFSET;
            byte[] bSize = Encoding.UTF8.GetBytes(strBuild.ToString());
            AppsLogger.Log("bSize.length: " + bSize.Length, AppsLogger.LogLevel.LOG_ERROR);
            // clip subString if Byte is overflow
            if (bSize.Length > nMaxLen)
            {
                AppsLogger.Log("return sub string", AppsLogger.LogLevel.LOG_ERROR);
                // offsetByte shortens the clip further, but only when the text is over the limit.
                // It must not exceed nMaxLen, or the array size is negative. The cut can fall
                // inside a multi-byte character, and the decoder then replaces the partial bytes.
                byte[] bSubString = new byte[nMaxLen-offsetByte];
                Array.Copy(bSize, bSubString, bSubString.Length);
                return Encoding.UTF8.GetString(bSubString);
            }

            // Under the limit, the text comes back unchanged after the round trip through UTF-8.
            return Encoding.UTF8.GetString(bSize);
        }
    }

}
