/*
 * Renders a small weather cell with a time label above a weather image. Constructing with data
 * runs LoadItem, which casts the data to WeatherTodayModel and draws the background, time and
 * image. Each render step reuses a child that already exists. UnloadItem disposes the children and
 * clears their fields, so a later render builds new ones.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using static Tizen.TV.FLUX.FluxBoostManager;

namespace Tizen.TV.Service.CNCapsule
{
    public class WeatherTodayItemView : Control
    {
        //常用元件如下
        private View bgView;//目前使用的元件
        private TextLabel time;//目前使用的元件
        private ImageView pic;//目前使用的元件
        private WeatherTodayModel weatherTodayModel;
        public WeatherTodayItemView(object data = null)
        {
            Logger.Log("");
            // With null data the cell stays empty until RenderItemView is called.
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
            // Data of any other type gives a null model. The views are still created, just without
            // text or image.
            weatherTodayModel = data as WeatherTodayModel;
            RenderItemView();
        }

        public void RenderItemView()
        {
            Logger.Log("RenderItemView");
            // RenderBG must come first, because time and pic are added to bgView.
            RenderBG();
            RenderTime();
            RenderWeatherPic();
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
            bgView.Size2D = new Size2D(104, 144);
        }

        private void RenderTime()
        {
            Logger.Log("");
            if (null == time)
            {
                time = new TextLabel();
                bgView.Add(time);
            }
            //設定元件屬性
            time.ParentOrigin = ParentOrigin.TopLeft;
            if (weatherTodayModel != null)
            {
                time.Text = weatherTodayModel.time;
            }
            // The time label fills the top 56 pixels of the 104x144 cell at full width.
            time.Position = new Position(0, 0, 0);
            time.Size2D = new Size2D(104, 56);
            time.PointSize = 32;
            time.TextColor = FLUX.Component.Utility.Hex2Color(0xf2f2f2, 0.6f);
            time.FontFamily = "QuavilorOneUI_600";
            time.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
            time.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            time.MultiLine = false;
        }

        private void RenderWeatherPic()
        {
            Logger.Log("");
            if (null == pic)
            {
                pic = new ImageView();
                bgView.Add(pic);
            }
            //設定元件屬性
            pic.Size2D = new Size2D(50, 50);
            // x 27 centres the image, since (104 - 50) / 2 = 27. y 79 places it below the time
            // label, ending at 129 of the 144-pixel height.
            pic.Position = new Position(27, 79, 0);
            pic.ParentOrigin = ParentOrigin.TopLeft;
            if (weatherTodayModel != null)
            {
                pic.ResourceUrl = weatherTodayModel.image;
            }
        }
        public void UnloadItem()
        {
            Logger.E("");
            //先Remove再Dispose，記得將元件設成null
            if (null != pic)
            {
                // The image and time label are released before bgView. The model is kept, so
                // rendering again after unloading shows the same data.
                pic.GetParent()?.Remove(pic);
                pic.Dispose();
                pic = null;
            }
            if (null != time)
            {
                time.GetParent()?.Remove(time);
                time.Dispose();
                time = null;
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
