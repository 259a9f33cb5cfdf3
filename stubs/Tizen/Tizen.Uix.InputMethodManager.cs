// Stand-in for the platform API `Tizen.Uix.InputMethodManager`, written from its callers in this repo.
namespace Tizen.Uix.InputMethodManager
{
    internal static class NamespaceMarker { }

    /// <summary>The IME manager: a prelaunch request prints as `ime-prelaunch`.</summary>
    public static class Manager
    {
        public static int PrelaunchIME()
        {
            Platform.Show("ime-prelaunch");
            return 0;
        }
    }
}
