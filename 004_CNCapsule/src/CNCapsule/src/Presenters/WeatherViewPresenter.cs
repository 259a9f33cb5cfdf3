/*
 * Turns the current voice-query payload in DataManager.Instance.JIflytekData (params location,
 * date, and optional condition and value) into display fields and a spoken response string for
 * weather views. Each public Get…Data method first calls GetWeatherData, which reads the query
 * params, reloads the icon tables and asks WeatherAdapter for forecast JSON, falling back to a
 * default location on BAD_REQUEST. It then pulls pieces of rsp.list[0] (forecast, forecast_weekly,
 * forecast24h, forecast_index) into the public string and ArrayList properties and builds
 * response. All state lives on the single Instance, so each call overwrites fields set by the
 * previous one, and callers read the properties after the call returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    internal class WeatherViewPresenter
    {
        /// <summary>
        /// Single shared presenter; the constructor is private, so all views read and write this
        /// one instance's fields.
        /// </summary>
        public static readonly WeatherViewPresenter Instance = new WeatherViewPresenter();

        /// <summary>
        /// SUCCESS means JWeatherData holds data for the requested location. DEFAULT_LOCATION means
        /// GetWeatherData has already loaded fallback data and written strLocation and response,
        /// and the callers skip their own parsing. FAILED comes from an adapter ERROR or a caught
        /// exception.
        /// </summary>
        public enum ResultType
        {
            SUCCESS = 0,
            DEFAULT_LOCATION,
            FAILED
        }
        /// <summary>
        /// Keyed by weather_code, then by "day" or "night", giving an icon base name. It is
        /// reloaded by InitWeatherIcon on every GetWeatherData call.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> WeatherIcons { get; set; }
        /// <summary>
        /// Keyed by the trimmed index name from ParseLifeIndex, then by index_level, giving a dot
        /// icon name.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> LifeIndexDotIcons { get; set; }
        /// <summary>
        /// Keyed by index_code, giving the base file name of the life-index icon.
        /// </summary>
        private Dictionary<string, string> LifeIndexIcons { get; set; }
        /// <summary>
        /// Set only in GetWeatherData; GetLifeIndexDescription and GetWeatherFutureData read
        /// JData["params"] from it, so GetWeatherData must run first.
        /// </summary>
        private JsonData JData { get; set; }
        private JsonData JWeatherData { get; set; }
        /// <summary>
        /// Holds different things at different times: usually the current-day forecast object, but
        /// the forecast_weekly array inside GetLifeIndexData. Get24HWeatherIcon and the Parse
        /// methods read fields such as sunrise from it, so it must point at the forecast object
        /// when they run.
        /// </summary>
        private JsonData JForecast { get; set; }
        private JsonData JForecast24h { get; set; }
        private JsonData JForecastWeek { get; set; }
        private JsonData JForecastIndex { get; set; }
        public string strQueryLocation { get; set; }
        public string strQueryDate { get; set; }
        /// <summary>
        /// Only assigned when the payload has a condition, so otherwise it keeps whatever an
        /// earlier call stored (null before any).
        /// </summary>
        public string strQueryCondition { get; set; }
        public string strPM25Title { get; set; }
        public string strPM25Desc { get; set; }
        public string strPM25Value { get; set; }
        public string strPM25Icon { get; set; }
        public string strWeekDay { get; set; }
        public string strDate { get; set; }
        public string strLocation { get; set; }
        public string strImageUrl { get; set; }
        public string strWeaherDiscription { get; set; }
        public string strTemperatureNow { get; set; }
        public string strTemperatureMax { get; set; }
        public string strTemperatureMin { get; set; }
        public string strSpecialName { get; set; }
        public string strSpecialValue { get; set; }
        public string strSpecialValueDesc { get; set; }
        /// <summary>
        /// One dictionary per day, with keys weekday, day, date, images, imagel, temperature_max,
        /// temperature_min and weather_phrase; filled by ParseWeekWeather.
        /// </summary>
        public ArrayList WeekWeather { get; set; }
        /// <summary>
        /// Six dictionaries (time, image, temperature) built by Parse24HWeather.
        /// </summary>
        public ArrayList Future24HWeather { get; set; }
        /// <summary>
        /// Seven dictionaries (value, sign, name) in the fixed order built by ParseWeatherIndex.
        /// </summary>
        public ArrayList WeatherIndex { get; set; }
        /// <summary>
        /// Maps the first ten characters of each forecast_index date_time to that day's list of
        /// index dictionaries.
        /// </summary>
        private Dictionary<string, ArrayList> LifeIndexForecast { get; set; }
        /// <summary>
        /// The index list chosen for one day by GetLifeIndexDescription; each item has code, name,
        /// value, level, desc, icon and dot_icon.
        /// </summary>
        public ArrayList LifeIndex { get; set; }
        /// <summary>
        /// Spoken or displayed answer text. GetWeatherTodayData(true) appends to it instead of
        /// replacing it.
        /// </summary>
        public string response { get; set; }
        /// <summary>
        /// Description of one chosen life index; reset to "" at the start of each
        /// GetLifeIndexDescription call.
        /// </summary>
        private string strLifeIndexDesc { get; set; }
        /// <summary>
        /// Date wording for the life-index answer: a month-day string, or one of the relative-day
        /// words set by GetDateDescription.
        /// </summary>
        private string strLifeIndexDateDesc { get; set; }


        private WeatherViewPresenter()
        {
            LifeIndex = null;
        }

        /// <summary>
        /// Finds the queried date among the weekly forecast entries to fill strLocation, strDate
        /// and strWeekDay, then chooses one of four response texts. The choice depends on no-screen
        /// mode and on whether GetLifeIndexDescription found index data for that date.
        /// </summary>
        public ResultType GetLifeIndexData()
        {
            try
            {
                // Matched against the first ten characters of each date_time, so the param must
                // use the same leading date layout as the forecast data.
                string strIndexDate = DataManager.Instance.JIflytekData["params"]["date"].ToString();
                Logger.Log(strIndexDate);
                ResultType ret = GetWeatherData();
                if (ret == ResultType.SUCCESS)
                {
                    int nFcIndex = 0;
                    // JForecast temporarily holds the weekly array here. After the loop, nFcIndex
                    // is the position of the matching entry, or the array's Count when nothing
                    // matched.
                    JForecast = JWeatherData["rsp"]["list"][0]["forecast_weekly"];
                    Logger.Log(JForecast.ToString());
                    bool bFindFutureDay = true;
                    foreach (JsonData item in JForecast)
                    {
                        if (strIndexDate == item["date_time"].ToString().Substring(0, 10))
                        {
                            bFindFutureDay = false;
                            break;
                        }
                        nFcIndex += 1;
                    }
                    // No weekly entry matched, so the header fields come from the current-day
                    // forecast object, and JForecast is reset to that object.
                    if (bFindFutureDay)
                    {
                        JForecast = JWeatherData["rsp"]["list"][0]["forecast"];
                        strLocation = JForecast["location"].ToString();
                        strDate = GetFormateDate(JForecast["date_time"].ToString());
                        strWeekDay = JForecast["day_of_week"].ToString();
                    }
                    else
                    {
                        // Weekly entries are not read for a location, so the name always comes
                        // from the current-day forecast.
                        strLocation = JWeatherData["rsp"]["list"][0]["forecast"]["location"].ToString();
                        strDate = GetFormateDate(JForecast[nFcIndex]["date_time"].ToString());
                        strWeekDay = JForecast[nFcIndex]["day_of_week"].ToString();
                    }
                    // In no-screen mode the index description itself must be spoken. With a
                    // screen, the text points at the shown information and includes the
                    // description only when the date was found. A false result from
                    // GetLifeIndexDescription means the first day's index was used or an exception
                    // occurred.
                    if (TVStatusGetter.Instance.IsNoScreenMode())
                    {
                        if (GetLifeIndexDescription())
                        {
                            response = strLifeIndexDesc;
                        }
                        else
                        {
                            response = "我现在只能查询五天内的天气指数, " + $"为您提供{strLocation}今天的天气指数信息。今天" + strLifeIndexDesc;
                        }
                    }
                    else
                    {
                        if (GetLifeIndexDescription())
                        {
                            response = "以上是" + $"{strLifeIndexDateDesc}{strLocation}的天气指数信息。" + strLifeIndexDesc;
                        }
                        else
                        {
                            response = "我现在只能查询五天内的天气指数, " + $"为您展示{strLocation}今天的天气指数信息。";
                        }
                    }
                }
                // On DEFAULT_LOCATION, the response written by GetWeatherData is kept unchanged.
                return ret;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return ResultType.FAILED;
            }
        }

        /// <summary>
        /// Loads the query params and weather JSON shared by every public entry point. Only ERROR
        /// and BAD_REQUEST are handled specially; any other adapter result is treated as success.
        /// </summary>
        private ResultType GetWeatherData()
        {
            try
            {
                JData = DataManager.Instance.JIflytekData;
                strQueryLocation = JData["params"]["location"].ToString();
                strQueryDate = JData["params"]["date"].ToString();
                // The condition key is optional; only ParseSpecialMoment reads it.
                if (JData["params"].ContainsKey("condition"))
                {
                    strQueryCondition = JData["params"]["condition"].ToString();
                }
                // Icon tables are reloaded before any parsing, since Get24HWeatherIcon,
                // GetWeekWeatherIcon and ParseLifeIndex index into them.
                InitWeatherIcon();
                WeatherAdapter.ResponseType ret = WeatherAdapter.Instance.RequestWeatherData(strQueryLocation);
                if (ret == WeatherAdapter.ResponseType.ERROR)
                {
                    Logger.Log("error");
                    return ResultType.FAILED;
                }
                // The requested place was rejected, so the data is requested again with an empty
                // location. The forecast location is then read from whatever WeatherAdapter now
                // holds. The response says the requested place cannot be queried and offers
                // today's weather for that location.
                if (ret == WeatherAdapter.ResponseType.BAD_REQUEST)
                {
                    Logger.Log("get weather data with default location");
                    WeatherAdapter.Instance.RequestWeatherData("");
                    JWeatherData = WeatherAdapter.Instance.JWeatherData;
                    Logger.Log(JWeatherData.ToString());
                    JForecast = JWeatherData["rsp"]["list"][0]["forecast"];
                    strLocation = JForecast["location"].ToString();
                    response = "我现在还不能查询" + $"{strQueryLocation}的天气, 为您提供{strLocation}今天的天气信息。";
                    return ResultType.DEFAULT_LOCATION;
                }
                JWeatherData = WeatherAdapter.Instance.JWeatherData;
                return ResultType.SUCCESS;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return ResultType.FAILED;
            }
        }

        /// <summary>
        /// Turns the queried date's position in forecast_index into a relative-day word: position
        /// 0, 1 and 2 give 今天, 明天 and 后天. Any later position, or no match (position equals Count),
        /// leaves the month-day text set earlier by GetLifeIndexDescription.
        /// </summary>
        private void GetDateDescription()
        {
            try
            {
                string strDate = DataManager.Instance.JIflytekData["params"]["date"].ToString();
                Logger.Log(strDate);
                int nFcIndex = 0;
                // JForecastIndex is assigned in GetLifeIndexDescription just before this method is
                // called.
                foreach (JsonData item in JForecastIndex)
                {
                    if (strDate == item["date_time"].ToString().Substring(0, 10))
                    {
                        break;
                    }
                    nFcIndex += 1;
                }
                if (nFcIndex == 0)
                {
                    strLifeIndexDateDesc = "今天";
                }
                else if (nFcIndex == 1)
                {
                    strLifeIndexDateDesc = "明天";
                }
                else if (nFcIndex == 2)
                {
                    strLifeIndexDateDesc = "后天";
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Picks one life-index description at random. First pass: items whose level equals the
        /// reference level listed for their code, plus code 002 at level 7. If none qualify, second
        /// pass: every item except codes 004, 010, 016 and 018.
        /// </summary>
        private void GetRandomIndexDescription()
        {
            ArrayList lifeIndex = new ArrayList();
            ArrayList lifeItems = LifeIndex;
            // Reference level per index code. A code missing from this table makes the lookup
            // throw KeyNotFoundException; the caller GetLifeIndexDescription catches it and
            // returns false.
            Dictionary<string, string> dictReferLevel = new Dictionary<string, string>()
            {
                ["001"] = "5",
                ["012"] = "5",
                ["002"] = "1",
                ["004"] = "4",
                ["005"] = "5",
                ["006"] = "5",
                ["007"] = "5",
                ["015"] = "4",
                ["009"] = "5",
                ["010"] = "4",
                ["016"] = "3",
                ["018"] = "2"
            };
            // For example, an item with code 015 qualifies only when its level is "4"; an item
            // with code 002 qualifies at level "1" or "7".
            foreach (Dictionary<string, string> item in lifeItems)
            {
                if (item["code"] == "002" && item["level"] == "7")
                {
                    lifeIndex.Add(item["desc"]);
                }
                else if (dictReferLevel[item["code"]] == item["level"])
                {
                    lifeIndex.Add(item["desc"]);
                }
            }
            if (lifeIndex.Count == 0)
            {
                foreach (Dictionary<string, string> item in lifeItems)
                {
                    if (item["code"] == "004" || item["code"] == "010" || item["code"] == "016" || item["code"] == "018")
                    {
                        continue;
                    }
                    lifeIndex.Add(item["desc"]);
                }
            }
            // When no item qualifies in either pass, Next(0) returns 0 and indexing the empty list
            // throws ArgumentOutOfRangeException, which the caller catches. In that case
            // strLifeIndexDesc stays "".
            Random rand = new Random();
            strLifeIndexDesc = lifeIndex[rand.Next(lifeIndex.Count)].ToString();
        }

        /// <summary>
        /// Selects the index list for the queried date and sets strLifeIndexDesc and
        /// strLifeIndexDateDesc. Returns true when the date exists in forecast_index, and false
        /// when the first day's list was used instead or an exception occurred. Reads JWeatherData
        /// and JData, so GetWeatherData must have run.
        /// </summary>
        private bool GetLifeIndexDescription()
        {
            try
            {
                Logger.Log("");
                strLifeIndexDesc = "";
                // Default wording is the requested date as month-day text; GetDateDescription may
                // replace it only when the date is found.
                strLifeIndexDateDesc = GetFullDate(DataManager.Instance.JIflytekData["params"]["date"].ToString());
                string strDate = DataManager.Instance.JIflytekData["params"]["date"].ToString();
                JForecastIndex = JWeatherData["rsp"]["list"][0]["forecast_index"];
                // Rebuilds LifeIndexForecast, which the date lookups below depend on.
                ParseLifeIndex();
                bool bIsSameDay = true;
                // The fallback uses the first forecast_index day, but strLifeIndexDateDesc still
                // names the requested date.
                if (!LifeIndexForecast.ContainsKey(strDate))
                {
                    Logger.Log("invalid date, set today index");
                    LifeIndex = LifeIndexForecast[JForecastIndex[0]["date_time"].ToString().Substring(0, 10)];
                    bIsSameDay = false;
                }
                else
                {
                    LifeIndex = LifeIndexForecast[strDate];
                    GetDateDescription();
                }
                // A value param names one specific index. WeatherUtil.getIndexCode maps it to a
                // code, and an empty result falls back to a random pick. If the code matches no
                // item, strLifeIndexDesc stays "". If several items match, the last one wins.
                if (JData["params"].ContainsKey("value"))
                {
                    string indexCode = WeatherUtil.getIndexCode(JData["params"]["value"].ToString());
                    if (indexCode != "")
                    {
                        foreach (Dictionary<string, string> item in LifeIndex)
                        {
                            if (item["code"] == indexCode)
                            {
                                strLifeIndexDesc = item["desc"];
                            }
                        }
                    }
                    else
                    {
                        GetRandomIndexDescription();
                    }
                }
                else
                {
                    GetRandomIndexDescription();
                }
                return bIsSameDay;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Fills WeekWeather and the header fields from the current forecast plus forecast_weekly.
        /// With a screen, the response is a short seven-day sentence; in no-screen mode it is
        /// replaced by the spoken per-day list.
        /// </summary>
        public ResultType GetWeatherWeekData()
        {
            try
            {
                ResultType ret = GetWeatherData();
                if (ret == ResultType.SUCCESS)
                {
                    JForecast = JWeatherData["rsp"]["list"][0]["forecast"];
                    JForecastWeek = JWeatherData["rsp"]["list"][0]["forecast_weekly"];
                    ParseWeekWeather();
                    strLocation = JForecast["location"].ToString();
                    strWeekDay = JForecast["day_of_week"].ToString();
                    strDate = GetFullDate(JForecast["date_time"].ToString());
                    response = "以上是未来七天" + $"{strLocation}的天气";
                    if (TVStatusGetter.Instance.IsNoScreenMode())
                    {
                        response = GetNoScreenResponse();
                    }
                }
                return ret;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return ResultType.FAILED;
            }
        }

        /// <summary>
        /// Concatenates one clause per WeekWeather entry; for example, weekday 周一, phrase X, min 3
        /// and max 10 give "周一,X,3到10度,". A trailing comma remains. An exception partway returns
        /// the clauses built so far.
        /// </summary>
        private string GetNoScreenResponse()
        {
            string str = "";
            try
            {
                foreach (Dictionary<string, string> item in WeekWeather)
                {
                    str += string.Format("{0},{1},{2}到{3}度,", item["weekday"], item["weather_phrase"], item["temperature_min"], item["temperature_max"]);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
            return str;
        }

        /// <summary>
        /// When exception is true, nothing is fetched and the JWeatherData already loaded is
        /// reused, such as the default-location data stored on BAD_REQUEST. The summary is then
        /// appended to the existing response, and only in no-screen mode.
        /// </summary>
        public ResultType GetWeatherTodayData(bool exception)
        {
            try
            {
                ResultType ret = ResultType.SUCCESS;
                if (!exception)
                {
                    ret = GetWeatherData();
                }
                if (ret == ResultType.SUCCESS)
                {
                    // JForecast and JForecast24h must both be set before Get24HWeatherIcon and
                    // Parse24HWeather, which read sunrise, sunset and the hourly entries.
                    JForecast = JWeatherData["rsp"]["list"][0]["forecast"];
                    JForecast24h = JWeatherData["rsp"]["list"][0]["forecast24h"];
                    strDate = GetFullDate(JForecast["date_time"].ToString());
                    strLocation = JForecast["location"].ToString();
                    string strPM25 = JWeatherData["rsp"]["list"][0]["forecast"]["air_clearity"].ToString();
                    strPM25Title = "PM 2.5";
                    strPM25Desc = WeatherUtil.GetPm25Description(strPM25);
                    strPM25Value = strPM25;
                    strWeekDay = JForecast["day_of_week"].ToString();
                    // The main icon uses the hour of forecast24h entry 0 to choose the day or
                    // night variant.
                    strImageUrl = Get24HWeatherIcon(JForecast["weather_code"].ToString(), "l", 0);
                    strPM25Icon = WeatherUtil.GetPM25Icon(strPM25Desc);
                    strWeaherDiscription = JForecast["weather_phrase"].ToString();
                    strTemperatureNow = JForecast["temperature"].ToString();
                    strTemperatureMax = JForecast["temperature_max"].ToString();
                    strTemperatureMin = JForecast["temperature_min"].ToString();
                    Parse24HWeather();
                    ParseWeatherIndex();
                    // The return value is ignored here; only strLifeIndexDesc is used, and it is
                    // "" if index selection failed.
                    GetLifeIndexDescription();
                    // The sentence is built as 今天 + location + phrase + "," + min到max度。 followed
                    // by the index description; for example, min 3 and max 10 give "3到10度。".
                    string temp = "今天" + $"{strLocation}{strWeaherDiscription}," + $"{strTemperatureMin}到{strTemperatureMax}度。" + strLifeIndexDesc;
                    if (!exception)
                    {
                        response = temp;
                    }
                    else if (TVStatusGetter.Instance.IsNoScreenMode())
                    {
                        response += temp;
                    }
                }
                return ret;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return ResultType.FAILED;
            }
        }

        /// <summary>
        /// Fills the date header and asks ParseSpecialMoment for the sunrise or sunset time named
        /// in the condition param.
        /// </summary>
        public ResultType GetWeatherSpecialMomentData()
        {
            try
            {
                ResultType ret = GetWeatherData();
                if (ret == ResultType.SUCCESS)
                {
                    JForecast = JWeatherData["rsp"]["list"][0]["forecast"];
                    strDate = GetFullDate(JForecast["date_time"].ToString());
                    strLocation = JForecast["location"].ToString();
                    strWeekDay = JForecast["day_of_week"].ToString();
                    ParseSpecialMoment();
                    // If the condition matched neither keyword or was absent, strSpecialName and
                    // strSpecialValueDesc keep values from an earlier call.
                    response = "今天" + $"{strLocation}的{strSpecialName}是{strSpecialValueDesc}";
                }
                return ret;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return ResultType.FAILED;
            }
        }

        /// <summary>
        /// Looks up the weather phrase for the queried date in WeekWeather, then adds the
        /// life-index description for that date. If no entry matches, the phrase is left empty.
        /// </summary>
        public ResultType GetWeatherFutureData()
        {
            try
            {
                ResultType ret = GetWeatherData();
                if (ret == ResultType.SUCCESS)
                {
                    JForecast = JWeatherData["rsp"]["list"][0]["forecast"];
                    JForecastWeek = JWeatherData["rsp"]["list"][0]["forecast_weekly"];
                    strQueryDate = JData["params"]["date"].ToString();
                    strLocation = JForecast["location"].ToString();
                    ParseWeekWeather();
                    string strWeatherPhrase = "";
                    ArrayList items = WeekWeather;
                    Logger.Log("items size " + items.Count);
                    foreach (Dictionary<string, string> item in items)
                    {
                        // Both sides are month-day text from GetFormateDate, so only month and day
                        // are compared, not the year.
                        if (GetFormateDate(strQueryDate) == item["date"])
                        {
                            strWeatherPhrase = item["weather_phrase"];
                            break;
                        }
                    }
                    // Sets strLifeIndexDateDesc, which opens the sentence below.
                    GetLifeIndexDescription();
                    response = $"{strLifeIndexDateDesc}{strLocation}{strWeatherPhrase}。 {strLifeIndexDesc}";
                }
                return ret;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return ResultType.FAILED;
            }
        }

        /// <summary>
        /// Entry 0 comes from the current-day forecast object, followed by one entry per
        /// forecast_weekly element, so WeekWeather holds the weekly Count + 1 entries. An exception
        /// partway leaves a partial list, and the error is logged.
        /// </summary>
        private void ParseWeekWeather()
        {
            try
            {
                WeekWeather = new ArrayList();
                Dictionary<string, string> dictWeatherItem = new Dictionary<string, string>();
                // Replaces 星期 with 周 in weekday names, so 星期一 becomes 周一.
                dictWeatherItem["weekday"] = JForecast["day_of_week"].ToString().Replace("星期", "周");
                // Parsing as int drops a leading zero, so characters 8–9 "05" become "5".
                dictWeatherItem["day"] = int.Parse(JForecast["date_time"].ToString().Substring(8, 2), CultureInfo.InvariantCulture).ToString();
                dictWeatherItem["date"] = GetFormateDate(JForecast["date_time"].ToString());
                // Weekly icons always use the day variant; only the 24-hour icons switch between
                // day and night.
                dictWeatherItem["images"] = GetWeekWeatherIcon(JForecast["weather_code"].ToString(), "s");
                dictWeatherItem["imagel"] = GetWeekWeatherIcon(JForecast["weather_code"].ToString(), "l");
                dictWeatherItem["temperature_max"] = JForecast["temperature_max"].ToString();
                dictWeatherItem["temperature_min"] = JForecast["temperature_min"].ToString();
                dictWeatherItem["weather_phrase"] = JForecast["weather_phrase"].ToString();
                WeekWeather.Add(dictWeatherItem);
                for (int i = 0; i < JForecastWeek.Count; i++)
                {
                    Dictionary<string, string> dictFutureWeatherItem = new Dictionary<string, string>();
                    dictFutureWeatherItem["weekday"] = JForecastWeek[i]["day_of_week"].ToString().Replace("星期", "周");
                    dictFutureWeatherItem["day"] = int.Parse(JForecastWeek[i]["date_time"].ToString().Substring(8, 2), CultureInfo.InvariantCulture).ToString();
                    dictFutureWeatherItem["date"] = GetFormateDate(JForecastWeek[i]["date_time"].ToString());
                    dictFutureWeatherItem["images"] = GetWeekWeatherIcon(JForecastWeek[i]["weather_code"].ToString(), "s");
                    dictFutureWeatherItem["imagel"] = GetWeekWeatherIcon(JForecastWeek[i]["weather_code"].ToString(), "l");
                    dictFutureWeatherItem["temperature_max"] = JForecastWeek[i]["temperature_max"].ToString();
                    dictFutureWeatherItem["temperature_min"] = JForecastWeek[i]["temperature_min"].ToString();
                    dictFutureWeatherItem["weather_phrase"] = JForecastWeek[i]["weather_phrase"].ToString();
                    WeekWeather.Add(dictFutureWeatherItem);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Takes six hourly samples at indices 1, 4, 7, 10, 13 and 16, so forecast24h needs at
        /// least 17 entries. With fewer, the list stops early and the exception is logged.
        /// </summary>
        private void Parse24HWeather()
        {
            try
            {
                Future24HWeather = new ArrayList();
                for (int i = 0; i < 6; i++)
                {
                    Dictionary<string, string> dictFuture24HWeatherItem = new Dictionary<string, string>();
                    dictFuture24HWeatherItem["time"] = GetFormateTime(JForecast24h[i * 3 + 1]["date_time"].ToString());
                    dictFuture24HWeatherItem["image"] = Get24HWeatherIcon(JForecast24h[i * 3 + 1]["weather_code"].ToString(), "s", i * 3 + 1);
                    dictFuture24HWeatherItem["temperature"] = JForecast24h[i * 3 + 1]["temperature"].ToString();
                    Future24HWeather.Add(dictFuture24HWeatherItem);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Builds the seven detail tiles in display order: PM 2.5, wind, UV, snow, precipitation,
        /// humidity and pressure. Wind and UV values pass through WeatherUtil descriptions, while
        /// the others use the raw value with a fixed or data-supplied unit sign.
        /// </summary>
        private void ParseWeatherIndex()
        {
            try
            {
                WeatherIndex = new ArrayList();
                Dictionary<string, string> dictIndex;
                dictIndex = new Dictionary<string, string>();
                dictIndex["value"] = JForecast["air_clearity"].ToString();
                dictIndex["sign"] = "μg/m³";
                dictIndex["name"] = "PM 2.5";
                WeatherIndex.Add(dictIndex);
                dictIndex = new Dictionary<string, string>();
                dictIndex["value"] = WeatherUtil.GetWindDescription(JForecast["wind"].ToString());
                dictIndex["sign"] = "";
                dictIndex["name"] = "风力";
                WeatherIndex.Add(dictIndex);
                dictIndex = new Dictionary<string, string>();
                dictIndex["value"] = WeatherUtil.GetUvIndexDescription(JForecast["uv_index"].ToString());
                dictIndex["sign"] = "";
                dictIndex["name"] = "紫外线";
                WeatherIndex.Add(dictIndex);
                dictIndex = new Dictionary<string, string>();
                dictIndex["value"] = JForecast["snow_precipitation"].ToString();
                dictIndex["sign"] = JForecast["snow_precipitation_sign"].ToString();
                dictIndex["name"] = "降雪量";
                WeatherIndex.Add(dictIndex);
                dictIndex = new Dictionary<string, string>();
                dictIndex["value"] = JForecast["precipitation"].ToString();
                dictIndex["sign"] = JForecast["precipitation_sign"].ToString();
                dictIndex["name"] = "降水量";
                WeatherIndex.Add(dictIndex);
                dictIndex = new Dictionary<string, string>();
                dictIndex["value"] = JForecast["relative_humidity"].ToString();
                dictIndex["sign"] = "%";
                dictIndex["name"] = "湿度";
                WeatherIndex.Add(dictIndex);
                dictIndex = new Dictionary<string, string>();
                dictIndex["value"] = JForecast["pressure"].ToString();
                dictIndex["sign"] = JForecast["pressure_sign"].ToString();
                dictIndex["name"] = "气压";
                WeatherIndex.Add(dictIndex);
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Checks for 日出 before 日落. A null strQueryCondition throws NullReferenceException, which
        /// is caught and logged, leaving the special fields unchanged.
        /// </summary>
        private void ParseSpecialMoment()
        {
            try
            {
                if (strQueryCondition.Contains("日出"))
                {
                    strSpecialName = "日出";
                    // Characters 11–15 of date_time are the HH:mm part, which is converted into
                    // two time wordings.
                    strSpecialValue = WeatherUtil.TransAMPMTime(JForecast["sunrise"].ToString().Substring(11, 5));
                    strSpecialValueDesc = WeatherUtil.TransCNAMPMTime(JForecast["sunrise"].ToString().Substring(11, 5));
                }
                else if (strQueryCondition.Contains("日落"))
                {
                    strSpecialName = "日落";
                    strSpecialValue = WeatherUtil.TransAMPMTime(JForecast["sunset"].ToString().Substring(11, 5));
                    strSpecialValueDesc = WeatherUtil.TransCNAMPMTime(JForecast["sunset"].ToString().Substring(11, 5));
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Builds LifeIndexForecast from forecast_index, one list per day. A code missing from
        /// LifeIndexIcons throws KeyNotFoundException, which stops the remaining parsing, is caught
        /// and logged. A repeated date key overwrites the earlier list.
        /// </summary>
        private void ParseLifeIndex()
        {
            try
            {
                LifeIndexForecast = new Dictionary<string, ArrayList>();
                foreach (JsonData fcItem in JForecastIndex)
                {
                    ArrayList lifeIndex = new ArrayList();
                    foreach (JsonData item in fcItem["index_list"])
                    {
                        Dictionary<string, string> dictItem = new Dictionary<string, string>();
                        dictItem["code"] = item["index_code"].ToString();
                        // Keeps the text before the first 指数, so 紫外线指数 becomes 紫外线; this trimmed
                        // name is also the lookup key for the dot icons.
                        dictItem["name"] = item["index_name"].ToString().Split("指数")[0];
                        if (dictItem["name"] == "空气污染扩散条件")
                        {
                            dictItem["name"] = dictItem["name"].Split("条件")[0];
                        }
                        dictItem["value"] = item["index_level"].ToString();
                        dictItem["level"] = item["index_level_code"].ToString();
                        dictItem["desc"] = item["index_desc"].ToString();
                        dictItem["icon"] = ResourceManager.RESOURCE_PATH + "weather/weather_index_icon/" + LifeIndexIcons[dictItem["code"]] + ".png";
                        // Both the name and its index_level must be present in the table;
                        // otherwise dot_icon is "", so the key always exists.
                        if (LifeIndexDotIcons.ContainsKey(dictItem["name"]) && LifeIndexDotIcons[dictItem["name"]].ContainsKey(item["index_level"].ToString()))
                        {
                            dictItem["dot_icon"] = LifeIndexDotIcons[dictItem["name"]][item["index_level"].ToString()];
                        }
                        else
                        {
                            dictItem["dot_icon"] = "";
                        }
                        lifeIndex.Add(dictItem);
                    }
                    LifeIndexForecast[fcItem["date_time"].ToString().Substring(0, 10)] = lifeIndex;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Returns characters 11–15, the HH:mm part of a date_time string.
        /// </summary>
        private string GetFormateTime(string dateTime)
        {
            return dateTime.Substring(11, 5);
        }

        /// <summary>
        /// Reads month characters 5–6 and day characters 8–9 as integers; for example, "03" and
        /// "07" give 3月7日. A string shorter than 10 characters throws.
        /// </summary>
        public string GetFormateDate(string dateTime)
        {
            int month = int.Parse(dateTime.Substring(5, 2), CultureInfo.InvariantCulture);
            int day = int.Parse(dateTime.Substring(8, 2), CultureInfo.InvariantCulture);
            return $"{month}月{day}日";
        }

        /// <summary>
        /// Produces the same month-day text as GetFormateDate by the same character positions.
        /// </summary>
        public string GetFullDate(string datetime)
        {
            string month = datetime.Substring(5, 2);
            string day = datetime.Substring(8, 2);
            return $"{int.Parse(month, CultureInfo.InvariantCulture)}月{int.Parse(day, CultureInfo.InvariantCulture)}日";
        }

        /// <summary>
        /// Compares the hour of forecast24h entry index with the sunrise and sunset hours from
        /// JForecast, including both ends. For example, with sunrise hour 6 and sunset hour 18,
        /// hour 18 gets the day icon and hour 19 the night icon. An unknown weatherCode or a
        /// missing field is logged, and "" is returned.
        /// </summary>
        private string Get24HWeatherIcon(string weatherCode, string size, int index)
        {
            try
            {
                string iconWeatherCode = "";
                int Future24HCompareTime = int.Parse(JForecast24h[index]["date_time"].ToString().Substring(11, 2), CultureInfo.InvariantCulture);
                int sunRiseTime = int.Parse(JForecast["sunrise"].ToString().Substring(11, 2), CultureInfo.InvariantCulture);
                int sunSetTime = int.Parse(JForecast["sunset"].ToString().Substring(11, 2), CultureInfo.InvariantCulture);
                if (Future24HCompareTime >= sunRiseTime && Future24HCompareTime <= sunSetTime)
                {
                    iconWeatherCode = WeatherIcons[weatherCode]["day"];
                }
                else
                {
                    iconWeatherCode = WeatherIcons[weatherCode]["night"];
                }
                return ResourceManager.RESOURCE_PATH + "weather/" + iconWeatherCode + "_" + size + ".png";
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Always uses the day variant. An unknown weatherCode is logged, and "" is returned.
        /// </summary>
        private string GetWeekWeatherIcon(string weatherCode, string size)
        {
            try
            {
                string iconWeatherCode = WeatherIcons[weatherCode]["day"];
                return ResourceManager.RESOURCE_PATH + "weather/" + iconWeatherCode + "_" + size + ".png";
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Reloads all three icon lookup tables from WeatherUtil; this runs at the start of every
        /// GetWeatherData call.
        /// </summary>
        private void InitWeatherIcon()
        {
            WeatherIcons = WeatherUtil.InitWeatherIcons();
            LifeIndexIcons = WeatherUtil.InitIndexIcons();
            LifeIndexDotIcons = WeatherUtil.InitLifeIndexDotIcons();
        }
    }

}
