using QuickLaunch.System;

namespace QuickLaunch
{
    /// <summary>
    /// The remote-control key names that MainView handles, as RemoteKey names them.
    /// </summary>
    internal static class KeyMapping
    {
        public const string RETURN = RemoteKey.KEY_ENTER;
        public const string XF86BACK = RemoteKey.KEY_BACK;
        public const string XF86EXIT = RemoteKey.KEY_EXIT;
        public const string XF86HOME = RemoteKey.KEY_HOME;
        public const string XF86RAISECHANNEL = RemoteKey.KEY_CH_UP;
        public const string XF86LOWERCHANNEL = RemoteKey.KEY_CH_DOWN;
        public const string XF86MORE = RemoteKey.KEY_MORE;
    }
}
