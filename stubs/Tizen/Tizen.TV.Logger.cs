// Stand-in for the platform API `Tizen.TV.Logger`: the event (KPI) log; an event is printed as
// `eventlog MODULE ID CODE DESCRIPTION`.
namespace Tizen.TV.Logger
{
    public static class Logger
    {
        public static int AddEventLogSync(string module, string id, string code, string description)
        {
            Platform.Show($"eventlog {module} {id} {code} {description}");
            return 0;
        }
    }
}
