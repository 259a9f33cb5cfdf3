// Stand-in for the platform API `Tizen.TV.Logger`: the TV's usage (KPI) log. An event sent to it prints as
// `kpi SERVICE EVENT CATEGORY DATA`. Written from the callers in this repo.
using System;

namespace Tizen.TV.Logger
{
    public delegate void EventLogCallback(int result, IntPtr userData);

    public static class Logger
    {
        public static int AddEventLogAsync(string serviceName, string eventName, string category, string data, EventLogCallback callback, IntPtr userData)
        {
            Platform.Show($"kpi {serviceName} {eventName} {category} {data}");
            callback?.Invoke(0, userData);
            return 0;
        }
    }
}
