/*
 * Shows one app as a grid tile with a title, a main thumbnail and a sub icon, drawing the images
 * from locally cached copies of server images. LoadItem reads a ListItemModel, stores its server
 * image URLs and then either blanks both images while the grid list is handling a held key, or
 * asks AppsDownloadMgr for cached paths. Missing URLs fall back to default images and set the
 * load-fail flags, which OnListItemFocusGained checks to retry. When AppsDownloadMgr reports a
 * finished download through OnDownloadComponet, the newly cached path is applied. Save-memory and
 * reset-thumbnail events blank and then restore the last applied paths, and UnloadItem undoes the
 * subscriptions made in the constructor.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Flux.SAF;

#pragma warning disable 1591

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Implementing IFSGlobalHandler lets AppsDownloadMgr, which this view subscribes to in its
    /// constructor, call OnDownloadComponet and OnRemove.
    /// </summary>
    public class GridAppItemView : AppItemBaseView, IFSGlobalHandler
    {
        private ListItemModel dataModel = null;
        private string curAppId = null;
        /// <summary>
        /// Server URLs are kept so the download callback can recompute the cache path. They are
        /// assigned only when the model supplies a non-empty value.
        /// </summary>
        private string serverThumbnailUrl = null;
        private string serverSubIcon = null;
        /// <summary>
        /// These hold the last path actually applied to each image, so that OnResetThumbnail can
        /// put it back after OnSaveMemory has blanked it.
        /// </summary>
        private string cachedMainThumbnail = null;
        private string cachedSubImage = null;

        public GridAppItemView():base(ItemType.Type_C_ImageTileBottom_02_Applist)
        {
            AppsLogger.I("GridAppItemView constructor");
            UnitSize = new UnitSize(OSDDefines.MAIN_APP_ITEM_W, OSDDefines.MAIN_APP_ITEM_H);
            UnitPosition = new UnitPosition(0, 0);
            Focusable = true;

            // Reset MainInfo Padding
            TextTileDoubleLine mainInfo = GetElement("MainInfo") as TextTileDoubleLine;
            if (mainInfo != null)
            {
                Layout infoArea = mainInfo.GetElement("InfoArea") as Layout;
                if (infoArea != null)
                {
                    infoArea.LayoutParam.Padding.Left = OSDDefines.MAIN_APP_LIST_MAININFO_LEFT_PADING;
                    infoArea.LayoutParam.Padding.Right = OSDDefines.MAIN_APP_LIST_MAININFO_LEFT_PADING;
                }
            }

            // Both event handlers registered here are removed again in UnloadItem.
            EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
            EventMediator.On("EVENT_SAVE_MEMORY", OnSaveMemory);

            EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
            EventMediator.On("EVENT_RESET_THUMBNAIL", OnResetThumbnail);

            AppsDownloadMgr.Instance.SubscribeHandler(this);
        }

        public void LoadItem(object data)
        {
            ListItemModel itemData = data as ListItemModel;
            if (itemData == null)
            {
                return;
            }

            dataModel = itemData;

            AppsLogger.Log("itemData.id = " + itemData.Id);

            MainText = itemData.MainText;
            curAppId = itemData.Id;
            // The image box is made visible only while no sub image URL has been set yet.
            if (string.IsNullOrEmpty(SubImageResourceURL))
            {
                TextTileDoubleLine mainInfo = GetElement("MainInfo") as TextTileDoubleLine;
                if (mainInfo != null)
                {
                    mainInfo.ImageBoxVisibility = true;
                }
            }

            // Clearing the current image when a new server URL arrives stops the tile from showing
            // the previous item's picture while the new one is being resolved.
            if (itemData.Thumbnail != null && itemData.Thumbnail.Length > 0)
            {
                serverThumbnailUrl = itemData.Thumbnail;
                MainImageResourceURL = "";
            }
            if (itemData.Icon != null && itemData.Icon.Length > 0)
            {
                serverSubIcon = itemData.Icon;
                SubImageResourceURL = "";
            }

            // While the grid list is responding to a held key, both images are blanked and no
            // cache lookup is made, so fast scrolling does not trigger image loads for tiles that
            // are passing by.
            bool isRepeatKeyPressed = IsRepeatKeyPressed();
            if (isRepeatKeyPressed)
            {
                MainImageResourceURL = "";
                SubImageResourceURL = "";
            } else
            {
                UpdateMainImage(itemData);
                UpdateSubImage(itemData);
            }

            // Each round-corner setter is wrapped in try/catch. Any exception it throws is logged
            // and ignored so that loading can continue.
            if (!DeviceInfo.Instance.IsRoundCornerSupport())
            {
                try
                {
                    RoundCornerEnabled = false;
                }
                catch (Exception e)
                {
                    AppsLogger.Log("Exception = " + e.Message);
                }
            }
            else
            {
                SetRoundCorner();
            }

            SetAppID(itemData.Id);

            this.UpdateLayout();
        }

        /// <summary>
        /// Unsubscribes from downloads and both events before DestroyView, so callbacks stop
        /// reaching a destroyed view.
        /// </summary>
        public override void UnloadItem()
        {
            AppsLogger.Log("UnloadItem");
            AppsDownloadMgr.Instance.UnSubscribeHandler(this);

            EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
            EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);

            DestroyView();
        }

        /// <summary>
        /// Only the displayed URLs are cleared here. The cached fields stay as they are, so
        /// OnResetThumbnail can restore the images later.
        /// </summary>
        private void OnSaveMemory(object para)
        {
            AppsLogger.Log("");
            MainImageResourceURL = "";
            SubImageResourceURL = "";
        }

        private void OnResetThumbnail(object para)
        {
            AppsLogger.Log("");
            // If no image has been applied since construction, these fields are still null and the
            // images stay unset.
            MainImageResourceURL = cachedMainThumbnail;
            SubImageResourceURL = cachedSubImage;
        }

        private void UpdateMainImage(ListItemModel model)
        {
            // The fail flag is set only when the model has no thumbnail. If a thumbnail URL exists
            // but has no cached copy yet, nothing is assigned here, and the image waits for
            // OnDownloadComponet with the "main" type.
            IsMainImageLoadFail = false;
            if (model.Thumbnail != null && model.Thumbnail.Length > 0)
            {
                string cachedUrl = AppsDownloadMgr.Instance.GetCacheImagePath(model.Id, model.Thumbnail, "main");
                if (!string.IsNullOrEmpty(cachedUrl))
                {
                    AppsLogger.Log("AppItem : " + dataModel.Id + " use cache image,  url = " + cachedUrl);
                    string cachedThumbnail = cachedUrl;
                    SetMainImage(cachedThumbnail);
                    return;
                }
            }
            else
            {
                string defaultImg = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone);
                IsMainImageLoadFail = true;
                SetMainImage(defaultImg);
            }
        }

        private void SetMainImage(string thumbnailPath)
        {
            AppsLogger.Log("MainImage thumbnailPath = " + thumbnailPath);
            // Empty paths are ignored, and so is the path already on display. Otherwise the URL is
            // cleared, then set, then recorded for OnResetThumbnail.
            if (!string.IsNullOrEmpty(thumbnailPath) && MainImageResourceURL != thumbnailPath)
            {
                MainImageResourceURL = "";
                MainImageResourceURL = thumbnailPath;
                cachedMainThumbnail = thumbnailPath;
            }
        }

        private void UpdateSubImage(ListItemModel model)
        {
            // Works like UpdateMainImage, but for the icon, using the "subIcon" cache type and the
            // common "i_icon_function_apps" resource as the fallback.
            IsSubImageLoadFail = false;
            if (model.Icon != null && model.Icon.Length > 0)
            {
                string cachedUrl = AppsDownloadMgr.Instance.GetCacheImagePath(model.Id, model.Icon, "subIcon");
                if (!string.IsNullOrEmpty(cachedUrl))
                {
                    AppsLogger.Log("cache SubImage exists, subIcon = " + cachedUrl);
                    string subIcon = cachedUrl;
                    SetSubImage(subIcon);
                    return;
                }
            }
            else
            {
                string defaultImg = ResourceManager.GetCommonResourcePath("i_icon_function_apps");
                IsSubImageLoadFail = true;
                SetSubImage(defaultImg);
            }
        }

        private void SetSubImage(string subIcon)
        {
            AppsLogger.Log("curAppId = " + curAppId + ", subIcon = " + subIcon);
            // Works the same way as SetMainImage, recording the path in cachedSubImage.
            if (!string.IsNullOrEmpty(subIcon) && SubImageResourceURL != subIcon)
            {
                SubImageResourceURL = "";
                SubImageResourceURL = subIcon;
                cachedSubImage = subIcon;
            }
        }

        private void SetRoundCorner()
        {
            AppsLogger.Log("start");
            TextTileDoubleLine mainInfo = GetElement("MainInfo") as TextTileDoubleLine;
            if (mainInfo != null)
            {
                // Applies the rounded-corner styling to the MainInfo element: its plane colour,
                // the item gap, and small rounded corners on its MainImage box. Each element is
                // checked for null before it is styled.
                mainInfo.ThemeColor["PlaneColorInternal"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_110;
                Layout infoArea = mainInfo.GetElement("InfoArea") as Layout;
                if (infoArea != null)
                {
                    infoArea.LayoutParam.ItemGap = OSDDefines.MAIN_APP_LIST_MAININFO_ITEM_GAP;
                }

                ImageBox imageBox = mainInfo.GetElement("MainImage") as ImageBox;
                if (imageBox != null)
                {
                    AppsLogger.Log("");
                    try
                    {
                        imageBox.RoundCornerEnabled = true;
                        imageBox.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.SIZE_SMALL;
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("Exception = " + e.Message);
                    }
                }

            }

            TextTileDoubleLine textTile = GetElement("TextTile") as TextTileDoubleLine;
            if (textTile != null)
            {
                try
                {
                    // Turns on the image stroke for the TextTile element. As with the other
                    // styling, any exception is logged and ignored.
                    textTile.MainImageStrokeEnabled = true;
                }
                catch (Exception e)
                {
                    AppsLogger.Log("Exception = " + e.Message);
                }
            }
        }

        public void OnListItemFocusLost(object sender)
        {
            AppsLogger.Log("");
        }

        public void OnListItemFocusGained(object sender)
        {
            AppsLogger.Log("appitem's title :" + MainText + ", IsMainImageLoadFail : "
                + IsMainImageLoadFail.ToString());
            bool isRepeatKeyPressed = IsRepeatKeyPressed();
            if (isRepeatKeyPressed)
            {
                AppsLogger.Log("no need load thumbnail ");
                return;
            }

            // Retries only images that fell back to a default, whether through the fail flag or
            // because the URL still equals the default path. An image that is blank because no
            // cached copy exists yet is not retried here.
            if (IsMainImageLoadFail || MainImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone))
            {
                UpdateMainImage(this.ItemData);
            }

            if (IsSubImageLoadFail || SubImageResourceURL == ResourceManager.GetCommonResourcePath("i_icon_function_apps"))
            {
                UpdateSubImage(this.ItemData);
            }
        }

        private bool IsRepeatKeyPressed()
        {
            // when key pressed repeatdly, do not restore thumbnail
            ListBase responsedRepeatObject = CommonFunctions.GetResponsedRepeatKeyObject();
            if (responsedRepeatObject != null)
            {
                // Only a held key on the list named "MainGroupView.GridList" counts as repeating.
                // A repeat on any other list returns false.
                if (responsedRepeatObject?.Name == "MainGroupView.GridList")
                {
                    AppsLogger.Log("repeatKey pressed, no need load thumbnail ");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the SUCCESS and SKIP results are handled; every other result is ignored. The whole
        /// body runs inside try/catch, so a malformed key is logged instead of thrown.
        /// </summary>
        public void OnDownloadComponet(FSDownloadManager.FSUrl url, FSDLResult result)
        {
            try
            {
                AppsLogger.Log("url = " + url + ", result = " + result.ToString() + ", key = " + url?.key);
                switch (result)
                {
                    case FSDLResult.SUCCESS:
                    case FSDLResult.SKIP:
                        {
                            // Cached images are applied only while the app is in the Active or
                            // Resume state.
                            if (AppController.GetAppState() == AppController.AppState.Stat_Active || AppController.GetAppState()==AppController.AppState.Stat_Resume)
                            {
                                // The key is split on "-" into an app id and an image type. For
                                // example, "abc-main" gives callbackAppId "abc" and type "main".
                                // callbackAppId is only logged: the path is recomputed from this
                                // tile's curAppId and its stored server URL.
                                string[] parts = url?.key?.Split("-");
                                var callbackAppId = parts[0];
                                var type = parts[1];
                                AppsLogger.Log("curAppId =" + curAppId + ", callbackAppId :" + callbackAppId + ", type :" + type);
                                switch (type)
                                {
                                    case "main":
                                        {
                                            string mainLocalPath = AppsDownloadMgr.Instance.GetCacheImagePath(curAppId, serverThumbnailUrl, "main");
                                            if (!string.IsNullOrWhiteSpace(mainLocalPath))
                                            {
                                                // The assignment is skipped when the same path is
                                                // already on display. Unlike SetMainImage, the URL
                                                // is not cleared first.
                                                if (MainImageResourceURL != mainLocalPath)
                                                {
                                                    AppsLogger.Log("set mainImage localPath ");
                                                    MainImageResourceURL = mainLocalPath;
                                                    cachedMainThumbnail = mainLocalPath;
                                                }
                                            }
                                            break;
                                        }
                                    case "subIcon":
                                        {
                                            string subLocalPath = AppsDownloadMgr.Instance.GetCacheImagePath(curAppId, serverSubIcon, "subIcon");
                                            AppsLogger.Log("subLocal: " + subLocalPath);
                                            if (!string.IsNullOrWhiteSpace(subLocalPath))
                                            {
                                                if (SubImageResourceURL != subLocalPath)
                                                {
                                                    AppsLogger.Log("set subIcon localPath ");
                                                    SubImageResourceURL = subLocalPath;
                                                    cachedSubImage = subLocalPath;
                                                }
                                            }
                                            break;
                                        }
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                AppsLogger.Log("AppState is not active/resume, no need set thumbnail ");
                            }

                            break;
                        }
                    default:
                        break;
                }
            }
            catch(Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Removal notifications are only logged. The images currently shown are left unchanged.
        /// </summary>
        public void OnRemove(string url)
        {
            AppsLogger.Log("url = " + url);
        }
    }
}
#pragma warning restore 1591
