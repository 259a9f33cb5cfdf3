/*
 * Plain data holders for weather display: a forecast day for the week, an entry for today, a
 * weather index and a life index. Each is a set of string properties with no parsing or checks,
 * and each constructor leaves every property null until a caller fills it.
 */
namespace Tizen.TV.Service.CNCapsule
{
    public class WeatherWeekModel : BaseModel
    {
        public WeatherWeekModel()
        {
            // Auto-properties already default to null, so these assignments only spell out the
            // start state; readers must still handle null for any value not yet set.
            weekday = null;
            date = null;
            image = null;
            temperature_max = null;
            temperature_min = null;
        }
        public string weekday { get; set; }
        public string date { get; set; }
        public string image { get; set; }

        /// <summary>
        /// The temperatures stay as strings, so no numeric range or unit is enforced here.
        /// </summary>
        public string temperature_max { get; set; }

        public string temperature_min { get; set; }

    }

    public class WeatherTodayModel : BaseModel
    {
        public WeatherTodayModel()
        {
            time = null;
            image = null;
            temperature = null;
        }
        public string time { get; set; }
        public string image { get; set; }
        public string temperature { get; set; }
    }

    public class WeatherIndexModel : BaseModel
    {
        public WeatherIndexModel()
        {
            name = null;
            value = null;
            sign = null;
        }
        public string name { get; set; }
        public string value { get; set; }
        public string sign { get; set; }
    }

    public class LifeIndexModel : BaseModel
    {
        public LifeIndexModel()
        {
            name = null;
            value = null;
            icon = null;
        }
        public string name { get; set; }
        public string value { get; set; }
        public string icon { get; set; }
    }
}
