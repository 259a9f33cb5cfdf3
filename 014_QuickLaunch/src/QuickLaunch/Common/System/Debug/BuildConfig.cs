/*
 * Holds a public, writable static build mode, Product unless reassigned, and reports whether it
 * equals PerformanceMeasurement.
 */
namespace QuickLaunch.Common.System.Debug
{
    static class BuildConfig
    {
        public enum Mode
        {
            Product,
            PerformanceMeasurement
        };

        public static Mode buildMode = Mode.Product;

        public static bool IsPerformanceMeasurement()
        {
            return buildMode == Mode.PerformanceMeasurement;
        }
    }
}
