namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>Voice assistants that can drive YouTube.</summary>
    public enum YoutubeSupportVoiceAssistantType
    {
        None,
        Bixby,
        Alexa,
        Google,
    }

    /// <summary>App states as FunctionProvider.GetAppStateInfo answers them.</summary>
    public enum ApplicationState
    {
        UN_INSTALLED = CommonDefine.AppState.UN_INSTALLED,
        UN_LOCKED = CommonDefine.AppState.UN_LOCKED,
        LOCKED = CommonDefine.AppState.LOCKED,
    }

    /// <summary>Item templates of the result rows.</summary>
    public enum eItemType
    {
        USB_TEMPLATE_MY_CONTENT = CommonDefine.ItemViewType.THUMB_USB_VIEW,
    }

    public static class TuningHelper
    {
        /// <summary>Availability of a program: not available is a program with no CP and no channel.</summary>
        public static class eAvailableType
        {
            public const CommonDefine.ProgramAvailableType NOT_AVAILABLE = CommonDefine.ProgramAvailableType.NONE;
        }
    }

    /// <summary>Environment variables of the process.</summary>
    public static class EnvironmentVariable
    {
        public static string GetEnvironmentVariable(string name)
        {
            return global::System.Environment.GetEnvironmentVariable(name);
        }

        public static void SetEnvironmentVariable(string name, string value)
        {
            global::System.Environment.SetEnvironmentVariable(name, value);
        }
    }
}
