// Stand-in for the platform API `Tizen.TV.Logger`: the KPI event log. An event is printed to standard output
// as `kpi SERVICE EVENT CATEGORY DESCRIPTION`, so that what the TV would report can be read back.
namespace Tizen.TV.Logger
{
    public static class Logger
    {
        public static int AddEventLogSync(string serviceName, string eventName, string category, string description)
        {
            Platform.Show("kpi " + serviceName + " " + eventName + " " + category + " " + description);
            return 0;
        }
    }
}
