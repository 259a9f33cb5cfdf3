/*
 * Shared data types and constants of the Store: the parameter passed between routed views, view
 * names, local-storage keys, start-up timing markers, install-change and category-use records,
 * several enums and the ad-banner placement settings. Most types only hold values; the behaviour
 * lives in the code that reads them.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Navigation parameter of the Store views (ViewInfo.currentViewInfo / navigateViewInfo .Parameter).
    /// </summary>
    public class AppsViewInfo
    {
        public string AppID { get; set; }
        public string Title { get; set; }
        public string CategoryType { get; set; }
        public FluxView FocusWidget { get; set; }
        public string FocusWidgetID { get; set; }
        /// <summary>
        /// Both indexes default to -1 rather than 0, so a parameter that names no group or item is
        /// not taken as the first one.
        /// </summary>
        public int FocusWidgetGroupIndex { get; set; } = -1;
        public int FocusWidgetItemIndex { get; set; } = -1;
    }

    /// <summary>
    /// Names of the routed views.
    /// </summary>
    public static class VIEW_NAME
    {
        /// <summary>
        /// These alias the CommonDefines view constants, which must themselves be compile-time
        /// constants for const to compile; DEEPLINK is the one name defined here as a literal.
        /// </summary>
        public const string MAIN = CommonDefines.VIEW_MAIN;
        public const string DETAIL = CommonDefines.VIEW_DETAIL;
        public const string SETTING = CommonDefines.VIEW_SETTING;
        public const string MAIN_GROUP = CommonDefines.VIEW_MAINGROUP;
        public const string SEARCHALL = CommonDefines.VIEW_SEARCHALL;
        public const string DEEPLINK = "deeplink";
    }

    /// <summary>
    /// Keys of the local storage.
    /// </summary>
    public static class StorageKey
    {
        /// <summary>
        /// Each value is the name an entry is saved under. Changing a string, including its
        /// spelling, leaves data saved under the old name unread.
        /// </summary>
        public const string countryCode = "countryCode";
        public const string language = "language";
        public const string modelID = "modelID";
        public const string infolinkVersion = "infolinkVersion";
        public const string MainContentData = "MainContentData";
        public const string RecommendedAppData = "RecommendedAppData";
        public const string EditorChioceCacheData = "EditorChioceCacheData";
        public const string RecommendationRowCacheData = "RecommendationRowCacheData";
        public const string CategoryPriorityCacheData = "CategoryPriorityCacheData";
        public const string EUUserCountData = "EUUserCountData";
    }

    /// <summary>
    /// Markers of the start-up timing log.
    /// </summary>
    public static class HwcConst
    {
        /// <summary>
        /// Markers come in START/END pairs, one pair per start-up or life-cycle step.
        /// </summary>
        public const string MAIN_FUNCTION_START = "MAIN_FUNCTION_START";
        public const string MAIN_FUNCTION_END = "MAIN_FUNCTION_END";
        public const string ON_CREATE_START = "ON_CREATE_START";
        public const string ON_CREATE_END = "ON_CREATE_END";
        public const string INIT_FLUX_START = "INIT_FLUX_START";
        public const string INIT_FLUX_END = "INIT_FLUX_END";
        public const string CHECK_TV_SETUP_START = "CHECK_TV_SETUP_START";
        public const string CHECK_TV_SETUP_END = "CHECK_TV_SETUP_END";
        public const string ON_APP_CONTROL_RECEIVED_START = "ON_APP_CONTROL_RECEIVED_START";
        public const string ON_APP_CONTROL_RECEIVED_END = "ON_APP_CONTROL_RECEIVED_END";
        public const string ON_RESUME_START = "ON_RESUME_START";
        public const string ON_RESUME_END = "ON_RESUME_END";
        public const string ON_PAUSE_START = "ON_PAUSE_START";
        public const string ON_PAUSE_END = "ON_PAUSE_END";
        public const string ON_TERMINATE_START = "ON_TERMINATE_START";
        public const string ON_TERMINATE_END = "ON_TERMINATE_END";
        public const string ON_EXIT_START = "ON_EXIT_START";
        public const string ON_EXIT_END = "ON_EXIT_END";
    }

    /// <summary>
    /// An app whose install state changed.
    /// </summary>
    public class ChangeItem
    {
        /// <summary>
        /// A plain record with public fields and no constructor, so both fields start at their
        /// defaults (null, and the 0 member of ChangeType) until set.
        /// </summary>
        public string appId;
        public CommonDefines.ChangeType changeType;
    }

    /// <summary>
    /// Use of the installed apps of one category (recommendation row).
    /// </summary>
    public class CategoryPriority
    {
        /// <summary>
        /// appCount counts the category's installed apps and useCount their use; useCount is
        /// unsigned, so it cannot go negative.
        /// </summary>
        public string categoryTitle;
        public int appCount;
        public uint useCount;
    }

    /// <summary>
    /// Holder of the beta-test JSON structures (imported with `using static` by WasWrapper).
    /// </summary>
    public static class BetaTestJsonStructure
    {
    }

    /// <summary>
    /// AppHide is 0 and AppShown 1 by declaration order; reordering the members changes the integer
    /// each one casts to.
    /// </summary>
    public enum AppVisible
    {
        AppHide,
        AppShown,
    }

    /// <summary>
    /// Five playback and visibility states of the ad view, numbered 0 to 4 in declaration order.
    /// </summary>
    public enum AdViewState
    {
        Running,
        Pause,
        Viewable,
        PartialViewable,
        Unviewable,
    }
}

namespace CommonStore.Common
{
    public enum DISPLAY_ENUM
    {
        /// <summary>
        /// The explicit values keep DISPLAY_NONE at 0, which is also the default of an unset field
        /// of this type.
        /// </summary>
        DISPLAY_NONE = 0,
        DISPLAY_APP_STORE = 1,
    }
}

namespace Tizen.TV.Service.CommonStore.Common { internal static class NamespaceMarker { } }
namespace Tizen.TV.Service.CommonStore.Data { internal static class NamespaceMarker { } }
namespace StoreCommon { internal static class NamespaceMarker { } }
namespace StoreAppsCU { internal static class NamespaceMarker { } }
namespace SAFAPIWrapper { internal static class NamespaceMarker { } }
namespace SAF.View { internal static class NamespaceMarker { } }
namespace Learning.ViewModel.VoiceUiView { internal static class NamespaceMarker { } }
namespace EcoreWrapper { internal static class NamespaceMarker { } }
namespace CommonResource { internal static class NamespaceMarker { } }

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The Store's ad banner (PIA): the placement it asks the ad player for, and the default campaign from the home data.
    /// </summary>
    public static class AdWrapper
    {
        public const string REQUEST_PID = "APPS_PIA";
        /// <summary>
        /// Both default campaign values start as empty strings, not null, and stay so until some
        /// code assigns them.
        /// </summary>
        public static string PiaDefaultID { get; set; } = "";
        public static string PiaDefaultImg { get; set; } = "";
    }
}
namespace Tizen.TV.Service.CommonStore.BrazilLock { internal static class NamespaceMarker { } }
