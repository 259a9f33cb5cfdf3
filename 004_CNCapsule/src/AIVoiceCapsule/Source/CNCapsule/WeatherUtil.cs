/*
 * Static helpers for the weather view. They convert 24-hour time strings to 12-hour form, turn
 * numeric wind, PM2.5 and UV readings into Chinese level labels, and build tables that map
 * condition codes, life-index codes and life-index levels to icon names or indicator resources.
 * Nothing is cached: each Init method and getIndexCode builds a new dictionary on every call, so
 * callers that look up often should keep the result. The tables chain together: getIndexCode's
 * codes are exactly the keys of InitIndexIcons, and the labels from GetPm25Description and
 * GetUvIndexDescription are the keys that GetPM25Icon and the UV table in InitLifeIndexDotIcons
 * expect.
 */
using System.Collections.Generic;
using Tizen.Applications;
using System;
using System.Globalization;

namespace Tizen.TV.Service.CNCapsule
{
    public static class WeatherUtil
    {
        #region Translate time from 24 hours to 12 hours
        /// <summary>
        /// Reads the first two characters as the hour and the next three as the rest, so input must
        /// be at least five characters, like "14:30"; shorter input throws, and anything after the
        /// fifth character is dropped. Hours 13-23 lose 12 and get the 下午 prefix, 12 keeps its
        /// value with 下午, and 00-11 stay as they are with 上午. For example, "14:30" gives "下午02:30"
        /// and "00:15" gives "上午00:15".
        /// </summary>
        public static string TransCNAMPMTime(string time)
        {
            // A non-numeric hour such as "ab" throws FormatException; InvariantCulture keeps
            // parsing independent of the device locale.
            int num = int.Parse(time.Substring(0, 2), CultureInfo.InvariantCulture);
            string extension = time.Substring(2, 3);
            string am = "上午";
            // 12 counts as afternoon but is not reduced, hence >= in this test and > in the inner
            // one.
            if (num >= 12)
            {
                if (num > 12)
                    num -= 12;
                am = "下午";
            }
            // D2 pads the hour back to two digits after the subtraction, so 14 becomes "02" rather
            // than "2".
            return string.Format("{0}{1:D2}{2}", am, num, extension);
        }

        /// <summary>
        /// Same conversion as TransCNAMPMTime, but with an am/pm suffix after a space: "09:05"
        /// gives "09:05 am", "12:00" gives "12:00 pm" and "23:45" gives "11:45 pm".
        /// </summary>
        public static string TransAMPMTime(string time)
        {
            int num = int.Parse(time.Substring(0, 2), CultureInfo.InvariantCulture);
            string extension = time.Substring(2, 3);
            string am = "am";
            if (num >= 12)
            {
                if (num > 12)
                    num -= 12;
                am = "pm";
            }
            return string.Format("{0:D2}{1} {2}", num, extension, am);
        }
        #endregion

        #region Update real-time weather info

        /// <summary>
        /// Maps a decimal reading to a wind-level label by half-open ranges, each running from its
        /// lower bound up to but not including the next. Because earlier branches already caught
        /// smaller values, only the upper bound decides. For example, "7.2" parses to 7.2, fails
        /// &lt; 5.5, passes &lt; 8 and returns "3-4级"; "40" falls through to "11-12级".
        /// </summary>
        public static string GetWindDescription(string index)
        {
            // An empty string returns an empty label; null is not caught here and makes
            // Double.Parse throw.
            if (index == "")
                return "";

            // Parsing uses a dot as the decimal separator whatever the device locale; negative
            // values land in the first branch.
            var level = Double.Parse(index, CultureInfo.InvariantCulture);
            if (level < 5.5)
                return "微风";
            else if (level >= 5.5 && level < 8)
                return "3-4级";
            else if (level >= 8 && level < 10.8)
                return "4-5级";
            else if (level >= 10.8 && level < 13.9)
                return "5-6级";
            else if (level >= 13.9 && level < 17.2)
                return "6-7级";
            else if (level >= 17.2 && level < 20.8)
                return "7-8级";
            else if (level >= 20.8 && level < 24.5)
                return "8-9级";
            else if (level >= 24.5 && level < 28.5)
                return "9-10级";
            else if (level >= 28.5 && level < 32.7)
                return "10-11级";
            else
                return "11-12级";
        }

