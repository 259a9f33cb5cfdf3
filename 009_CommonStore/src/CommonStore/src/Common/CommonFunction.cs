/*
 * Shared static helpers for the store UI: choosing placeholder and downloaded-app icon paths,
 * filling server thumbnail URLs with sizes for the screen class, measuring text, and holding UI
 * state for the whole process. The screen class comes from GetGraphicsUIType, which reads the
 * graphics maximum resolution from system config on every call. That value drives both the icon
 * file size ladder and the thumbnail URL sizes. The main root and the popup root are created
 * lazily by their Create methods and must exist before FindListByName and the text measuring
 * methods run, because those reach them through the static fields. The caller id, the accumulated
 * message, the cached account icon and the repeat-key list are plain static slots with no locking.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Tizen;
using Tizen.Applications;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using static Tizen.TV.Service.CommonStore.CommonDefines;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Every member except GetStackInfo is static, so all callers share the fields below.
    /// </summary>
    public class CommonFunctions
    {
        /// <summary>
        /// Main UI root; it is null until CreateRootLaylout runs, and FindListByName searches
        /// beneath it.
        /// </summary>
        private static MainRoot rootLayout = null;
        /// <summary>
        /// Popup root layer; it is null until CreatePopupRootLaylout runs, and the text measuring
        /// methods attach temporary text boxes to it.
        /// </summary>
        private static RootLayout popupRootLayout = null;
        private static string callerID = "";
        /// <summary>
        /// Comma-joined collection of messages built by UpdateWholeMsg; only ClearWholeMsg empties
        /// it.
        /// </summary>
        private static StringBuilder wholeMsg = new StringBuilder();
        /// <summary>
        /// Cached account icon path, filled by the first GetDefaultSSOIcon call that finds it
        /// empty.
        /// </summary>
        private static string defaultUserSSOIcon = null;
        /// <summary>
        /// List registered through SetResponseRepeatKeyObject; it stays set until it is replaced.
        /// </summary>
        private static Tizen.TV.FLUX.Component.ListBase repeatKeyObject = null;

        /// <summary>
        /// Maps a list type to a bundled placeholder image under the resource image path. The main
        /// banner type returns an empty string, so callers get no placeholder for it. Any type not
        /// listed falls back to the 16:9 thumbnail.
        /// </summary>
        public static string GetDefaultImg(CommonDefines.LinearType type)
        {
            string imgString = "";

            switch (type)
            {
                case LinearType.eLinearMainBanner:
                    break;

                case LinearType.eLinearMainApp:
                case LinearType.eLinearMainCategory:
                case LinearType.eLinearMainDeeplink:
                case LinearType.eLinearDetailScreenShot:
                    imgString = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_16_9.png";
                    break;

                case LinearType.eLinearMainDownload:
                case LinearType.eLinearMainGenre:
                    imgString = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_250.png";
                    break;

                case LinearType.eLinearSetting:
                case LinearType.eLinearDetailThumbnail:
                    imgString = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_298.png";
                    break;

                case LinearType.eLinearDetail:
                    imgString = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_198.png";
                    break;

                default:
                    imgString = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_16_9.png";
                    break;
            }
            return imgString;
        }

        /// <summary>
        /// Resolves the on-disk icon for a downloaded app, trying larger sizes first. A null record
        /// returns an empty string, while a record with no app id returns the download-type
        /// placeholder from GetDefaultImg.
        /// </summary>
        public static string GetDownloadAppThumbnail(JsonData jData)
        {
            if (jData == null)
            {
                return "";
            }
            string appid = "";
            if (jData["app_id"] != null && (jData["app_id"]).ToString().Length > 0)
            {
                appid = (jData["app_id"]).ToString();
            }
            AppsLogger.Log("GetDownloadAppThumbnail appid = " + appid, AppsLogger.LogLevel.LOG_ERROR);
            string iconpath = "";
            string icon_url = "";
            // icon_url comes from app_icon_path when that is set, otherwise from panel_icon. It is
            // used as a raw prefix, so a size file name such as 304x304.png is appended directly
            // to it.
            if (appid != "")
            {
                if (jData["app_icon_path"] != null && (jData["app_icon_path"]).ToString().Length > 0)
                {
                    icon_url = (jData["app_icon_path"]).ToString();
                    AppsLogger.Log("GetDownloadAppThumbnail app_icon_path = " + icon_url, AppsLogger.LogLevel.LOG_ERROR);
                }
                else if (jData["panel_icon"] != null && (jData["panel_icon"]).ToString().Length > 0)
                {
                    icon_url = (jData["panel_icon"]).ToString();
                    AppsLogger.Log("GetDownloadAppThumbnail panel_icon = " + icon_url, AppsLogger.LogLevel.LOG_ERROR);
                }

                // The 448 size is tried only on a 4k UI; on 2k the search starts at 304. Example
                // on 4k with prefix "x/": it checks x/448x448.png, then x/304x304.png, then
                // x/224x224.png, and returns the first one that exists.
                if (GetGraphicsUIType() == "4k")
                {
                    iconpath = icon_url + "448x448.png";

                    bool bFileExist = File.Exists(iconpath);
                    AppsLogger.Log("GetDownloadAppThumbnail 4k bFileExist = " + bFileExist.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    if (bFileExist)
                    {
                        AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconpath, AppsLogger.LogLevel.LOG_ERROR);
                        return iconpath;
                    }
                }

                iconpath = icon_url + "304x304.png";
                bool bFileExist_2k = File.Exists(iconpath);
                AppsLogger.Log("GetDownloadAppThumbnail 2k bFileExist = " + bFileExist_2k.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if (bFileExist_2k)
                {
                    AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconpath, AppsLogger.LogLevel.LOG_ERROR);
                    return iconpath;
                }
                iconpath = icon_url + "224x224.png";
                bool bFileExist_224x224 = File.Exists(iconpath);
                AppsLogger.Log("GetDownloadAppThumbnail 224x224 bFileExist = " + bFileExist_224x224.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if (bFileExist_224x224)
                {
                    AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconpath, AppsLogger.LogLevel.LOG_ERROR);
                    return iconpath;
                }
                AppsLogger.Log("Get default app icon from app package.", AppsLogger.LogLevel.LOG_ERROR);
                // The last resort is icon.png in the shared per-app icon directory. It is returned
                // without an existence check, so the caller may receive a path to a file that is
                // not there.
                iconpath = "/opt/share/webappservice/apps_icon/all/" + appid + "/icon.png";
                AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconpath, AppsLogger.LogLevel.LOG_ERROR);
                return iconpath;
            }
            return GetDefaultImg(CommonDefines.LinearType.eLinearMainDownload);
        }

        /// <summary>
        /// Uses the same size ladder as GetDownloadAppThumbnail, but the prefix is always the
        /// shared per-app icon directory built from appId. As a result the final icon.png fallback
        /// sits in the same folder as the sized files. appId is not checked; a null or empty value
        /// concatenates as empty text.
        /// </summary>
        public static string GetDownloadAppIconWhileInstallFromServer(string appId)
        {
            string iconpath = "";
            string str_icn_pre_path = "";
            str_icn_pre_path = "/opt/share/webappservice/apps_icon/all/" + appId + "/";

            if (GetGraphicsUIType() == "4k")
            {
                iconpath = str_icn_pre_path + "448x448.png";
                bool bFileExist = File.Exists(iconpath);
                AppsLogger.Log("GetDownloadAppThumbnail 4k bFileExist = " + bFileExist.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if (bFileExist)
                {
                    AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconpath, AppsLogger.LogLevel.LOG_ERROR);
                    return iconpath;
                }
            }
            iconpath = str_icn_pre_path + "304x304.png";
            bool bFileExist_2k = File.Exists(iconpath);
            AppsLogger.Log("GetDownloadAppThumbnail 2k bFileExist = " + bFileExist_2k.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (bFileExist_2k)
            {
                AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconpath, AppsLogger.LogLevel.LOG_ERROR);
                return iconpath;
            }
            iconpath = str_icn_pre_path + "224x224.png";
            bool bFileExist_224x224 = File.Exists(iconpath);
            AppsLogger.Log("GetDownloadAppThumbnail 224x224 bFileExist = " + bFileExist_224x224.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (bFileExist_224x224)
            {
                AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconpath, AppsLogger.LogLevel.LOG_ERROR);
                return iconpath;
            }
            AppsLogger.Log("Get default app icon from app package.", AppsLogger.LogLevel.LOG_ERROR);
            iconpath = "/opt/share/webappservice/apps_icon/all/" + appId + "/icon.png";
            AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconpath, AppsLogger.LogLevel.LOG_ERROR);
            return iconpath;
        }

        /// <summary>
        /// Reads the panel's physical resolution from system config and labels it. Here 7680x4320
        /// is labelled "4k" and 3840x2160 is labelled "2k". Any other size returns an empty string.
        /// </summary>
        public static string GetPanelResolution()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string resolution = "";

            int width = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_width");
            int height = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_height");

            AppsLogger.Log("GetPanelResolution width : " + width.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("GetPanelResolution height : " + height.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            //Check UI type
            if (width == 7680 && height == 4320)
            {
                resolution = "4k";
            }

            if (width == 3840 && height == 2160)
            {
                resolution = "2k";
            }
            AppsLogger.Log("resolution : " + resolution, AppsLogger.LogLevel.LOG_ERROR);

            return resolution;
        }

        /// <summary>
        /// Classifies the UI by the graphics plane's maximum resolution rather than by the panel.
        /// Only an exact 3840x2160 yields "4k"; 1920x1080 and every other pair yield "2k", so
        /// callers only ever see these two values.
        /// </summary>
        public static string GetGraphicsUIType()
        {
            AppsLogger.Log("GetGraphicsUIType", AppsLogger.LogLevel.LOG_ERROR);
            string uiType = "";
            int width = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
            int height = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");

            AppsLogger.Log("GetGraphicsUIType width : " + width.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("GetGraphicsUIType height : " + height.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            //Check UI type
            if (width == 3840 && height == 2160)
            {
                uiType = "4k";
            }
            else if (width == 1920 && height == 1080)
            {
                uiType = "2k";
            }
            else
            {
                uiType = "2k";
            }

            AppsLogger.Log("This model's UI type is : " + uiType, AppsLogger.LogLevel.LOG_ERROR);

            return uiType;
        }

        /// <summary>
        /// Fills the {w} and {h} placeholders in a server thumbnail URL with the pixel size for the
        /// given thumbnail type and the current UI class. Example: on 4k, eAppContentThumbnail
        /// turns "img_{w}x{h}.jpg" into "img_420x236.jpg"; on 2k the same call gives
        /// "img_352x198.jpg".
        /// </summary>
        public static string GetReplacedThumbnailUrl(CommonDefines.ThumbnailType thumbnailtype, string originalServerUrl)
        {
            AppsLogger.Log("GetReplacedThumbnailUrl originalServerUrl = " + originalServerUrl, AppsLogger.LogLevel.LOG_ERROR);

            string sValidUrl = "";
            string strUIType = CommonFunctions.GetGraphicsUIType();
            string widthSize = "";
            string heightSize = "";
            if (strUIType == "2k")
            {
                AppsLogger.Log("2K model,  normal image.", AppsLogger.LogLevel.LOG_ERROR);
                switch (thumbnailtype)
                {
                    case CommonDefines.ThumbnailType.eRecommendedIcon:
                    case CommonDefines.ThumbnailType.ePopularThisWeekIcon:
                    case CommonDefines.ThumbnailType.eDownloadedIcon:
                    case CommonDefines.ThumbnailType.eSettingIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;
                    case CommonDefines.ThumbnailType.eAppContentIcon:
                        widthSize = "80";
                        heightSize = "80";
                        break;
                    case CommonDefines.ThumbnailType.eDetailBigIcon:
                        widthSize = "152";
                        heightSize = "152";
                        break;

                    case CommonDefines.ThumbnailType.eDetailRelatedAppIcon:
                        widthSize = "224";
                        heightSize = "224";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentThumbnail:
                        widthSize = "352";
                        heightSize = "198";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotThumbnail:
                        widthSize = "392";
                        heightSize = "221";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotLargerThumbnail:
                        widthSize = "1206";
                        heightSize = "678";
                        break;
                    // A type not listed leaves both sizes empty, so the placeholders are removed
                    // rather than filled. For example, "img_{w}x{h}.jpg" becomes "img_x.jpg".
                    default:
                        break;
                }
            }
            else if (strUIType == "4k")
            {
                AppsLogger.Log("This is 4K model,  use 4K image.", AppsLogger.LogLevel.LOG_ERROR);
                switch (thumbnailtype)
                {
                    case CommonDefines.ThumbnailType.eRecommendedIcon:
                    case CommonDefines.ThumbnailType.ePopularThisWeekIcon:
                    case CommonDefines.ThumbnailType.eDownloadedIcon:
                    case CommonDefines.ThumbnailType.eSettingIcon:
                        widthSize = "448";
                        heightSize = "448";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentIcon:
                        widthSize = "152";
                        heightSize = "152";
                        break;

                    case CommonDefines.ThumbnailType.eDetailBigIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;

                    case CommonDefines.ThumbnailType.eDetailRelatedAppIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentThumbnail:
                        widthSize = "420";
                        heightSize = "236";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotThumbnail:
                        widthSize = "800";
                        heightSize = "450";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotLargerThumbnail:
                        widthSize = "1920";
                        heightSize = "1080";
                        break;
                    default:
                        break;
                }
            }
            AppsLogger.Log("Image Resolution : widthSize = " + widthSize + ", heightSize = " + heightSize, AppsLogger.LogLevel.LOG_ERROR);
            // originalServerUrl must not be null, because Replace is called on it directly.
            sValidUrl = originalServerUrl.Replace("{w}", widthSize).Replace("{h}", heightSize);
            AppsLogger.Log("GetReplacedThumbnailUrl thumbnailtype = " + thumbnailtype.ToString() + ", validThumbnailUrl = " + sValidUrl, AppsLogger.LogLevel.LOG_ERROR);
            return sValidUrl;
        }

        /// <summary>
        /// Forces a relayout of the given layout. layoutName only changes the log text, and a null
        /// layout is logged and otherwise ignored.
        /// </summary>
        public static void UpdateLayout(Tizen.TV.FLUX.Component.Layout targetLayout, string layoutName = "")
        {
            if (targetLayout != null)
            {
                if (layoutName == "")
                {
                    AppsLogger.Log("UpdateLayout start, targetLayout.Name : " + targetLayout.Name, AppsLogger.LogLevel.LOG_ERROR);
                }
                else
                {
                    AppsLogger.Log("UpdateLayout start, targetLayout.Name : " + targetLayout.Name + " and  Layout name parm  : " + layoutName, AppsLogger.LogLevel.LOG_ERROR);
                }

                targetLayout.UpdateLayout();
                AppsLogger.Log("UpdateLayout end", AppsLogger.LogLevel.LOG_ERROR);
            }
            else
            {
                AppsLogger.Log("targetLayout is null", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Detaches and disposes any object. If the object is a NUI View with a parent, it is first
        /// removed from that parent. Its public Dispose method is then found by reflection and
        /// invoked with no arguments.
        /// </summary>
        public static void ComponentDispose(Object obj)
        {
            try
            {
                AppsLogger.I("");
                if (obj != null)
                {
                    Tizen.NUI.BaseComponents.View view = obj as Tizen.NUI.BaseComponents.View;
                    if (null != view && null != view.GetParent())
                    {
                        view.GetParent()?.Remove(view);
                    }
                    // GetMethod throws if several public Dispose overloads exist, and Invoke
                    // throws if the method it finds needs arguments. Both cases land in the catch
                    // below, which only logs, so a failed dispose never reaches the caller.
                    MethodInfo m = obj.GetType().GetMethod("Dispose");
                    if (null != m)
                    {
                        m.Invoke(obj, null);
                    }
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("ComponentDispose ex = " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Measures the rendered width of single-line text at a given height and point size. It
        /// adds a throwaway text box to the popup root, reads its size, then removes and disposes
        /// it. CreatePopupRootLaylout must have run first, because popupRootLayout is used without
        /// a null check.
        /// </summary>
        public static int GetTextWidth(string text, int height, int pointSize)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            int textWidth = -1;
            TextBox newtextBox = new TextBox("C_TextBoxSingleLine_01");
            newtextBox.UnitSizeHeight = height;
            newtextBox.PointSize = pointSize;
            newtextBox.Text = text;
            newtextBox.OverflowOption = Tizen.NUI.LayoutItemOption.Overflow.ClipEllipsis;
            popupRootLayout.Add(newtextBox);
            // The initial -1 is always overwritten here, so it is never the returned value.
            textWidth = newtextBox.UnitSize.Width;

            popupRootLayout.Remove(newtextBox);
            newtextBox.Dispose();
            AppsLogger.Log("textWidth :" + textWidth.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            return textWidth;
        }

        /// <summary>
        /// Performs the same measurement as the three-argument overload but keeps the point size
        /// defined by the single-line style.
        /// </summary>
        public static int GetTextWidth(string text, int height)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            int textWidth = -1;
            TextBox newtextBox = new TextBox("C_TextBoxSingleLine_01");
            newtextBox.UnitSizeHeight = height;
            newtextBox.OverflowOption = Tizen.NUI.LayoutItemOption.Overflow.ClipEllipsis;
            newtextBox.Text = text;

            popupRootLayout.Add(newtextBox);
            textWidth = newtextBox.UnitSize.Width;

            popupRootLayout.Remove(newtextBox);
            newtextBox.Dispose();
            AppsLogger.Log("textWidth :" + textWidth.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            return textWidth;
        }

        /// <summary>
        /// Multi-line counterpart: it fixes the width and reads back the height the text needs at
        /// fontSize, which defaults to 32. It also requires the popup root to exist already.
        /// </summary>
        public static int GetTextHeightForWidth(string text, int width, int fontSize = 32)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            int textHeight = -1;
            TextBox newtextBox = new TextBox("C_TextBoxMultiLine_01");
            newtextBox.UnitSizeWidth = width;
            newtextBox.Text = text;
            newtextBox.PointSize = fontSize;
            newtextBox.OverflowOption = Tizen.NUI.LayoutItemOption.Overflow.ClipEllipsis;
            popupRootLayout.Add(newtextBox);
            textHeight = newtextBox.UnitSize.Height;
            popupRootLayout.Remove(newtextBox);
            newtextBox.Dispose();
            AppsLogger.Log("textHeight :" + textHeight.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            return textHeight;
        }

        /// <summary>
        /// Creates the main root once and does nothing on later calls, so GetRootParent returns
        /// null only before the first call.
        /// </summary>
        public static void CreateRootLaylout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (rootLayout == null)
            {
                rootLayout = new MainRoot();
                AppsLogger.Log("CreateRootLaylout end", AppsLogger.LogLevel.LOG_ERROR);

            }
        }

        public static MainRoot GetRootParent()
        {
            return rootLayout;
        }

        /// <summary>
        /// Creates the popup root once on the window's default layer, with a transparent
        /// background, raised to the top so popups draw above the main root and detail screens.
        /// </summary>
        public static void CreatePopupRootLaylout(Layout parentLayout = null)
        {

            if (popupRootLayout == null)
            {
                popupRootLayout = new RootLayout(Tizen.NUI.Window.Instance.GetDefaultLayer(), LayoutTypes.Vertical);
                // Transparent mode로 enable 시키면 touch 불가능 해지므로 기본 값 사용.
                popupRootLayout.BackgroundColor = Tizen.NUI.Color.Transparent;
                popupRootLayout.Name = "popupRoot";
                popupRootLayout.RaiseToTop();//공통 popup 및 상세화면 위로, 공통 popup 에서 부모layout 이 필요하여 provider 에서 parentLayout 을 만들지 못함.
                popupRootLayout.Focusable = true;
                // For the common detail screen, the popup root's size is copied into
                // OSDDefines.Multi_SCREEN_W and Multi_SCREEN_H. Those values are set only if this
                // branch runs during the first creation.
                if (CommonStatusFunction.IsCommonDetail)
                {
                    AppsLogger.Log("popupRootLayout UnitSize W:" + popupRootLayout.UnitSize.Width + ",H:" + popupRootLayout.UnitSize.Height, AppsLogger.LogLevel.LOG_ERROR);
                    OSDDefines.Multi_SCREEN_W = popupRootLayout.UnitSize.Width;
                    OSDDefines.Multi_SCREEN_H = popupRootLayout.UnitSize.Height;
                }
            }
        }

        public static Tizen.TV.FLUX.Component.Layout GetPopupParent()
        {
            return popupRootLayout;
        }

        /// <summary>
        /// Stores the caller id that GetCallerID reads back; it holds an empty string until set.
        /// </summary>
        public static void SetCallerID(string caller)
        {
            AppsLogger.Log("CallerID = " + caller, AppsLogger.LogLevel.LOG_ERROR);
            callerID = caller;
        }

        public static string GetCallerID()
        {
            return callerID;
        }

        /// <summary>
        /// Names the current view. When a basic popup is showing, its popup type decides the name,
        /// and any type other than the three listed keeps "Not Found". Otherwise the router's
        /// current view name is returned.
        /// </summary>
        public static string GetCurrentViewName()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string curViewName = "Not Found";

            if (PopupController.BIsBasicPopupShow())
            {
                switch (PopupController.CurrentBasicType)
                {
                    case CommonDefines.PopupType.MessageBox:
                        curViewName = "MessageBoxPopup";
                        break;
                    case CommonDefines.PopupType.RatingPopup:
                        curViewName = "RatingPopup";
                        break;
                    case CommonDefines.PopupType.ContextMenu:
                        curViewName = "ContextMenuPopup";
                        break;
                }
            }
            else
            {
                AppsLogger.Log("get viewname from router", AppsLogger.LogLevel.LOG_ERROR);
                curViewName = Router.GetInstance().GetCurViewName();
            }

            AppsLogger.Log("currentViewName:" + curViewName, AppsLogger.LogLevel.LOG_ERROR);
            return curViewName;
        }
        //위젯 이름에서, "," 전 scope name 을 얻고 , 하부트리에서 해당 리스트를 찾는다.
        public static ListBase FindListByName(string widgetName)
        {
            // Example: "AppList,3" searches for a child named "AppList". A name with no comma
            // makes IndexOf return -1, so Substring throws; a main root that was never created
            // throws as well. The catch turns both cases into null, and a found view that is not a
            // ListBase also yields null.
            try
            {
                AppsLogger.Log("Find name = " + widgetName, AppsLogger.LogLevel.LOG_ERROR);

                ListBase findList = null;
                if (widgetName != null)
                {

                    int position = widgetName.IndexOf(",");
                    AppsLogger.Log(", position is : " + position.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                    string currentName = widgetName.Substring(0, position);
                    AppsLogger.Log("currentName : " + currentName, AppsLogger.LogLevel.LOG_ERROR);

                    Tizen.NUI.BaseComponents.View find = CommonFunctions.GetRootParent().FindChildByName(currentName);
                    if (find != null)
                    {
                        findList = find as ListBase;
                        AppsLogger.Log("findList.Name : " + findList?.Name, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
                return findList;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                return null;
            }
        }

        /// <summary>
        /// Appends a message to the shared builder after removing every CRLF pair; a lone \n or \r
        /// remains. Entries are separated by commas, and null or empty input is skipped, so
        /// "a\r\nb" followed by "c" builds "ab,c".
        /// </summary>
        public static void UpdateWholeMsg(string str)
        {
            if (str != null && str.Length > 0)
            {
                string regSearch = Regex.Replace(str, @"\r\n", "");
                if (wholeMsg.Length > 0)
                {
                    wholeMsg.Append(",");
                }
                wholeMsg.Append(regSearch);
            }
        }

        /// <summary>
        /// Returns the shared builder itself, so later UpdateWholeMsg or ClearWholeMsg calls change
        /// what the caller holds.
        /// </summary>
        public static StringBuilder GetWholeMsg()
        {
            return wholeMsg;
        }

        public static void ClearWholeMsg()
        {
            wholeMsg.Clear();
        }

        /// <summary>
        /// Logs a long string in pieces of at most 800 characters, between a name header and an end
        /// marker. Example: 2000 characters log as 800, 800 and 400. The last piece is shortened to
        /// what remains so Substring stays in range, and null or empty input logs nothing.
        /// </summary>
        public static void PrintfWholeStr(string name, string str)
        {
            if (string.IsNullOrEmpty(str))
                return;

            int maxPrintCount = 800;
            AppsLogger.Log(name + ":", AppsLogger.LogLevel.LOG_ERROR);

            for (int ncount = 0; ncount < str.Length;)
            {
                if ((ncount + maxPrintCount) >= str.Length)
                    maxPrintCount = str.Length - ncount;
                AppsLogger.Log(str.Substring(ncount, maxPrintCount), AppsLogger.LogLevel.LOG_ERROR);
                ncount += maxPrintCount;
            }
            AppsLogger.Log("end~", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Looks up the account icon path and caches it. If the lookup gives null or empty, the
        /// next call tries again.
        /// </summary>
        public static string GetDefaultSSOIcon()
        {
            AppsLogger.Log("defaultUserSSOIcon = " + defaultUserSSOIcon, AppsLogger.LogLevel.LOG_ERROR);
            if (string.IsNullOrEmpty(defaultUserSSOIcon))
            {
                defaultUserSSOIcon = ResourceManager.GetCommonResourcePath("i_icon_function_account");
            }
            return defaultUserSSOIcon;
        }

        /// <summary>
        /// Shows the PRESS_RETURN message box by passing its type as msgBoxType in the popup data,
        /// with no parent argument.
        /// </summary>
        public static void DisplayPressReturnPopup()
        {
            JsonData data = new JsonData();
            data["msgBoxType"] = (int)PopupController.MessageBoxType.PRESS_RETURN;
            PopupController.ShowPopup(PopupType.MessageBox, null, data);
        }

        /// <summary>
        /// Stores the list, or null to clear it, for GetResponsedRepeatKeyObject, which returns
        /// that same reference.
        /// </summary>
        public static void SetResponseRepeatKeyObject(ListBase listBase)
        {
            AppsLogger.Log("listBase = " + listBase?.Name, AppsLogger.LogLevel.LOG_ERROR);
            repeatKeyObject = listBase;
        }

        public static Tizen.TV.FLUX.Component.ListBase GetResponsedRepeatKeyObject()
        {
            if (repeatKeyObject != null)
            {
                return repeatKeyObject;
            }
            return null;
        }

        /// <summary>
        /// Logs the current call stack frame by frame as method, file and line. Passing true asks
        /// StackTrace to capture file information.
        /// </summary>
        private void GetStackInfo()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            var st = new global::System.Diagnostics.StackTrace(true);
            AppsLogger.Log("st.FrameCount = " + st.FrameCount.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            for (int i = 0; i < st.FrameCount; i++)
            {
                // Note that this numbers will be properly filled only on Debug build
                var sf = st.GetFrame(i);
                AppsLogger.Log($"{sf.GetMethod()}:{sf.GetFileName()}:{sf.GetFileLineNumber()}", AppsLogger.LogLevel.LOG_ERROR);
            }
        }
    }
}
