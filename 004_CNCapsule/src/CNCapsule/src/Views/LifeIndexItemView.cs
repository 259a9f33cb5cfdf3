/*
 * Renders one life-index card with plain NUI views at fixed pixel positions. Constructing with
 * data runs LoadItem, which casts the data to LifeIndexModel and then draws a background, icon,
 * name and value. Each render step reuses a child that already exists, so RenderItemView can be
 * called again to refresh the card. UnloadItem detaches and disposes every child and clears its
 * field, so a later render builds fresh views.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using static Tizen.TV.FLUX.FluxBoostManager;

namespace Tizen.TV.Service.CNCapsule
{
    public class LifeIndexItemView : Control
    {
        private View bgView;
        private View icon;
        private TextLabel value;
        private TextLabel name;
        private LifeIndexModel model;

        public LifeIndexItemView(object data = null)
        {
            Logger.Log("");
            // With null data no children are created until RenderItemView is called.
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
            // Data of any other type yields a null model. Rendering still runs and lays out the
            // views, just without text or icon.
            model = data as LifeIndexModel;
            RenderItemView();
        }

        public void RenderItemView()
        {
            Logger.Log("RenderItemView");
            // RenderBG must run first, because the icon, name and value are added to bgView and
            // would hit a null reference otherwise.
            RenderBG();
            RenderIcon();
            RenderName();
            RenderValue();
        }

        private void RenderBG()
        {
            if (null == bgView)
            {
                bgView = new View();
                Add(bgView);
            }
            //设置元件属性
            bgView.Size2D = new Size2D(229, 230);
            bgView.BackgroundImage = ResourceManager.WEATHER_LIFE_INDEX_BG;
        }

        private void RenderValue()
        {
            if (null == value)
            {
                value = new TextLabel();
                bgView.Add(value);
            }
            //设置元件属性
            if (model != null)
            {
                value.Text = model.value;
            }
            // The name band spans y 108 to 168 and this value band spans y 162 to 222. Both use
            // the full 229-pixel card width.
            value.Position2D = new Position2D(0, 162);
            value.Size2D = new Size2D(229, 60);
            value.PointSize = 38;
            value.TextColor = FLUX.Component.Utility.Hex2Color(0xffffff, 1);
            value.FontFamily = "QuavilorOneUI_600";
            value.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
            value.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            value.MultiLine = false;
        }

        private void RenderIcon()
        {
            if (null == icon)
            {
                icon = new View();
                bgView.Add(icon);
            }
            //设置元件属性
            if (model != null)
            {
                icon.BackgroundImage = model.icon;
            }
            // (229 - 100) / 2 = 64.5, so x 65 leaves the icon roughly centred on the card.
            icon.Position2D = new Position2D(65, 15);
            icon.Size2D = new Size2D(100, 89);
        }

        private void RenderName()
        {
            if (null == name)
            {
                name = new TextLabel();
                bgView.Add(name);
            }
            //设置元件属性
            if (model != null)
            {
                name.Text = model.name;
            }
            name.Position2D = new Position2D(0, 108);
            name.Size2D = new Size2D(229, 60);
            name.PointSize = 26;
            // Alpha 0.6 makes the name dimmer than the value, which uses alpha 1.
            name.TextColor = FLUX.Component.Utility.Hex2Color(0xffffff, 0.6f);
            name.FontFamily = "QuavilorOneUI_600";
            name.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
            name.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            name.MultiLine = false;
        }

        public void UnloadItem()
        {
            Logger.E("");
            //先Remove再Dispose，记得将元件设成null  
            if (null != value)
            {
                // Children leave bgView before bgView itself is removed. Each field is nulled so
                // the next render creates new views rather than reusing disposed ones. The model
                // field is not cleared, so rendering after unloading shows the same data.
                value.GetParent()?.Remove(value);
                value.Dispose();
                value = null;
            }
            if (null != icon)
            {
                icon.GetParent()?.Remove(icon);
                icon.Dispose();
                icon = null;
            }
            if (null != name)
            {
                name.GetParent()?.Remove(name);
                name.Dispose();
                name = null;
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
