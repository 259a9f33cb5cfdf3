/*
 * Renders one weather index tile: a large number with a smaller unit sign beside it, centred as a
 * pair, above a name label. Constructing with data runs LoadItem, which casts the data to
 * WeatherIndexModel and draws the background, number, unit and name in that order. The number must
 * be rendered before the unit, because the unit step measures both texts to position the pair.
 * Render steps reuse existing children, and UnloadItem disposes them and clears their fields so
 * the next render rebuilds them.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using static Tizen.TV.FLUX.FluxBoostManager;

namespace Tizen.TV.Service.CNCapsule
{
    public class WeatherIndexItemView : Control
    {
        //常用元件如下
        private View bgView;//目前使用的元件
        private TextLabel IndexData;//目前使用的元件
        private TextLabel IndexDataUnit;//目前使用的元件
        private TextLabel IndexName;//目前使用的元件
        private WeatherIndexModel weatherIndexModel;
        public WeatherIndexItemView(object data = null)
        {
            Logger.Log("");
            // With null data the control gets no children until RenderItemView is called.
            if (data == null)
            {
                Logger.E("ItemView data is null!");
                return;
            }
            LoadItem(data);
        }
        private void LoadItem(object data)
        {
            Logger.E("data = " + data);
            // Any other data type gives a null model. The views are still created and positioned,
            // but no text is set.
            weatherIndexModel = data as WeatherIndexModel;
            RenderItemView();
        }

        public void RenderItemView()
        {
            Logger.Log("RenderItemView");
            RenderBG();
            RenderIndexData();
            RenderIndexDataUnit();
            RenderIndexName();
        }

        private void RenderBG()
        {
            Logger.Log("");
            if (null == bgView)
            {
                bgView = new View();
                Add(bgView);
            }
            //設定元件屬性
            bgView.Size2D = new Size2D(264, 120);
        }

        private void RenderIndexData()
        {
            Logger.Log("");
            if (null == IndexData)
            {
                IndexData = new TextLabel();
                bgView.Add(IndexData);
            }
            //設定元件屬性
            IndexData.ParentOrigin = ParentOrigin.TopLeft;
            if (weatherIndexModel != null)
            {
                IndexData.Text = weatherIndexModel.value;
            }
            // This position is temporary. RenderIndexDataUnit overwrites it once both natural
            // widths are known.
            IndexData.Position = new Position(0, 0, 0);
            IndexData.Size2D = new Size2D(264, 80);
            IndexData.PointSize = 55;
            IndexData.TextColor = FLUX.Component.Utility.Hex2Color(0xffffff, 1);
            IndexData.FontFamily = "QuavilorOneUI_600";
            IndexData.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin;
            IndexData.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            IndexData.MultiLine = false;
        }

        private void RenderIndexDataUnit()
        {
            Logger.Log("");
            if (null == IndexDataUnit)
            {
                IndexDataUnit = new TextLabel();
                bgView.Add(IndexDataUnit);
            }
            //設定元件屬性
            IndexDataUnit.ParentOrigin = ParentOrigin.TopLeft;
            if (weatherIndexModel != null)
            {
                IndexDataUnit.Text = weatherIndexModel.sign;
            }
            IndexDataUnit.Position = new Position(0, 0, 0);
            IndexDataUnit.Size2D = new Size2D(264, 60);
            IndexDataUnit.PointSize = 33;
            IndexDataUnit.TextColor = FLUX.Component.Utility.Hex2Color(0xffffff, 1);
            IndexDataUnit.FontFamily = "QuavilorOneUI_600";
            IndexDataUnit.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin;
            IndexDataUnit.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            IndexDataUnit.MultiLine = false;

            //两数字位置居中摆放
            var leftPos = (264 - IndexData.NaturalSize2D.Width - IndexDataUnit.NaturalSize2D.Width) / 2;
            // The width left over after both texts is split evenly on each side. For example, a
            // number 100 wide and a unit 40 wide give leftPos (264 - 100 - 40) / 2 = 62 and
            // rightPos 162, so the unit starts where the number ends. The widths come from the
            // texts set earlier, so changing either text requires running this step again.
            var rightPos = leftPos + IndexData.NaturalSize2D.Width;
            IndexData.Position = new Position(leftPos, 0, 0);
            // The unit is drawn 10 pixels lower than the number. Its label is also 20 pixels
            // shorter and uses a smaller point size.
            IndexDataUnit.Position = new Position(rightPos, 10, 0);
        }

        private void RenderIndexName()
        {
            Logger.Log("");
            if (null == IndexName)
            {
                IndexName = new TextLabel();
                bgView.Add(IndexName);
            }
            //設定元件屬性
            IndexName.ParentOrigin = ParentOrigin.TopLeft;
            if (weatherIndexModel != null)
            {
                IndexName.Text = weatherIndexModel.name;
            }
            // The name band runs from y 67 to 117 inside the 120-pixel-high tile, overlapping the
            // lower part of the 80-pixel number band.
            IndexName.Position = new Position(0, 67, 0);
            IndexName.Size2D = new Size2D(264, 50);
            IndexName.PointSize = 29;
            // 0xf2f2f2 at alpha 0.6 sets the name apart from the fully opaque white number and
            // unit.
            IndexName.TextColor = FLUX.Component.Utility.Hex2Color(0xf2f2f2, 0.6f);
            IndexName.FontFamily = "QuavilorOneUI_600";
            IndexName.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
            IndexName.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            IndexName.MultiLine = false;
        }

        public void UnloadItem()
        {
            Logger.E("");
            //先Remove再Dispose，記得將元件設成null
            if (null != IndexData)
            {
                IndexData.GetParent()?.Remove(IndexData);
                IndexData.Dispose();
                IndexData = null;
            }
            if (null != IndexDataUnit)
            {
                IndexDataUnit.GetParent()?.Remove(IndexDataUnit);
                IndexDataUnit.Dispose();
                IndexDataUnit = null;
            }
            if (null != IndexName)
            {
                IndexName.GetParent()?.Remove(IndexName);
                IndexName.Dispose();
                IndexName = null;
            }
            if (null != bgView)
            {
                bgView.GetParent()?.Remove(bgView);
                bgView.Dispose();
                bgView = null;
            }
        }
        public void UpdateItem(LinearBridge bridge, int itemIndex)
        { }
    }
}