        /// <summary>
        /// Maps an integer PM2.5 reading to an air-quality label, with bands below 50, 50-99,
        /// 100-149, 150-199, 200-299 and 300 or more; for example, "120" gives "轻度污染". Decimal
        /// input such as "35.5" is not an integer and makes int.Parse throw, and null throws too.
        /// </summary>
        public static string GetPm25Description(string index)
        {
            if (index == "")
                return "";

            var level = int.Parse(index, CultureInfo.InvariantCulture);
            if (level < 50)
                return "优";
            else if (level >= 50 && level < 100)
                return "良";
            else if (level >= 100 && level < 150)
                return "轻度污染";
            else if (level >= 150 && level < 200)
                return "中度污染";
            else if (level >= 200 && level < 300)
                return "重度污染";
            else
                return "严重污染";
        }

        /// <summary>
        /// Follows GetPm25Description: each of its six labels picks a coloured indicator resource
        /// (for example, "良" gives the green one), and any other string, including the empty label,
        /// returns an empty string.
        /// </summary>
        public static string GetPM25Icon(string value)
        {
            switch (value)
            {
                // The case strings must match GetPm25Description's returns character for
                // character; a label that differs falls through to the empty string.
                case "优":
                    return ResourceManager.WEATHER_INDICATOR_BLUE;
                case "良":
                    return ResourceManager.WEATHER_INDICATOR_GREEN;
                case "轻度污染":
                    return ResourceManager.WEATHER_INDICATOR_YELLOW;
                case "中度污染":
                    return ResourceManager.WEATHER_INDICATOR_ORANGE;
                case "重度污染":
                    return ResourceManager.WEATHER_INDICATOR_RED;
                case "严重污染":
                    return ResourceManager.WEATHER_INDICATOR_BROWN;
            }
            return "";
        }

        /// <summary>
        /// Maps an integer UV reading to a label, with bands below 5, 5-9, 10-14, 15-29 and 30 or
        /// more; for example, "12" gives "中等". Empty input returns an empty string, while null or
        /// decimals throw from int.Parse.
        /// </summary>
        public static string GetUvIndexDescription(string index)
        {
            if (index == "")
                return "";

            var level = int.Parse(index, CultureInfo.InvariantCulture);
            if (level < 5)
                return "最弱";
            else if (level >= 5 && level < 10)
                return "弱";
            else if (level >= 10 && level < 15)
                return "中等";
            else if (level >= 15 && level < 30)
                return "强";
            else
                return "很强";
        }
        #endregion

        #region Get Life Index Code
        /// <summary>
        /// Returns the code for a life-index name, or an empty string for an unknown name; for
        /// example, "运动" gives "016", which is a key of InitIndexIcons. The dictionary is rebuilt
        /// on every call, and Add throws on a duplicate name, so each name must appear once. A null
        /// name throws from ContainsKey.
        /// </summary>
        public static string getIndexCode(string strIndexName)
        {
            Dictionary<string, string> dict_index = new Dictionary<string, string>();
            dict_index.Add("洗车", "010");
            dict_index.Add("穿衣", "002");
            dict_index.Add("交通", "005");
            dict_index.Add("晾晒", "006");
            dict_index.Add("紫外线", "009");
            dict_index.Add("雨伞", "018");
            dict_index.Add("旅游", "015");
            dict_index.Add("舒适度", "012");
            dict_index.Add("运动", "016");
            dict_index.Add("过敏", "001");
            dict_index.Add("感冒", "004");
            dict_index.Add("空气污染扩散", "007");

            if (dict_index.ContainsKey(strIndexName))
            {
                return dict_index[strIndexName];
            }
            else
            {
                return "";
            }
        }
        #endregion

