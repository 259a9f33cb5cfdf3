namespace Tizen.TV.Service.AppsCommon
{
    public enum AppVisible
    {
        /// <summary>
        /// First member is zero, so default(AppVisible) is AppHide.
        /// </summary>
        AppHide,
        AppShown
    }

    /// <summary>
    /// Represents the method that will handle an event when the event provides data.
    /// </summary>
    /// <param name="para">The event data</param>
    public delegate void _EventHandler(object para);
}
