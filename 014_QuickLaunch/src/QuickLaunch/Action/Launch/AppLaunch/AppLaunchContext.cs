/*
 * Enumerates app item names, with None as the zero default.
 */
namespace QuickLaunch.Apps.Model
{
    public enum AppsItemName
    {
        None,
        Color,
        ControlUI,
        QuickSettings,
        SmartThings
    }
}
