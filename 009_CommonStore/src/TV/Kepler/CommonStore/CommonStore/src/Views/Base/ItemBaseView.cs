/*
 * Base view for store item tiles built on the FLUX ImageTileBottom component. The constructor
 * turns an ItemType into a component style name for the base class. It rounds the main image
 * corners for the four basic-tile types, except in lite mode. It also subscribes to image loading
 * events from the tile and from its MainInfo text tile. When either image reports FAILED, the
 * matching handler swaps in a fallback image. Subclasses override UnloadItem and UpdateItem.
 * DestroyView resets state, detaches both handlers and disposes the view.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonStore
{
    public class ItemBaseView : ImageTileBottom
    {

        /// <summary>
        /// DestroyView resets both flags to false.
        /// </summary>
        public bool IsMainImageLoadFail = false;
        public bool IsSubImageLoadFail = false;
        public string ItemTitle = "";

        public enum ItemType
        {
            Type_TypeNone,
            Type_C_ImageTileBottom_02_Applist,
            Type_C_ImageTileBasic_02_Download,
            Type_C_ImageTileBasic_02_Setting,
            Type_C_ImageTileBasic_02_ScreenShot,
            Type_C_ImageTileBasic_02_Related,
            Type_C_ImageTileBottom_01_Deeplink
        }
        /// <summary>
        /// Kept for subclasses; DestroyView resets it to Type_TypeNone.
        /// </summary>
        protected ItemType itemType;

        TextTileBase textTile = null;
        ImageBox mainImage = null;
        /// <summary>
        /// The style name comes from a static helper because it is needed before the instance
        /// exists; for example, Type_C_ImageTileBasic_02_Setting gives "C_ImageTileBasic_02".
        /// </summary>
        public ItemBaseView(ItemType type) : base(GetImageItemType(type))
        {
            this.itemType = type;
            if (!DeviceInfo.Instance.LiteMode)
            {
                // Only the four basic-tile types get the 2-unit radius; Applist and Deeplink tiles
                // keep the component's own corners.
                if (type == ItemType.Type_C_ImageTileBasic_02_Download || type == ItemType.Type_C_ImageTileBasic_02_Setting || type == ItemType.Type_C_ImageTileBasic_02_ScreenShot || type == ItemType.Type_C_ImageTileBasic_02_Related)
                {
                    // The as-cast gives null when the element is missing or of another type, hence
                    // the check below.
                    mainImage = this.GetElement("MainImage") as ImageBox;
                    if (mainImage != null)
                    {
                        mainImage.UnitCornerRadius = 2f;
                    }
                }
            }

            MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;

            textTile = this.GetElement("MainInfo") as TextTileBase;
            if (textTile != null)
            {
                // Failures of the text tile's own image come back through
                // OnSubImageReceivedLoadingState.
                textTile.MainImageReceivedLoadingState += OnSubImageReceivedLoadingState;
            }

            Layout additionalArea = this.GetElement("AdditionalArea") as Layout;
            if (additionalArea != null)
            {
                additionalArea.LayoutParam.EnableRTL = true;
            }
        }

        /// <summary>
        /// Drops the element references but neither detaches the handlers nor disposes the view.
        /// </summary>
        public virtual void UnloadItem()
        {
            mainImage = null;
            textTile = null;

            AppsLogger.I(" ");
        }

        /// <summary>
        /// Both UpdateItem overloads only log here; subclasses supply the real update.
        /// </summary>
        public virtual void UpdateItem(ListHBridge bridge, int groupIndex, int itemIndex)
        {
            AppsLogger.I(" ");
        }

        public virtual void UpdateItem(Bridge bridge, int groupIndex, int itemIndex)
        {
            AppsLogger.I(" ");
        }

        private void OnMainImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes type)
        {
            try
            {
                // The sender is cast only to log its appID; any other sender logs an empty appid.
                AppItemBaseView target = sender as AppItemBaseView;
                string appid = "";
                if (target != null)
                {
                    appid = target.appID;
                }

                AppsLogger.Log($"appid = {appid}, loading status type = {type.ToString()}");
                // Only FAILED changes state, by loading the default linear main-app image; other
                // statuses are only logged.
                if (type == ImageBox.LoadingStatusTypes.FAILED)
                {
                    MainImageResourceURL = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearMainApp);
                }
            }
            
            catch (Exception err)
            {
                // Exceptions are logged and swallowed, so they never reach the code that raised
                // the loading event.
                AppsLogger.Log("error message : " + err.Message);
            }     
        }

        private void OnSubImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes status)
        {
            try{
                TextTileDoubleLine tile = sender as TextTileDoubleLine;
                // Senders that are not double-line text tiles, and tiles with no image URL set,
                // are ignored.
                if (tile == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(tile.MainImageResourceURL))
                {
                    return;
                }

                AppsLogger.Log($"loading status  = {status.ToString()}");
                if (status == ImageBox.LoadingStatusTypes.FAILED)
                {
                    // The fallback icon is set on this view's SubImageResourceURL, not on the
                    // sender tile.
                    SubImageResourceURL = ResourceManager.GetCommonResourcePath("i_icon_function_apps");
                }

            }
            catch(Exception err)
            {
                AppsLogger.Log("error message : " + err.Message);
            }
        }

        protected void DestroyView() {
            AppsLogger.I("");
            this.itemType = ItemType.Type_TypeNone;
            IsMainImageLoadFail = false;
            IsSubImageLoadFail = false;

            MainImageReceivedLoadingState -= OnMainImageReceivedLoadingState;

            if (textTile != null)
            {
                textTile.MainImageReceivedLoadingState -= OnSubImageReceivedLoadingState;
            }
            // Dispose comes last, after the handlers are detached; the instance must not be used
            // afterwards.
            this.Dispose();
        }

        private static string GetImageItemType(ItemType type)
        {
            AppsLogger.Log($"type = {type.ToString()}");
            // Type_TypeNone, and any value not listed below, keeps this default, the same style as
            // Applist.
            string res = "C_ImageTileBottom_02";
            switch (type)
            {
                case ItemType.Type_C_ImageTileBottom_02_Applist:
                    res = "C_ImageTileBottom_02";
                    break;
                case ItemType.Type_C_ImageTileBasic_02_Download:
                case ItemType.Type_C_ImageTileBasic_02_Setting:
                case ItemType.Type_C_ImageTileBasic_02_ScreenShot:
                case ItemType.Type_C_ImageTileBasic_02_Related:
                    res = "C_ImageTileBasic_02";
                    break;
                case ItemType.Type_C_ImageTileBottom_01_Deeplink:
                    res = "C_ImageTileBottom_01";
                    break;
            }
           
            return res;
        }
    }
}
