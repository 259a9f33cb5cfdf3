/*
 * Shared helpers for the apps tab. They read device configuration, vconf keys and system settings
 * to decide the UI language, the model type, the graphics resolution, retail mode and screen
 * state. They also pick the sized icon or thumbnail path or URL that matches the graphics
 * resolution, and measure text by briefly attaching a temporary text box to a shared root layout.
 * For an app ID they decide whether the per-app options may be offered, based on app info, device
 * modes and the launcher lists stored in vconf. AddToHome chains these checks and then sends a
 * launch request. Static state is kept in two places: the popup root layout used for text
 * measuring, and the menu language saved by SetCurrentLanguage and compared by IsLanguageChanged.
 */
using System;
using System.Text;
using System.Globalization;

using System.IO;

using LitJson;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using System.ComponentModel;
using Tizen.Applications;

using Tizen.TV.System;
using Tizen.TV.System.Information;
using Tizen.TV.System.Config;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Collections.Generic;
using System.Diagnostics;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Mixes instance helpers with static ones. The static methods reach the instance helpers, such
    /// as PrintfWholeStr and IsRetailMode, through the eagerly created instance field.
    /// </summary>
    public class AppsCommonFunction
    {
        /// <summary>
        /// Created when the type is initialized. The constructor is still public, so extra
        /// instances can exist, but the static methods only ever use this one.
        /// </summary>
        private static AppsCommonFunction instance = new AppsCommonFunction();
        public static AppsCommonFunction Instance => instance;

        /// <summary>
        /// The numeric values run 0 to 5 and match the optionIndex cases in CheckOptionAvailable: 0
        /// delete, 1 add to home, 2 lock, 4 reinstall and 5 view detail. Index 3 falls to that
        /// switch's default and stays available.
        /// </summary>
        public enum AVAILABLE_OPTION
        {
            DELETE = 0,
            ADD_TO_HOME,
            LOCK,
            OPEN_WITH_BROWSER,
            REINSTALL,
            VIEW_DETAIL,
        }

        /// <summary>
        /// Shared by GetTextWidth and GetTextHeightForWidth. Each of them disposes it and resets it
        /// to null after measuring, so every measurement builds a fresh layout through
        /// CreatePopupRootLaylout.
        /// </summary>
        private static RootLayout popupRootLayout = null;
        /// <summary>
        /// Holds the last menu language seen by SetCurrentLanguage or IsLanguageChanged. It starts
        /// empty, so the first IsLanguageChanged call reports a change whenever the current
        /// language is non-empty.
        /// </summary>
        private static string savedMenuLanguage = "";

        public AppsCommonFunction()
        {
            AppsCommonLogger.Debug("");
        }

        public string Language { get; set; }
        /// <summary>
        /// Builds a short language tag from the widget language vconf value and stores the raw
        /// value in Language as a side effect. If the key returns null, the default "en" is
        /// returned.
        /// </summary>
        public string GetLanguage()
        {
            string strLang = "en";
            Language = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            AppsCommonLogger.Debug("this.Lang: " + Language);

            if (Language != null)
            {
                string value = Language;
                // Drops any suffix after the first dot. For example "en_US.UTF-8" becomes "en_US"
                // before the region mapping below runs.
                int index = value.IndexOf('.');
                if (index != -1)
                {
                    value = value.Substring(0, index);
                }

                // A few locales keep a region part, rewritten with a hyphen. Of these, fr_CA,
                // es_MX and pt_BR map to an "-US" form rather than their own region.
                if (value == "fr_CA")
                {
                    value = "fr-US";
                }
                else if (value == "es_MX")
                {
                    value = "es-US";
                }
                else if (value == "pt_BR")
                {
                    value = "pt-US";
                }
                else if (value == "en_GB")
                {
                    value = "en-GB";
                }
                else if (value == "zh_CN")
                {
                    value = "zh-CN";
                }
                else if (value == "zh_HK")
                {
                    value = "zh-HK";
                }
                else if (value == "zh_TW")
                {
                    value = "zh-TW";
                }
                else
                {
                    // Any other locale keeps only the language part. For example "de_DE" becomes
                    // "de"; a value with no underscore is returned unchanged.
                    int underbarIndex = value.IndexOf('_');
                    if (underbarIndex != -1)
                    {
                        value = value.Substring(0, underbarIndex);
                    }
                }

                strLang = value;
            }

            AppsCommonLogger.Debug("strLang: " + strLang);

            return strLang;
        }

        /// <summary>
        /// Unlike GetLanguage, this keeps the full locale part and only strips the dot suffix.
        /// "ko_KR.UTF-8" gives "ko_KR". The raw value replaces the "en" default only when it
        /// contains a dot, so a value without one still yields "en".
        /// </summary>
        public string GetLanguageCode()
        {
            string strLangCode = "en";
            Language = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            AppsCommonLogger.Debug("this.Language: " + Language);

            if (Language != null)
            {
                string value = Language;
                int index = value.IndexOf('.');
                if (index != -1)
                {
                    strLangCode = value.Substring(0, index);
                }
            }

            AppsCommonLogger.Debug("strLangCode: " + strLangCode);
            return strLangCode;
        }

        /// <summary>
        /// Logs a long string in pieces of at most 800 characters, with a header line before and an
        /// "end~" line after. A null or empty string logs nothing at all.
        /// </summary>
        public void PrintfWholeStr(string name, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            int startIndex = 800;

            AppsCommonLogger.Debug(name + ":");

            for (int i = 0; i < str.Length;)
            {
                // Shrinks the final chunk to the remaining length so that Substring stays in
                // range. For example a length of 2000 logs 800, 800 and then 400 characters.
                if (i + startIndex >= str.Length)
                {
                    startIndex = str.Length - i;
                }

                string value = str.Substring(i, startIndex);
                AppsCommonLogger.Debug(value);

                i += startIndex;
            }

            AppsCommonLogger.Debug("end~");
        }

        /// <summary>
        /// Only B2B devices consult the hotel PVOD visibility setting. Every other device reports
        /// visible.
        /// </summary>
        public bool CheckNetflixVisible()
        {
            AppsCommonLogger.Debug("Check Netflix Visible");

            if (IsB2BSupport())
            {
                AppsCommonLogger.Debug("IsB2BSupport");
                bool bNetflixVisible = IsNetflixVisible();
                AppsCommonLogger.Debug("SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY = " + bNetflixVisible.ToString());
                return bNetflixVisible;
            }

            return true;
        }

        public bool IsB2BSupport()
        {
            try
            {
                AppsCommonLogger.Debug("");
                // Reads a custom boolean feature key. If the lookup throws, the catch below treats
                // the device as not B2B.
                bool bB2B = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
                AppsCommonLogger.Debug("IsB2BSupport: " + bB2B.ToString());
                return bB2B;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns true for product type 4 whether the pensee flag is set or not; that flag is only
        /// logged. Any other type, or an exception from the lookups, returns false.
        /// </summary>
        public static bool IsLFDModel()
        {
            try
            {
                AppsCommonLogger.Debug("Check whether this is Signage product or Flip product.");
                int productType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsCommonLogger.Debug("ProductType = " + productType.ToString());

                // 4 == LFD
                if (productType == 4)
                {
                    // check whether it's signage or flip
                    bool bFlip = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    AppsCommonLogger.Debug("IsFlip = " + bFlip.ToString());
                    if (bFlip)
                    {
                        AppsCommonLogger.Debug("This is Flip product.");
                    }
                    else
                    {
                        AppsCommonLogger.Debug("This is Signage product.");
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Defaults to visible. It returns false only when the enum constant exists and the system
        /// info value is false; an exception while reading also yields true.
        /// </summary>
        public bool IsNetflixVisible()
        {
            try
            {
                AppsCommonLogger.Debug("");
                // Enum.IsDefined checks that the key is a named member of the SystemInfoKeye enum
                // before the GetBoolean read is attempted.
                bool bExist = Enum.IsDefined(typeof(SystemInfoKeye), SystemInfoKeye.HotelPVODAppsVisibility);
                AppsCommonLogger.Debug("bExist = " + bExist.ToString());

                if (bExist)
                {
                    AppsCommonLogger.Debug("");
                    bool bVisible = Tizen.TV.System.Config.system_info.GetBoolean(SystemInfoKeye.HotelPVODAppsVisibility);
                    AppsCommonLogger.Debug("IsNetflixVisible : " + bVisible.ToString());
                    return bVisible;
                }

                return true;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("IsNetflixVisible Exception = " + e.Message);
                return true;
            }
        }

        /// <summary>
        /// Resolves a local icon path from app metadata JSON. It tries sized PNGs from largest to
        /// smallest and then falls back to the shared per-app icon.png. Null input or any exception
        /// returns an empty string.
        /// </summary>
        public string GetDownloadAppThumbnail(JsonData jData)
        {
            try
            {
                if (jData == null)
                {
                    return "";
                }
                string AppId = "";
                // AppId stays empty when app_id is absent or empty, which changes the fallback
                // path below to end in "all//icon.png".
                if (jData["app_id"] != null && jData["app_id"].ToString().Length > 0)
                {
                    AppId = jData["app_id"].ToString();
                }

                AppsCommonLogger.Debug("GetDownloadAppThumbnail appid = " + AppId);

                string iconpath = "";

                string baseURL = "";
                // app_icon_path takes priority over panel_icon. If both are missing, baseURL stays
                // empty and the sized names are checked as bare relative file names.
                if (jData["app_icon_path"] != null && jData["app_icon_path"].ToString().Length > 0)
                {
                    baseURL = jData["app_icon_path"].ToString();
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail app_icon_path = " + baseURL);
                }
                else if (jData["panel_icon"] != null && jData["panel_icon"].ToString().Length > 0)
                {
                    baseURL = jData["panel_icon"].ToString();
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail panel_icon = " + baseURL);
                }

                bool bFileExist;
                // The sizes are appended directly to the base, so the base must already end with a
                // separator or prefix. For example "/icons/app_" gives "/icons/app_448x448.png".
                // The 448 size is only tried on 4k graphics.
                if (GetGraphicsUIType() == "4k")
                {
                    iconpath = baseURL + "448x448.png";
                    bFileExist = File.Exists(iconpath);
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail 4k bFileExist = " + bFileExist.ToString());
                    if (bFileExist)
                    {
                        AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                        return iconpath;
                    }
                }

                // Both 2k and 4k models fall through to the 304 and then the 224 size when a
                // larger file is missing.
                iconpath = baseURL + "304x304.png";
                bFileExist = File.Exists(iconpath);
                AppsCommonLogger.Debug("GetDownloadAppThumbnail 2k bFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                    return iconpath;
                }

                iconpath = baseURL + "224x224.png";
                bFileExist = File.Exists(iconpath);
                AppsCommonLogger.Debug("GetDownloadAppThumbnail 224x224 bFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                    return iconpath;
                }

                AppsCommonLogger.Debug("Get default app icon from app package.");
                // This fallback is returned without an existence check, so callers may receive a
                // path to a file that does not exist.
                iconpath = "/opt/share/webappservice/apps_icon/all/" + AppId + "/icon.png";
                AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                return iconpath;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("GetDownloadAppThumbnail Exception = " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Same size ladder as GetDownloadAppThumbnail, but the base is the app's own folder under
        /// the shared icon directory. There is no try/catch here, so exceptions from the
        /// configuration or file checks reach the caller.
        /// </summary>
        public string GetDownloadAppIconWhileInstallFromServer(string appId)
        {
            string iconpath = "";

            // The base ends with "/", so the sized names resolve inside the app folder, for
            // example ".../all/<appId>/304x304.png".
            string baseURL = "/opt/share/webappservice/apps_icon/all/" + appId + "/";

            bool bFileExist;
            if (GetGraphicsUIType() == "4k")
            {
                iconpath = baseURL + "448x448.png";
                bFileExist = File.Exists(iconpath);
                AppsCommonLogger.Debug("GetDownloadAppThumbnail 4k bFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                    return iconpath;
                }
            }

            iconpath = baseURL + "304x304.png";
            bFileExist = File.Exists(iconpath);
            AppsCommonLogger.Debug("GetDownloadAppThumbnail 2k bFileExist = " + bFileExist.ToString());
            if (bFileExist)
            {
                AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                return iconpath;
            }

            iconpath = baseURL + "224x224.png";
            bFileExist = File.Exists(iconpath);
            AppsCommonLogger.Debug("GetDownloadAppThumbnail 224x224 bFileExist = " + bFileExist.ToString());
            if (bFileExist)
            {
                AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                return iconpath;
            }

            AppsCommonLogger.Debug("Get default app icon from app package.");
            iconpath = "/opt/share/webappservice/apps_icon/all/" + appId + "/icon.png";
            AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
            return iconpath;
        }

        /// <summary>
        /// Maps the panel size to "8k" or "4k". Any other size, including 1920x1080, yields an
        /// empty string.
        /// </summary>
        public string GetPanelResolution()
        {
            AppsCommonLogger.Debug("");
            string panelResolution = "";
            int width = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_width");
            int height = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_height");
            AppsCommonLogger.Debug("GetPanelResolution width : " + width.ToString());
            AppsCommonLogger.Debug("GetPanelResolution height : " + height.ToString());
            // The two checks are independent ifs, but the sizes are exclusive, so at most one of
            // them matches.
            if (width == 7680 && height == 4320)
            {
                panelResolution = "8k";
            }

            if (width == 3840 && height == 2160)
            {
                panelResolution = "4k";
            }

            AppsCommonLogger.Debug("resolution : " + panelResolution);
            return panelResolution;
        }

        /// <summary>
        /// Only exactly 3840x2160 gives "4k". Every other maximum graphics resolution, including
        /// larger ones, is treated as "2k", so the result is always one of these two strings.
        /// </summary>
        public string GetGraphicsUIType()
        {
            AppsCommonLogger.Debug("GetGraphicsUIType");
            string GfxUIType = "";
            int contentWidth = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
            int contetHeight = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");
            AppsCommonLogger.Debug("GetGraphicsUIType width : " + contentWidth.ToString());
            AppsCommonLogger.Debug("GetGraphicsUIType height : " + contetHeight.ToString());
            if (contentWidth == 3840 && contetHeight == 2160)
            {
                GfxUIType = "4k";
            }
            else if (contentWidth == 1920 && contetHeight == 1080)
            {
                GfxUIType = "2k";
            }
            else
            {
                GfxUIType = "2k";
            }

            AppsCommonLogger.Debug("This model's UI type is : " + GfxUIType);
            return GfxUIType;
        }

        /// <summary>
        /// Fills the {w} and {h} placeholders of a server URL with the size for the given thumbnail
        /// kind and the current graphics type. For example "icon_{w}x{h}.png" with eDetailBigIcon
        /// on a 4k model becomes "icon_304x304.png". The URL must not be null, because Replace is
        /// called on it.
        /// </summary>
        public string GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType thumbnailtype, string originalServerUrl)
        {
            AppsCommonLogger.Debug("GetReplacedThumbnailUrl originalServerUrl = " + originalServerUrl);
            string validThumbnailUrl = "";

            string graphicsType = GetGraphicsUIType();

            string widthSize = "";
            string heightSize = "";

            // GetGraphicsUIType only returns "2k" or "4k", so one of these two branches always
            // runs.
            if (graphicsType == "2k")
            {
                AppsCommonLogger.Debug("2K model,  normal image.");
                switch (thumbnailtype)
                {
                    case AppsCommonDefine.ThumbnailType.eRecommendedIcon:
                    { widthSize = "304"; heightSize = "304";
                        break;
                    }
                    case AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon:
                    { widthSize = "304"; heightSize = "304";
                        break;
                    }
                    case AppsCommonDefine.ThumbnailType.eDownloadedIcon:
                    { widthSize = "304"; heightSize = "304";
                        break;
                    }
                    case AppsCommonDefine.ThumbnailType.eSettingIcon:
                    { widthSize = "304"; heightSize = "304";
                        break;
                    }
                    case AppsCommonDefine.ThumbnailType.eAppContentIcon:
                        { widthSize = "80"; heightSize = "80"; break; }
                    case AppsCommonDefine.ThumbnailType.eDetailBigIcon:
                        { widthSize = "152"; heightSize = "152"; break; }
                    case AppsCommonDefine.ThumbnailType.eDetailRelatedAppIcon:
                        { widthSize = "224"; heightSize = "224"; break; }
                    case AppsCommonDefine.ThumbnailType.eAppContentThumbnail:
                        { widthSize = "352"; heightSize = "198"; break; }
                    case AppsCommonDefine.ThumbnailType.eDetailScreenShotThumbnail:
                        { widthSize = "392"; heightSize = "221"; break; }
                    // An unlisted thumbnail type leaves both sizes empty, so the placeholders are
                    // removed rather than kept. For example "{w}x{h}" becomes "x".
                    default:
                        { break; }
                }
            }
            else if (graphicsType == "4k")
            {
                AppsCommonLogger.Debug("This is 4K model,  use 4K image.");
                switch (thumbnailtype)
                {
                    case AppsCommonDefine.ThumbnailType.eRecommendedIcon:
                    { widthSize = "448"; heightSize = "448";
                        break;
                    }
                    case AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon:
                    { widthSize = "448"; heightSize = "448";
                        break;
                    }
                    case AppsCommonDefine.ThumbnailType.eDownloadedIcon:
                    { widthSize = "448"; heightSize = "448";
                        break;
                    }
                    case AppsCommonDefine.ThumbnailType.eSettingIcon:
                    { widthSize = "448"; heightSize = "448";
                        break;
                    }
                    case AppsCommonDefine.ThumbnailType.eAppContentIcon:
                        { widthSize = "152"; heightSize = "152"; break; }
                    case AppsCommonDefine.ThumbnailType.eDetailBigIcon:
                        { widthSize = "304"; heightSize = "304"; break; }
                    case AppsCommonDefine.ThumbnailType.eDetailRelatedAppIcon:
                        { widthSize = "304"; heightSize = "304"; break; }
                    case AppsCommonDefine.ThumbnailType.eAppContentThumbnail:
                        { widthSize = "420"; heightSize = "236"; break; }
                    case AppsCommonDefine.ThumbnailType.eDetailScreenShotThumbnail:
                        { widthSize = "1920"; heightSize = "1080"; break; }
                    default:
                        { break; }
                }
            }

            AppsCommonLogger.Debug("Image Resolution : widthSize = " + widthSize + ", heightSize = " + heightSize);

            // Plain string replacement, so every occurrence of each placeholder is replaced, and a
            // URL without placeholders is returned unchanged.
            validThumbnailUrl = originalServerUrl.Replace("{w}", widthSize).Replace("{h}", heightSize);
            AppsCommonLogger.Debug("GetReplacedThumbnailUrl thumbnailtype = " + thumbnailtype.ToString() + ", validThumbnailUrl = " + validThumbnailUrl);
            return validThumbnailUrl;
        }

        /// <summary>
        /// Decides whether the apps view should show only the downloaded list in store demo mode.
        /// </summary>
        public bool IsRetailMode()
        {
            AppsCommonLogger.Debug("");

            int bRetailMode = 0;
            // A demo mode value of 0 means normal entry. Only the value 1 can enable the
            // restricted view; other non-zero values reach the final check and fall through to
            // false.
            SystemSettings.GetValueInt(SystemSettingsKey.StoreDemomode, out bRetailMode);
            AppsCommonLogger.Debug("bRetailMode = " + bRetailMode.ToString());

            if (bRetailMode == 0)
            {
                AppsCommonLogger.Debug("This is not Retail mode,  enter Apps normally.");
                return false;
            }
            else
            {
                bool bNetWorkStatus = NetworkUtilPluginWrapper.Instance.GetNetworkStatus();
                AppsCommonLogger.Debug("NetworkStatus = " + bNetWorkStatus.ToString());

                int termsAgree = VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE);
                AppsCommonLogger.Debug("termsAgree = " + termsAgree.ToString());

                // Restricted when the terms were not agreed (0), or were agreed (1) but the
                // network is down. For example demo mode 1, terms 1 and no network returns true.
                // The same demo mode with terms 1 and network up returns false.
                if (bRetailMode == 1 && (termsAgree == 0 || (termsAgree == 1 && bNetWorkStatus == false)))
                {
                    AppsCommonLogger.Debug("It's retail mode, only show downloaded list.");
                    return true;
                }
            }

            AppsCommonLogger.Debug("Enter Apps normally.");
            return false;
        }

        /// <summary>
        /// Only a settings value of exactly 1 counts as the SDK emulator.
        /// </summary>
        public bool IsSDKEmulator()
        {
            int bSdkEmulator = 0;

            SystemSettings.GetValueInt((SystemSettingsKey.SystemInfoSdkEmulator), out bSdkEmulator);
            AppsCommonLogger.Debug("Is SDKEmulator = " + bSdkEmulator.ToString());

            // It's SDK Emulator mode
            if (bSdkEmulator == 1)
            {
                AppsCommonLogger.Debug("Is SDKEmulator.");
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when all four vconf states match: firstscreen state 1, show status "full",
        /// page "d/media.category" and tab "d/apps.tab". Any exception returns false.
        /// </summary>
        public bool IsAppsTabResumeState()
        {
            try
            {
                // Every check runs even after one fails, so each mismatch is logged before the
                // combined result is returned.
                bool bResumeState = true;

                // Check firstscreen status
                if (VconfWrapper.GetInt(AppsCommonDefine.VCONF_FIRSTSCREEN_STATE) != 1)
                {
                    AppsCommonLogger.Debug("firstscreen state is not show state");
                    bResumeState = false;
                }

                // eden show status is full
                if (VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_SHOW_STATUS) != "full")
                {
                    AppsCommonLogger.Debug("eden show status is not full");
                    bResumeState = false;
                }

                // current page id is media category?
                if (VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_CURRENT_PAGE) != "d/media.category")
                {
                    AppsCommonLogger.Debug("eden current page is not media");
                    bResumeState = false;
                }

                // current tab id is apps?
                if (VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_CURRENT_TAB) != "d/apps.tab")
                {
                    AppsCommonLogger.Debug("eden current page is not media");
                    bResumeState = false;
                }

                AppsCommonLogger.Debug("Is Apps Tab in resume state?  " + bResumeState.ToString());
                return bResumeState;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception occured : " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns the week number as a string, with weeks starting on Monday.
        /// </summary>
        public static string GetCurrentWeek()
        {
            AppsCommonLogger.Debug("");
            // With FirstFullWeek, days before the year's first full Monday-based week count as the
            // last week of the previous year. So early January can return 52 or 53.
            int currentWeek = new GregorianCalendar().GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);
            AppsCommonLogger.Debug("currentWeek = " + currentWeek.ToString());
            return currentWeek.ToString();
        }

        /// <summary>
        /// Creates the shared layout only once and raises it to the top of the default layer with a
        /// transparent background. The parentLayout argument is not read.
        /// </summary>
        public static void CreatePopupRootLaylout(Layout parentLayout = null)
        {
            if (popupRootLayout == null)
            {
                popupRootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Component);
                popupRootLayout.BackgroundColor = Color.Transparent;
                popupRootLayout.Name = "tempRoot";
                popupRootLayout.RaiseToTop();
            }
        }

        /// <summary>
        /// Measures the single-line width of text by adding a temporary text box to the shared
        /// layout and reading its unit width. It returns -1 only if that read never happens.
        /// </summary>
        public static int GetTextWidth(string text, int height, int pointSize)
        {
            AppsCommonLogger.Debug("");

            // The layout is disposed at the end of every call, so in practice it is recreated here
            // each time.
            if (popupRootLayout == null)
            {
                CreatePopupRootLaylout();
            }
            int textWidth = -1;

            // The style name selects a single-line text box. GetTextHeightForWidth uses a
            // multi-line style instead, because it fixes the width and reads the height.
            TextBox tempTextBox = new TextBox("C_TextBoxSingleLine_01");

            tempTextBox.UnitSizeHeight = height;
            tempTextBox.PointSize = pointSize;
            tempTextBox.Text = text;
            tempTextBox.OverflowOption = 3;

            // The size is read while the box is attached. Only afterwards are the box and the
            // shared layout removed, disposed and cleared, so the next call starts from a fresh
            // layout.
            popupRootLayout.Add(tempTextBox);
            textWidth = tempTextBox.UnitSize.Width;
            popupRootLayout.Remove(tempTextBox);
            tempTextBox.Dispose();
            popupRootLayout.Dispose();
            popupRootLayout = null;

            AppsCommonLogger.Debug("textWidth :" + textWidth.ToString());
            return textWidth;
        }

        /// <summary>
        /// Measures how tall text wraps at a fixed unit width, using the same attach, read and
        /// dispose sequence as GetTextWidth. The font size defaults to 32 points.
        /// </summary>
        public static int GetTextHeightForWidth(string text, int width, float fontSize = 32)
        {
            AppsCommonLogger.Debug("");

            if (popupRootLayout == null)
            {
                CreatePopupRootLaylout();
            }
            int textHeight = -1;

            TextBox tempTextBox = new TextBox("C_TextBoxMultiLine_01");

            tempTextBox.UnitSizeWidth = width;
            tempTextBox.Text = text;
            tempTextBox.PointSize = fontSize;
            tempTextBox.OverflowOption = 3;

            // Disposing and nulling the shared layout after each measurement means any other user
            // of popupRootLayout loses it after this call.
            popupRootLayout.Add(tempTextBox);
            textHeight = tempTextBox.UnitSize.Height;
            popupRootLayout.Remove(tempTextBox);

            tempTextBox.Dispose();
            popupRootLayout.Dispose();
            popupRootLayout = null;

            AppsCommonLogger.Debug("textHeight :" + textHeight.ToString());
            return textHeight;
        }

        /// <summary>
        /// The data service counts as ready only when the vconf value is exactly 1. Other values
        /// and read exceptions return false.
        /// </summary>
        public static bool IsKpiServiceReady()
        {
            AppsCommonLogger.Debug("");
            try
            {
                // check whether kpi service is ready
                int bKpiServiceReady = VconfWrapper.GetInt(AppsCommonDefine.MEMORY_DATA_SERVICE_READY);
                AppsCommonLogger.Debug("KPI data service isReady = " + bKpiServiceReady.ToString());

                if (bKpiServiceReady == 1)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception : " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Delegates to the Disclaimer singleton and only adds logging.
        /// </summary>
        public bool IsDisclaimerAgreeDefault()
        {
            bool bAgreed = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            AppsCommonLogger.Debug("bAgreed = " + bAgreed.ToString());
            return bAgreed;
        }

        /// <summary>
        /// Logs every frame of the current call stack, starting with this method itself.
        /// StackTrace(true) requests file and line information, which is only filled in when debug
        /// symbols are available.
        /// </summary>
        public static void GetStackInfo()
        {
            AppsCommonLogger.Debug("");

            StackTrace st = new StackTrace(true);

            AppsCommonLogger.Debug("st.FrameCount = " + st.FrameCount.ToString());

            for (int i = 0; i < st.FrameCount; i++)
            {
                StackFrame sf = st.GetFrame(i);
                AppsCommonLogger.Debug($"{sf.GetMethod()}:{sf.GetFileName()}:{sf.GetFileLineNumber()}");
            }
        }

        /// <summary>
        /// Records the current locale language so that a later IsLanguageChanged call can compare
        /// against it.
        /// </summary>
        public static void SetCurrentLanguage()
        {
            AppsCommonLogger.Debug("");
            string menuLanguage = "";

            SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);

            AppsCommonLogger.Debug("menuLanguage :" + menuLanguage);

            savedMenuLanguage = menuLanguage;
        }

        /// <summary>
        /// Compares the current locale language with the saved one. On a difference it stores the
        /// new value, so the change is reported once and later calls return false until the
        /// language changes again.
        /// </summary>
        public static bool IsLanguageChanged()
        {
            string menuLanguage = "";

            SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);

            if (savedMenuLanguage != menuLanguage)
            {
                AppsCommonLogger.Debug("Language has Changed");
                savedMenuLanguage = menuLanguage;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the same pensee feature key that IsLFDModel only logs. Unlike IsLFDModel, an
        /// exception here is not caught.
        /// </summary>
        public static bool IsFlipProduct()
        {
            AppsCommonLogger.Debug("Check whether it is FlipProduct");

            bool bPensee = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            AppsCommonLogger.Debug("pensee_support = " + bPensee.ToString());

            if (bPensee)
            {
                AppsCommonLogger.Debug("This is Flip product");
                return true;
            }
            else
            {
                AppsCommonLogger.Debug("This is not Flip product");
            }

            return false;
        }

        /// <summary>
        /// Always returns true; the outcome is in bAvailable. It becomes false as soon as the app
        /// is found in any of the five launcher lists, which are checked in the order media, game,
        /// work space, ambient and life plus. The out values are set before the try, so they are
        /// defined on every path.
        /// </summary>
        public static bool IsAvailableAddToHome(string appId, out bool bAvailable, out bool bReachMax)
        {
            bAvailable = true;
            bReachMax = false;
            AppsCommonLogger.Debug("appId = " + appId);
            try
            {
                // check Media Launcher
                string getMediaLauncherData = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST);
                instance.PrintfWholeStr("Media Launcher value :", getMediaLauncherData);

                // Each list is read from vconf and logged in full before it is searched. The first
                // match returns at once, so later lists are not read.
                if (FindAppInHome(appId, getMediaLauncherData))
                {
                    AppsCommonLogger.Debug("Find this app in Media Launcher list,  just return!");
                    bAvailable = false;
                    return true;
                }

                // check Game Launcher
                string getGameLauncherData = VconfWrapper.GetString(AppsCommonDefine.DB_GAME_HOME_LAUNCHER_LIST);
                instance.PrintfWholeStr("Game Launcher value :", getGameLauncherData);
                if (FindAppInHome(appId, getGameLauncherData))
                {
                    AppsCommonLogger.Debug("Find this app in Media Launcher list,  just return!");
                    bAvailable = false;
                    return true;
                }

                // check Work Space
                string getWorkSpaceLauncherData = VconfWrapper.GetString(AppsCommonDefine.DB_WORKSPACE_LAUNCHER_LIST);
                instance.PrintfWholeStr("WorkSpaceList Launcher value :", getWorkSpaceLauncherData);
                if (FindAppInHome(appId, getWorkSpaceLauncherData))
                {
                    AppsCommonLogger.Debug("Find this app in Work Space List,  just return!");
                    bAvailable = false;
                    return true;
                }

                // check Ambient Launcher
                string getAmbientLauncherData = VconfWrapper.GetString(AppsCommonDefine.DB_AMBIENT_LAUNCHER_LIST);
                instance.PrintfWholeStr("AmbientList Launcher value :", getAmbientLauncherData);
                if (FindAppInHome(appId, getAmbientLauncherData))
                {
                    AppsCommonLogger.Debug("Find this app in AmbientList,  just return!");
                    bAvailable = false;
                    return true;
                }

                // check LifePlus Launcher
                string getLifePlusLauncherData = VconfWrapper.GetString(AppsCommonDefine.DB_LifePlus_LAUNCHER_LIST);
                instance.PrintfWholeStr("LifePlusList Launcher value :", getLifePlusLauncherData);
                if (FindAppInHome(appId, getLifePlusLauncherData))
                {
                    AppsCommonLogger.Debug("Find this app in LifePlusList,  just return!");
                    bAvailable = false;
                    return true;
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception Happen! ex = " + ex);
            }
            // If reading any list throws, the remaining lists are skipped and the app is reported
            // as available.
            bAvailable = true;
            AppsCommonLogger.Debug("Didn't Find this app in home,  Available AddToHome");
            return true;
        }

        /// <summary>
        /// Expects JSON shaped as an object whose app_layer.list is an array of objects with an id
        /// field, and compares each id to appId by exact, case-sensitive match. Any parse or lookup
        /// exception is logged and treated as not found.
        /// </summary>
        private static bool FindAppInHome(string appId, string homeData)
        {
            try
            {
                // The raw vconf string is parsed here, so an empty or malformed list value ends up
                // in the catch and counts as not found.
                JsonData strAppMetaDataInfoObj = LitJson.JsonMapper.ToObject(homeData);
                if (strAppMetaDataInfoObj != null && strAppMetaDataInfoObj["app_layer"] != null)
                {
                    JsonData appObject = strAppMetaDataInfoObj["app_layer"];
                    if (appObject != null && appObject["list"] != null)
                    {
                        int iAppsListcount = 0;
                        iAppsListcount = appObject["list"].Count;
                        AppsCommonLogger.Debug("list count = " + iAppsListcount.ToString());
                        for (int i = 0; i < iAppsListcount; i++)
                        {
                            JsonData appdata = appObject["list"][i];
                            if (appdata != null && appdata["id"] != null)
                            {
                                AppsCommonLogger.Debug("id:" + appdata["id"]);
                                if (appdata["id"].ToString().Equals(appId))
                                {
                                    AppsCommonLogger.Debug("Find this app in home,  app id is : " + appId);
                                    return true;
                                }
                            }
                        }
                    }
                }
                AppsCommonLogger.Debug("Didn't find this app.");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("FindAppInHome Exception Happen! e = " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Starts from removable and lets app info rules override it in order: the fixed ID or a
        /// built-in app, then the country override, then the browser rules, then the preinstall
        /// featured rules. Missing app info keeps removable true; a null appId returns false.
        /// </summary>
        public static bool CheckAppRemovable(string appId)
        {
            if (appId == null)
            {
                AppsCommonLogger.Debug("appId is null!");
                return false;
            }
            AppsCommonLogger.Debug("CheckAppRemovable appId = " + appId);

            bool bRemovable = true;

            JsonData appInfoNode = WasWrapper.GetAppInfo(appId);
            if (appInfoNode != null)
            {
                try
                {
                    string appFeatured = appInfoNode["app_featured"]?.ToString();
                    // The explicit bool cast and the Equals calls below need both fields present.
                    // If either lookup throws, or app_featured is null, the catch leaves
                    // bRemovable at true.
                    bool isRemovable = (bool)appInfoNode["is_removable"];

                    // This check comes first, so the listed ID and built-in apps stay
                    // non-removable even when the country override is set.
                    if (appId.Equals("20242100003") || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                    {
                        bRemovable = false;
                    }
                    // Country specific not removable apps availabe in db need to be removable
                    else if (AppsDeviceInfo.Instance.IsRemovableByCountry)
                    {
                        // When the device allows removal by country, the later browser and
                        // preinstall rules are skipped, so those apps become removable.
                        bRemovable = true;
                    }
                    else if (appId.Equals("org.tizen.browser") ||
                              (appId.Equals("3202010022079") && (appFeatured.Equals("2") || !isRemovable)))
                    {
                        // The second listed ID is locked only when it is featured as "2" or
                        // flagged as not removable in its app info.
                        bRemovable = false;
                    }

                    // PREINSTALL_INFO_NOT_REMOVABLE_APP
                    else if (appFeatured.Equals("2") || (appFeatured.Equals("1") && !isRemovable) ||
                             (appId.Equals("3202106024199") || appId.Equals("Ja2mti1oVw.PSBWebApp")))
                    {
                        // Featured "2" is always locked, while featured "1" is locked only when
                        // is_removable is false. For example featured "1" with is_removable true
                        // stays removable.
                        bRemovable = false;
                    }
                }
                catch (Exception e)
                {
                    AppsCommonLogger.Debug("CheckAppRemovable e = " + e.Message);
                }
            }

            AppsCommonLogger.Debug("CheckAppRemovable bRemovable = " + bRemovable.ToString());
            return bRemovable;
        }

        /// <summary>
        /// Starts from available and applies the rule for the option index, using the
        /// AVAILABLE_OPTION numbering. A null appId returns false, but missing app info leaves
        /// every option available.
        /// </summary>
        public static bool CheckOptionAvailable(int optionIndex, string appId)
        {
            if (appId == null)
            {
                return false;
            }

            bool bAvailable = true;
            AppsCommonLogger.Debug("appId = " + appId);

            JsonData appInfoNode = WasWrapper.GetAppInfo(appId);
            if (appInfoNode != null)
            {
                // Both fields are read before the switch for every option, so a missing is_usb_app
                // value throws here even for options that do not use it.
                string srcType = appInfoNode["installed_source_type"]?.ToString();
                bool bUsbApp = (bool)appInfoNode["is_usb_app"];
                switch (optionIndex)
                {
                    case 1:
                    {
                        // Add to home is hidden in hotel mode and for built-in apps, matching the
                        // first guard in AddToHome.
                        if (AppsDeviceInfo.Instance.IsHotelMode || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                        {
                            bAvailable = false;
                        }

                        break;
                    }
                    case 2:
                    {
                        AppsCommonLogger.Debug("IsHotelMode = " + AppsDeviceInfo.Instance.IsHotelMode.ToString() + " ,IsParentalLock = " + AppsDeviceInfo.Instance.bParentalLock.ToString());

                        // Lock is hidden unless parental lock is on. It is also hidden in hotel
                        // mode, on product type 4 devices, for the listed IDs and for built-in
                        // apps.
                        if (AppsDeviceInfo.Instance.IsHotelMode || IsLFDModel() || !AppsDeviceInfo.Instance.bParentalLock ||
                            appId.Equals("3202106024199") || appId.Equals("Ja2mti1oVw.PSBWebApp") ||
                            appId.Equals("3202108024633") || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                        {
                            bAvailable = false;
                        }

                        break;
                    }
                    // Delete availability is exactly the removability result from
                    // CheckAppRemovable.
                    case 0:
                    {
                        if (CheckAppRemovable(appId))
                        {
                            bAvailable = true;
                        }
                        else
                        {
                            bAvailable = false;
                        }

                        break;
                    }
                    case 4:
                    {
                        // Reinstall is blocked in retail mode, for apps from the OTHER install
                        // source, for the listed IDs, for USB apps and for built-in apps. Each
                        // block leaves bAvailable false.
                        if (instance.IsRetailMode())
                        {
                            bAvailable = false;
                        }
                        else if (srcType.Equals(NpsDefine.AppInstallType.OTHER) ||
                                 appId.Equals("org.tizen.browser") ||
                                 appId.Equals("3202010022079") ||
                                 appId.Equals("20242100003") || bUsbApp ||
                                 BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                        {
                            bAvailable = false;
                        }

                        break;
                    }
                    case 5:
                    {
                        // View detail uses the same retail and source rules as reinstall, with two
                        // more listed IDs, but it does not exclude USB apps.
                        if (instance.IsRetailMode())
                        {
                            bAvailable = false;
                        }
                        else if (srcType.Equals(NpsDefine.AppInstallType.OTHER) ||
                                 appId.Equals("org.tizen.browser") ||
                                 appId.Equals("3202010022079") ||
                                 appId.Equals("20242100003") ||
                                 appId.Equals("3202106024199") ||
                                 appId.Equals("Ja2mti1oVw.PSBWebApp") ||
                                 BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                        {
                            bAvailable = false;
                        }

                        break;
                    }
                    // Index 3 and any unknown index keep the default of available.
                    default:
                    {
                        break;
                    }
                }
            }

            AppsCommonLogger.Debug("CheckOptionAvailable, optionIndex = " + optionIndex.ToString() + ", bAvailable = " + bAvailable.ToString());
            return bAvailable;
        }

        /// <summary>
        /// Runs the checks in order and shows a message popup (types 43, 28, 31) for the first one
        /// that fails. When all pass, it launches the add-to-home package with the app's details as
        /// extra data.
        /// </summary>
        public static void AddToHome(string appId, string appTitle, string iconURL)
        {
            // Hotel mode and built-in apps are rejected before the launcher lists are read.
            if (AppsDeviceInfo.Instance.IsHotelMode || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
            {
                AppsCommonLogger.Debug("Hotel Mode / builtin app doesn't support!");
                Singleton<AppsServiceManager>.GetInstance().InvokeService("AppsTabMessageBoxPopupInfo", new Dictionary<string, string>
                {
                    { "type", 43.ToString() },
                    { "command", "AppsTabMessageBoxPopupInfo" }
                });
                return;
            }
            else
            {
                AppsCommonLogger.Debug("AddToHome, appId: " + appId + ",appTitle:" + appTitle + ",iconURL:" +iconURL);
                // Check home first before add
                bool bAvailable = false;
                bool bReachMax = false;
                // The return value is ignored, because IsAvailableAddToHome always returns true;
                // only the out flags drive the next steps.
                IsAvailableAddToHome(appId, out bAvailable, out bReachMax);
                if (!bAvailable)
                {
                    AppsCommonLogger.Debug("It has already added to home,failed to add to home. ");
                    Singleton<AppsServiceManager>.GetInstance().InvokeService("AppsTabMessageBoxPopupInfo", new Dictionary<string, string>
                        {
                            { "type", 28.ToString() },
                            { "command", "AppsTabMessageBoxPopupInfo" }
                        });
                    return;
                }

                // bReachMax is only checked after bAvailable, so an app already on home reports
                // the duplicate popup instead.
                if (bReachMax)
                {
                    AppsCommonLogger.Debug("It has reached to max count,failed to add to home. ");
                    Singleton<AppsServiceManager>.GetInstance().InvokeService("AppsTabMessageBoxPopupInfo", new Dictionary<string, string>
                        {
                            { "type", 31.ToString() },
                            { "command", "AppsTabMessageBoxPopupInfo" }
                        });
                    return;
                }

                AppsCommonLogger.Debug("Add to home");

                // The package name comes from device info and is used both as the launch target
                // and inside the "--root" extra data path.
                string AddToHomePkgName = AppsDeviceInfo.Instance.AddToHomePkgName;

                try
                {
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = AddToHomePkgName;
                    AppsCommonLogger.Debug("ApplicationId : " + AddToHomePkgName);

                    // The same icon URL is sent for both the focused and unfocused states. The
                    // extras are added only when ExtraData is non-null, but the launch request is
                    // still sent without them.
                    if (appControl.ExtraData != null)
                    {
                        // add AppWidget launch data
                        appControl.ExtraData.Add("--root", "/usr/apps/" + AppsDeviceInfo.Instance.AddToHomePkgName + "/");
                        appControl.ExtraData.Add("type", "web_app");
                        appControl.ExtraData.Add("appId", appId);
                        appControl.ExtraData.Add("title", appTitle);
                        appControl.ExtraData.Add("iconPathFocus", iconURL);
                        appControl.ExtraData.Add("iconPathUnfocus", iconURL);
                    }

                    // launch
                    AppControl.SendLaunchRequest(appControl);
                }
                catch (Exception e)
                {
                    // A launch failure is only logged; no popup is shown and the caller is not
                    // told.
                    AppsCommonLogger.Debug("SendLaunchRequest exception e: " + e.ToString());
                }

                AppsCommonLogger.Debug("Add to home end");
            }
        }
    }
}
