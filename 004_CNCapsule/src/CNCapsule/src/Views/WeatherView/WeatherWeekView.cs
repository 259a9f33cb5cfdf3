/*
 * Builds the bottom panel that shows the week's weather. The constructor first asks the
 * WeatherViewPresenter singleton to load the week data. If that load does not succeed, it only
 * sets the result code and builds no UI. Otherwise it builds the tree parentView → bgView →
 * {topArea with the CP name, contentArea → {layout1 with the location and date range, layout2 with
 * one item per day}}. Every height depends on orientation, because portrait adds 33 units.
 * UpdateLayout reapplies those heights and the top-area padding when the orientation changes.
 * ShowView pushes the presenter's response text before showing the view and then logs a KPI entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using TextResources;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// 本周天气列表UI界面
    /// </summary>
    internal class WeatherWeekView : BaseView
    {

        private Layout parentView;  //本周天气界面的父布局，只用来放背景

        private Layout bgView;  //背景图

        private Layout topArea; //最上面左右布局容器

        private TextBox cpName; //CP标识

        private Layout contentArea; //本周天气界面的内容区域，layout1,2在此布局容器内

        private Layout layout1; //左右布局容器，左边放置城市、日期，右边放空气质量

        private TextBox locationText;  //城市位置

        private TextBox dateText;  //最近一周的日期

        private Layout layout2; //内容展示区域布局容器，放置最近一周天气

        private FluxWeatherWeekItemView[] weatherWeekItemView; //一周天气每个小视图，需放入layout2布局之中

        /// <summary>
        /// Landscape uses 66 units, and portrait uses 66 + 33 = 99.
        /// </summary>
        private const int BG_VIEW_HEIGHT = 66;  //底部背景高度

        /// <summary>
        /// Landscape uses 27 units, and portrait uses 27 + 33 = 60.
        /// </summary>
        private const int CONTENT_AREA_HEIGHT = 27; //横版本周天气内容区域高度

        private const int HEIGHT_INCREMENT_PORTRAIT = 33;   //竖版本周天气界面增加的高度


        private static readonly UnitSize LAYOUT_1_UNITSIZE = new UnitSize(54, 27);   //layout1默认布局大小

        private static readonly UnitSize LOCATION_TEXT_UNITSIZE = new UnitSize(54, 7);  //地址文本大小

        private static readonly UnitSize DATE_TEXT_UNITSIZE = new UnitSize(54, 5);  //日期文本大小

        private static readonly UnitSize LAYOUT_2_UNITSIZE = new UnitSize(89, 27);  //layout2默认布局大小

        public WeatherWeekView(Layout parentView, bool exception = false)
        {
            Logger.Log("");

            // This load fills the presenter state that the rest of the class reads: strLocation,
            // WeekWeather and response.
            WeatherViewPresenter.ResultType resultType = WeatherViewPresenter.Instance.GetWeatherWeekData();
            if (resultType == WeatherViewPresenter.ResultType.DEFAULT_LOCATION)
            {
                // Returning here leaves parentView, bgView and every layout unassigned, so the
                // result code is the only state this instance carries.
                result = CommonDefine.ViewResultType.Invalid_Location;
                return;
            }
            else if (resultType == WeatherViewPresenter.ResultType.FAILED)
            {
                result = CommonDefine.ViewResultType.Error;
                return;
            }

            this.parentView = parentView;

            responseView = new ResponseView();

            if (exception)
            {
                // Overwrites the presenter's response text, which ShowView later hands to
                // SetResponse.
                WeatherViewPresenter.Instance.response = "我现在只能为您查询到七天内的天气";
            }

            //Create Bg View
            CreateBgView((CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape) ? BG_VIEW_HEIGHT : BG_VIEW_HEIGHT + HEIGHT_INCREMENT_PORTRAIT);

            //Create top area layout. 创建最上面左右布局容器
            topArea = WeatherCommon.GetTopAreaLayout();
            // bgView is assigned inside CreateBgView, so that call has to come before any view is
            // added to it.
            wm.AddView(bgView, topArea);

            //Create CP name TextBox to show CP对应的应用名称
            cpName = WeatherCommon.GetCPNameTextBox();
            wm.AddView(topArea, cpName);

            //Create content layout. 有地址区域+天气区域的内容布局容器
            contentArea = new Layout(LayoutTypes.ABSOLUTE);
            // Hides any content that extends past the area's fixed height.
            contentArea.ClippingMode = ClippingModeType.ClipToBoundingBox; 
            contentArea.UnitSizeHeight = (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape) ? CONTENT_AREA_HEIGHT : CONTENT_AREA_HEIGHT + HEIGHT_INCREMENT_PORTRAIT;
            contentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            contentArea.LayoutParam.Rearrange = RearrangeRules.LEFT_TO_RIGHT;
            contentArea.LayoutParam.ItemGap = 6;
            contentArea.LayoutParam.Align = Aligns.CENTER;
            // contentArea is added after topArea, so it follows the top row inside the vertical
            // bgView.
            wm.AddView(bgView, contentArea);



            //Create weatherArea layout. 创建展示出城市地址，日期的布局
            layout1 = new Layout(LayoutTypes.LINEAR_VERTICAL);
            layout1.UnitSize = LAYOUT_1_UNITSIZE;
            layout1.LayoutParam.ItemGap = 0;
            layout1.LayoutParam.Align = Aligns.TOP_CENTER;
            wm.AddView(contentArea, layout1);

            //weatherArea内的locationText。 城市地址文本框
            locationText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = LOCATION_TEXT_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T36,
                TextWeight = "QuavilorOneUI_600",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = WeatherViewPresenter.Instance.strLocation,
            };
            // The city text comes from presenter state filled by GetWeatherWeekData.
            wm.AddView(layout1, locationText);

            //weatherArea内的dateText。 显示Item对应的日期
            dateText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = DATE_TEXT_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 0.6f),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center
            };

            //最近一周日期用起始日期-截至日期表示
            if( WeatherViewPresenter.Instance.WeekWeather.Count > 0 )
            {
                // The range runs from the first entry's date to the last one's. For example, first
                // "A" and last "B" give "A-B", and a single entry gives "A-A". If either entry is
                // not a string dictionary, the text stays empty. A missing "date" key throws,
                // which is caught and logged here, and the text also stays empty.
                try
                {
                    int count = WeatherViewPresenter.Instance.WeekWeather.Count;
                    Dictionary<string, string>  startItem = WeatherViewPresenter.Instance.WeekWeather[0] as Dictionary<string, string>;
                    Dictionary<string, string> endItem = WeatherViewPresenter.Instance.WeekWeather[count-1] as Dictionary<string, string>;
                    if (startItem != null && endItem != null)
                    {
                        dateText.Text = startItem["date"] + "-" + endItem["date"];
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.ToString());
                }
            }

            // The date box is added even when no range could be built.
            wm.AddView(layout1, dateText);


            //Create layout2. 创建展示出一周天气的区域
            layout2 = new Layout(LayoutTypes.ABSOLUTE);
            layout2.UnitSize = LAYOUT_2_UNITSIZE;
            layout2.LayoutParam.ItemGap = 2;
            layout2.LayoutParam.Align = Aligns.CENTER;
            layout2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            layout2.LayoutParam.Rearrange = RearrangeRules.LEFT_TO_RIGHT;
            wm.AddView(contentArea, layout2);

            // layout2 must already be attached to contentArea, because each day item is added into
            // it.
            RenderWeatherWeekItem();

            bgView.UpdateLayout();
            // Reapplies the orientation-dependent height (27 or 60) after the background's layout
            // pass.
            contentArea.UnitSizeHeight = (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape) ? CONTENT_AREA_HEIGHT : CONTENT_AREA_HEIGHT + HEIGHT_INCREMENT_PORTRAIT;
            contentArea.UpdateLayout();

        }

        /// <summary>
        /// Create Bg View
        /// </summary>
        /// <param name="height">The height of bgView.</param>
        protected void CreateBgView(int height)
        {
            //Change screen brightness to dim device screen. 改变屏幕亮度
            ViewManager.Instance.InitHalfBg(height);

            //Create bg view. 创建背景区域
            bgView = new Layout(LayoutTypes.LINEAR_VERTICAL);
            // Dims the screen behind the panel via InitHalfBg with the same height. It then
            // creates the vertical background container and attaches it to parentView, which is
            // why it must run before anything is added to bgView.
            bgView.UnitSizeHeight = height;
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            bgView.LayoutParam.Align = Aligns.TOP_CENTER;
            bgView.LayoutParam.ItemGap = 0;

            // Bottom-centre alignment of the parent places the panel at the bottom of the screen.
            parentView.LayoutParam.Align = Aligns.BOTTOM_CENTER;
            wm.AddView(parentView, bgView);
            parentView.UpdateLayout();
        }

        /// <summary>
        /// Update layout.
        /// </summary>
        public override void UpdateLayout()
        {
            //Update HalfBg Size. Change screen brightness to dim device screen. 更新屏幕亮度
            if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape)
            {
                // The half-screen dim, the background height and the content height are all reset
                // together so they stay matched. In landscape they are 66 and 27 units, and in
                // portrait 99 and 60.
                ViewManager.Instance.SetHalfBg(BG_VIEW_HEIGHT);
                bgView.UnitSizeHeight = BG_VIEW_HEIGHT;
                parentView.UpdateLayout();
                contentArea.UnitSizeHeight = CONTENT_AREA_HEIGHT;
                contentArea.UpdateLayout();
            }
            else
            {
                ViewManager.Instance.SetHalfBg(BG_VIEW_HEIGHT + HEIGHT_INCREMENT_PORTRAIT);
                bgView.UnitSizeHeight = BG_VIEW_HEIGHT + HEIGHT_INCREMENT_PORTRAIT;
                parentView.UpdateLayout();
                contentArea.UnitSizeHeight = CONTENT_AREA_HEIGHT + HEIGHT_INCREMENT_PORTRAIT;
                contentArea.UpdateLayout();
            }

            // Update left and right padding of top area. 更新最上面左右布局容器
            topArea.LayoutParam.Padding.Left = (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape) ? 45 : 10;
            // Both sides use 45 units in landscape and 10 in portrait.
            topArea.LayoutParam.Padding.Right = (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape) ? 45 : 10;
            topArea.UpdateLayout();

            // The base update runs last, after this view's own sizes are set.
            base.UpdateLayout();
        }

        /// <summary>
        /// Create and add weather week item views.  创建本周天气列表
        /// </summary>
        public void RenderWeatherWeekItem()
        {
            Logger.Log("");

            ArrayList itemData = WeatherViewPresenter.Instance.WeekWeather;

            // The array is sized to the entry count, so an empty list creates no items.
            weatherWeekItemView = new FluxWeatherWeekItemView[itemData.Count];
            int k = 0;
            // Each element is cast to Dictionary<string, string>. If an element has another type,
            // or lacks one of the keys read below, an exception is thrown that is not caught in
            // this method.
            foreach (Dictionary<string, string> item in itemData)
            {
                weatherWeekItemView[k] = new FluxWeatherWeekItemView();
                // The label is built from min and max. For example, min "3" and max "12" give "3°/
                // 12°".
                weatherWeekItemView[k].SetCustomResource(item["day"], 
                                                        item["weekday"], 
                                                        item["imagel"], 
                                                        item["temperature_min"] + "°/ " + item["temperature_max"] + "°");
                wm.AddView(layout2, weatherWeekItemView[k]);
                k++;
            }
        }

        public override void ShowView()
        {
            // The response text is set before base.ShowView, so it is in place when the view
            // appears.
            SetResponse(WeatherViewPresenter.Instance.response);

            base.ShowView();
            // The entry is logged only after the view is shown, tagged with the current KPI
            // session id.
            KPILogger.Instance.SendViewEntryAsync("weather_week_view", DataManager.Instance.strKPISessionId);
        }

        public override string GetViewType()
        {
            // Only this fixed type string identifies the view, with no extra flags.
            return "weather_week";
        }
    }
}
