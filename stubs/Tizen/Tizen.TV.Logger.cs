// Stand-in for the platform API `Tizen.TV.Logger`: the KPI event log. An event is printed to standard output
// as `kpi SERVICE EVENT CATEGORY DESCRIPTION`, so that what the TV would report can be read back.
namespace Tizen.TV.Logger
{
    public delegate void EventLogCallback(int result, global::System.IntPtr userData);

    public static class Logger
    {
        internal static readonly global::System.Collections.Generic.List<string> Events = new global::System.Collections.Generic.List<string>();

        public static global::System.Threading.Tasks.Task AddEventLogAsync(string serviceName, string eventName, string eventDescription, string description)
        {
            AddEventLogSync(serviceName, eventName, eventDescription, description);
            return global::System.Threading.Tasks.Task.CompletedTask;
        }

        public static int AddEventLogAsync(string serviceName, string eventName, string category, string data, EventLogCallback callback, global::System.IntPtr userData)
        {
            Platform.Show($"kpi {serviceName} {eventName} {category} {data}");
            callback?.Invoke(0, userData);
            return 0;
        }

        public static int AddEventLogSync(string serviceName, string eventName, string category, string description)
        {
            string line = "kpi " + serviceName + " " + eventName + " " + category + " " + description;
            lock (Events)
            {
                Events.Add(line);
            }
            Platform.Show(line);
            return 0;
        }
    }

    public class LoggerException : global::System.Exception
    {
        public LoggerException(string message) : base(message) { }
    }
}
