// Stand-in for the platform API `Tizen.TV.Logger`: the KPI event log. An event is printed to standard output
// as `kpi SERVICE EVENT CATEGORY DESCRIPTION`, so that what the TV would report can be read back.
namespace Tizen.TV.Logger
{
    public delegate void EventLogCallback(int result, global::System.IntPtr userData);

    public static class Logger
    {
        public static int AddEventLogAsync(string serviceName, string eventName, string category, string data, EventLogCallback callback, global::System.IntPtr userData)
        {
            Platform.Show($"kpi {serviceName} {eventName} {category} {data}");
            callback?.Invoke(0, userData);
            return 0;
        }

        public static int AddEventLogSync(string serviceName, string eventName, string category, string description)
        {
            Platform.Show("kpi " + serviceName + " " + eventName + " " + category + " " + description);
            return 0;
        }
    }
}
