/*
 * Builds a bottom-label tile for one search option. The constructor sizes the tile, centres an
 * icon box inside the AdditionalInfo2 element and cuts the text tile down to its main line.
 * BindData later fills in the main text, icon URL and view name from a SearchOptionModel. This
 * view owns the icon box and releases it in Dispose.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonSearch
{
    internal class SearchOptionView : ImageTileBottom
    {
        private ImageBox iconImage;
        public SearchOptionView() : base("C_ImageTileBottom_06")
        {
            this.UnitSizeWidth = CommonDefine.SEARCH_OPTION_ITEM_W;
            this.UnitSizeHeight = CommonDefine.RESULT_ITEM_UNIT_H;

            var AdditionalInfo2 = GetElement("AdditionalInfo2") as ImageTileBasic;
            if (AdditionalInfo2 != null)
            {
                // The 7×7 icon is centred inside the 12×12 element through its parent origin and
                // pivot.
                AdditionalInfo2.UnitSize = new UnitSize(12, 12);
                iconImage = new ImageBox()
                {
                    UnitSize = new UnitSize(7, 7),
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center,
                    PositionUsesPivotPoint = true,
                };
                iconImage.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
                AdditionalInfo2.Attach(iconImage);
            }

            var textTile = GetElement("TextTile") as TextTileDoubleLine;
            if (textTile != null)
            {
                // The text tile is cut to 5 units high and its SubTextArea is hidden, which leaves
                // only the main text.
                textTile.UnitSizeHeight = 5;
                textTile.GetElement("SubTextArea").Hide();
            }
        }
        public void BindData(SearchOptionModel model)
        {
            SearchLogger.Log("---start---");
            MainText = model.text;
            iconImage.ResourceUrl = model.imageUrl;
            Name = model.name;
            SearchLogger.Log("---end---");
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (this.Disposed)
            {
                return;
            }

            // The icon is unparented and disposed only on explicit disposal. The Disposed check
            // makes repeated calls return early.
            if (type == DisposeTypes.Explicit)
            {
                iconImage.Unparent();
                iconImage.Dispose();
            }

            base.Dispose(type);
        }
    }
}
