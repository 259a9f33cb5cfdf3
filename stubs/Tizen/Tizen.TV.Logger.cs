// Stand-in for the platform API `Tizen.TV.Logger`: the KPI event log. Events are kept in memory and logged.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.Logger
{
    public static class Logger
    {
        internal static readonly List<string> Events = new List<string>();

        public static Task AddEventLogAsync(string serviceName, string eventName, string eventDescription, string description)
        {
            string line = "kpi " + serviceName + " " + eventName + " " + eventDescription + " " + description;
            lock (Events)
            {
                Events.Add(line);
            }
            Platform.Show(line);
            return Task.CompletedTask;
        }
    }
}
