/*
 * Defines list tiles that show one line of text per item and its selected state. `ListVTile` fixes
 * the single-line text tile style and requires an `OnBindItemView` that copies item data into the
 * tile. `ProviderListTile` and `LocationPopupListTile` bind the same way and differ only in unit
 * width, 115 versus 43.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    /// <summary>
    /// One row's content: the text to show and whether the row starts selected.
    /// </summary>
    public class SingleLineTextItemData
    {
        public SingleLineTextItemData(string showingText, bool isSelected = false)
        {
            singleLineText = showingText;
            this.isSelected = isSelected;
        }
        public string singleLineText { get; set; }
        public bool isSelected { get; set; }
    }

    internal class ProviderListTile : ListVTile<SingleLineTextItemData>
    {
        private SingleLineTextItemData itemData = null;
        public ProviderListTile()
        {
            Log.Info("");
            Focusable = true;
        }

        /// <summary>
        /// A null item leaves the tile unchanged. Otherwise the tile's layout is reset and its text
        /// and `Selected` state are copied from the item, so a reused tile shows only the latest
        /// item.
        /// </summary>
        public override void OnBindItemView(SingleLineTextItemData itemData)
        {
            if (itemData == null)
            {
                return;
            }
            Log.Err("singleLineText: " + itemData.singleLineText);

            this.itemData = itemData;

            Focusable = true;
            Name = "";
            UnitSizeWidth = 115;
            UnitSizeHeight = 10;
            CellHorizontalAlignment = HorizontalAlignmentType.Center;
            CellVerticalAlignment = VerticalAlignmentType.Center;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            MainText = itemData.singleLineText;
            Selected = itemData.isSelected;
        }
        /// <summary>
        /// Returns early once `disposed` is set, so a repeated dispose does not reach the base
        /// class again.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            Log.Info("Dispose");
            if (disposed)
            {
                return;
            }
            base.Dispose(type);
        }

    }

    internal class LocationPopupListTile : ListVTile<SingleLineTextItemData>
    {
        private SingleLineTextItemData itemData = null;
        public LocationPopupListTile()
        {
            Log.Info("");
            Focusable = true;
        }

        /// <summary>
        /// Same binding as `ProviderListTile`, but with a unit width of 43 for the narrower popup
        /// list.
        /// </summary>
        public override void OnBindItemView(SingleLineTextItemData itemData)
        {
            if (itemData == null)
            {
                return;
            }
            Log.Err("singleLineText: " + itemData.singleLineText + ",Selected: " + itemData.isSelected);

            this.itemData = itemData;

            Focusable = true;
            Name = "";
            UnitSizeWidth = 43;
            UnitSizeHeight = 10;
            CellHorizontalAlignment = HorizontalAlignmentType.Center;
            CellVerticalAlignment = VerticalAlignmentType.Center;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            MainText = itemData.singleLineText;
            Selected = itemData.isSelected;
        }
        protected override void Dispose(DisposeTypes type)
        {
            Log.Info("Dispose");
            if (disposed)
            {
                return;
            }
            base.Dispose(type);
        }

    }

    /// <summary>
    /// Base for data-bound tiles, using style "C_TextTileSingleLine_01"; subclasses apply one item
    /// in `OnBindItemView`.
    /// </summary>
    abstract class ListVTile<IDATA>
        : TextTileSingleLine
    {

        public abstract void OnBindItemView(IDATA itemData);

        public ListVTile() : base("C_TextTileSingleLine_01", true)
        {
        }
    }
}
