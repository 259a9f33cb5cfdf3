/*
 * Two list-item tiles built on TextTileSingleLine, each filled from a ListItemModel by LoadItem
 * and disposed by UnloadItem. DeleteAppsItemView looks up the app model by item id and shows its
 * icon, name, formatted size and a check box. DropdownListItemView hides the image and sub-text
 * and shows only the main text at a fixed width.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    public class DeleteAppsItemView : TextTileSingleLine
    {
        public DeleteAppsItemView() : base("C_TextTileSingleLine_03", true)
        {
            AppsLogger.Log("DeleteAppsItemView constructor");
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_LIST_ITEM_H;

            // Right-aligns the size text shown in SubText1.
            if (GetElement("SubText1") is TextBox subText1 && subText1 != null)
            {
                subText1.HorizontalAlign = HorizontalAlignment.End;
            }

            this.Focusable = true;
        }

        public void LoadItem(object data)
        {
            AppsLogger.Log("");

            if (data is ListItemModel item && item != null)
            {
                // The icon is set only for a non-empty path; otherwise the main image resource is
                // left unchanged.
                var thumbnailPath = AppModelContainer.GetAppModel(item.Id).AppIconUrl;
                AppsLogger.Log("thumbnailPath = " + thumbnailPath);
                if (thumbnailPath != null && thumbnailPath.Length > 0)
                {
                    this.MainImageResourceURL = thumbnailPath;
                }

                this.MainText = item.MainText;
                this.CheckBoxVisibility = true;

                AppsLogger.Log("CustomChecked = " + item.CustomChecked + ",id:" + item.Id);
                // Check state mirrors the model's CustomChecked flag.
                this.Checked = item.CustomChecked ? true : false;
                this.SubText1 = ConvertFunction.ConvertSize(AppModelContainer.GetAppModel(item.Id).app_size);
                // Items whose CustomSize is 0 are disabled; any other size leaves the item
                // enabled.
                this.Disabled = item.CustomSize == 0 ? true : false;

            }
        }

        public void UnloadItem()
        {
            AppsLogger.Log("");
            this.Dispose();
        }
    }

    public class DropdownListItemView : TextTileSingleLine
    {
        public DropdownListItemView() : base("C_TextTileSingleLine_02", true)
        {
            AppsLogger.Log("DropdownListItemView");
            this.UnitSize = new UnitSize(OSDDefines.DELETE_APP_POPUP_DROPDOWN_LIST_ITEM_W, OSDDefines.DELETE_APP_POPUP_LIST_ITEM_H);

            this.Focusable = true;
        }

        protected override void Dispose(DisposeTypes type)
        {
            AppsLogger.Log("");
            // Returns early once disposed, so a second Dispose, for example after UnloadItem, does
            // not reach base.Dispose again.
            if (disposed)
            {
                return;
            }
            base.Dispose(type);
            AppsLogger.Log("");
        }

        public void LoadItem(object data)
        {
            AppsLogger.Log("");
            // Null data leaves the tile unchanged.
            if (data == null)
            {
                return;
            }
            GetElement("MainImage")?.Hide();
            GetElement("SubText1")?.Hide();

            (GetElement("MainText") as UIComponent).UnitSizeWidth = OSDDefines.DELETE_APP_POPUP_DROPDOWN_LIST_ITEM_W;

            // Data that is not a ListItemModel sets MainText to null.
            var item = data as ListItemModel;
            this.MainText = item?.MainText;
        }

        public void UnloadItem()
        {
            this.Dispose();
        }
    }

}