        #region Weather icon as per the condition code
        // there are other properties that we are not yet supported
        public static Dictionary<string, Dictionary<string, string>> InitWeatherIcons()
        {
            // Outer keys are condition-code strings, and the inner keys "day" and "night" pick the
            // icon name. Codes not listed, such as "6" or "9", are absent, so indexing with them
            // throws KeyNotFoundException and unknown codes need TryGetValue. Several codes share
            // icons: "15" and "21" both give icon_weather_rain, and many codes use one icon for
            // both day and night.
            return new Dictionary<string, Dictionary<string, string>>()
            {
                {
                    "0",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_sunny"},
                        {"night", "icon_weather_clear"}
                    }
                },
                {
                    "1",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_cloudy"},
                        {"night", "icon_weather_mostlyclear"}
                    }
                },
                {
                    "2",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_overcast"},
                        {"night", "icon_weather_overcast"}
                    }
                },
                {
                    "3",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_foggy"},
                        {"night", "icon_weather_foggy"}
                    }
                },
                {
                    "4",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_lightrain"},
                        {"night", "icon_weather_lightrain"}
                    }
                },
                {
                    "5",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_storm"},
                        {"night", "icon_weather_storm"}
                    }
                },
                {
                    "7",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_shower"},
                        {"night", "icon_weather_shower_night"}
                    }
                },
                {
                    "8",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_thundershower"},
                        {"night", "icon_weather_thundershower_night"}
                    }
                },
                {
                    "10",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_lightsnow"},
                        {"night", "icon_weather_lightsnow"}
                    }
                },
                {
                    "12",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_lightsnow"},
                        {"night", "icon_weather_lightsnow"}
                    }
                },
                {
                    "13",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_snow"},
                        {"night", "icon_weather_snow"}
                    }
                },
                {
                    "15",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_rain"},
                        {"night", "icon_weather_rain"}
                    }
                },
                {
                    "16",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_snowstorm"},
                        {"night", "icon_weather_snowstorm"}
                    }
                },
                {
                    "20",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_thundershowerwithhail"},
                        {"night", "icon_weather_thundershowerwithhail_night"}
                    }
                },
                {
                    "21",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_rain"},
                        {"night", "icon_weather_rain"}
                    }
                },
                {
                    "22",
                    new Dictionary<string, string>()
                    {
                        {"day", "icon_weather_sand"},
                        {"night", "icon_weather_sand"}
                    }
                }
            };
        }
        #endregion

        #region Weather Index Icon
        public static Dictionary<string, string> InitIndexIcons()
        {
            // Keys are the three-digit codes returned by getIndexCode, so an icon is found with
            // InitIndexIcons()[getIndexCode(name)]. An unknown name yields "", which is not a key,
            // so use TryGetValue there.
            return new Dictionary<string, string>()
            {
                {
                    "001",
                    "weather_icon_acrosthesia"
                },
                {
                    "002",
                    "weather_icon_dress"
                },
                {
                    "004",
                    "weather_icon_cold"
                },
                {
                    "005",
                    "weather_icon_transportation"
                },
                {
                    "006",
                    "weather_icon_sun_cure"
                },
                {
                    "007",
                    "weather_icon_air"
                },
                {
                    "009",
                    "weather_icon_uv"
                },
                {
                    "010",
                    "weather_icon_vehicle_cleaning"
                },
                {
                    "012",
                    "weather_icon_comfort"
                },
                {
                    "015",
                    "weather_icon_travel"
                },
                {
                    "016",
                    "weather_icon_movement"
                },
                {
                    "018",
                    "weather_icon_umbrella"
                },
            };
        }
        #endregion

        #region Indicator color
        public static Dictionary<string, Dictionary<string, string>> InitLifeIndexDotIcons()
        {
            // A two-level lookup: the outer key is a life-index name and the inner key its level
            // text, giving an indicator resource; for example, ["洗车"]["较不宜"] gives the orange
            // indicator. Names must match exactly: the UV entry is keyed "紫外线强度", not the "紫外线"
            // used by getIndexCode, and its inner keys are the labels GetUvIndexDescription
            // returns. The same level text can map to different colours under different names; for
            // example, "易发" is yellow under "过敏" but orange under "感冒".
            return new Dictionary<string, Dictionary<string, string>>()
            {
                {
                    "晾晒",
                    new Dictionary<string, string>()
                    {
                        {"极适宜", ResourceManager.WEATHER_INDICATOR_BLUE},
                        {"适宜", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"基本适宜", ResourceManager.WEATHER_INDICATOR_YELLOW},
                        {"不太适宜", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"不宜", ResourceManager.WEATHER_INDICATOR_RED}
                    }
                },
                {
                    "洗车",
                    new Dictionary<string, string>()
                    {
                        {"适宜", ResourceManager.WEATHER_INDICATOR_BLUE},
                        {"较适宜", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"较不宜", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"不宜", ResourceManager.WEATHER_INDICATOR_RED}
                    }
                },
                {
                    "交通",
                    new Dictionary<string, string>()
                    {
                        {"较好", ResourceManager.WEATHER_INDICATOR_BLUE},
                        {"良好", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"一般", ResourceManager.WEATHER_INDICATOR_YELLOW},
                        {"较差", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"很差", ResourceManager.WEATHER_INDICATOR_RED}
                    }
                },
                {
                    "舒适度",
                    new Dictionary<string, string>()
                    {
                        {"舒适", ResourceManager.WEATHER_INDICATOR_BLUE},
                        {"较舒适", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"较不舒适", ResourceManager.WEATHER_INDICATOR_YELLOW},
                        {"很不舒适", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"极不舒适", ResourceManager.WEATHER_INDICATOR_RED},
                    }
                },
                {
                    "穿衣",
                    new Dictionary<string, string>()
                    {
                        {"寒冷", ResourceManager.WEATHER_INDICATOR_RED},
                        {"冷", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"较冷", ResourceManager.WEATHER_INDICATOR_YELLOW},
                        {"较舒适", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"舒适", ResourceManager.WEATHER_INDICATOR_BLUE},
                        {"热", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"炎热", ResourceManager.WEATHER_INDICATOR_RED},
                    }
                },
                {
                    "雨伞",
                    new Dictionary<string, string>()
                    {
                        {"不带伞", ResourceManager.WEATHER_INDICATOR_BLUE},
                        {"带伞", ResourceManager.WEATHER_INDICATOR_RED}
                    }
                },
                {
                    "运动",
                    new Dictionary<string, string>()
                    {
                        {"较不宜", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"较适宜", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"适宜", ResourceManager.WEATHER_INDICATOR_BLUE},
                    }
                },
                {
                    "旅游",
                    new Dictionary<string, string>()
                    {
                        {"较不宜", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"一般", ResourceManager.WEATHER_INDICATOR_YELLOW},
                        {"较适宜", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"适宜", ResourceManager.WEATHER_INDICATOR_BLUE},
                    }
                },
                {
                    "紫外线强度",
                    new Dictionary<string, string>()
                    {
                        {"最弱", ResourceManager.WEATHER_INDICATOR_BLUE},
                        {"弱", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"中等", ResourceManager.WEATHER_INDICATOR_YELLOW},
                        {"强", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"很强", ResourceManager.WEATHER_INDICATOR_RED},
                    }
                },
                {
                    "空气污染扩散",
                    new Dictionary<string, string>()
                    {
                        {"优", ResourceManager.WEATHER_INDICATOR_BLUE},
                        {"良", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"中", ResourceManager.WEATHER_INDICATOR_YELLOW},
                        {"较差", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"很差", ResourceManager.WEATHER_INDICATOR_RED},
                    }
                },
                {
                    "感冒",
                    new Dictionary<string, string>()
                    {
                        {"少发", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"较易发", ResourceManager.WEATHER_INDICATOR_YELLOW},
                        {"易发", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"极易发", ResourceManager.WEATHER_INDICATOR_RED}
                    }
                },
                {
                    "过敏",
                    new Dictionary<string, string>()
                    {
                        {"极不易发", ResourceManager.WEATHER_INDICATOR_BLUE},
                        {"不易发", ResourceManager.WEATHER_INDICATOR_GREEN},
                        {"易发", ResourceManager.WEATHER_INDICATOR_YELLOW},
                        {"较易发", ResourceManager.WEATHER_INDICATOR_ORANGE},
                        {"极易发", ResourceManager.WEATHER_INDICATOR_RED}
                    }
                }
            };
        }
        #endregion
    }
}
