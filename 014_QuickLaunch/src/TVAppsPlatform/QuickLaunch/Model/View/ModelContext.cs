/*
 * Two display modes: AppsOnly, which is zero and the default, and Both.
 */
namespace QuickLaunch.System
{
    public enum ShowMode
    {
        AppsOnly = 0,
        Both,
    };
}
