/*
 * Builds the weather special-moment screen. The constructor asks WeatherViewPresenter for the
 * moment data and, unless the presenter reports a default location or a failure, builds a layout
 * tree under the given parent. That tree is a bottom-aligned background layout holding a top area
 * with the provider name and a centered column. The column holds a location/date row and the
 * moment's name and time. UpdateLayout reapplies the orientation-dependent sizes, and ShowView
 * attaches the presenter's response and logs a KPI view entry.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using static Tizen.TV.Service.CNCapsule.CommonDefine;

namespace Tizen.TV.Service.CNCapsule
{
    class WeatherMomentView : BaseView
    {
        Layout parentView;
        Layout bgView;

        Layout contentArea;

        //Top Area
        Layout topArea;
        TextBox cpName;

        //Middle Area
        Layout locationAndDateArea;//horizontal
        Layout momentArea;

        TextBox cityName;
        TextBox week;
        TextBox date;

        TextBox momentName;
        TextBox momentTime;

        /// <summary>
        /// Unit heights of the half background in horizontal and vertical orientation. The same
        /// value sizes both the ViewManager half background and bgView, so the two stay equal.
        /// </summary>
        const int halfBgHeight_H = 49;
        const int halfBgHeight_V = 62;

        public WeatherMomentView(Layout parentView)
        {
            Logger.Log("");
            WeatherViewPresenter.ResultType result = WeatherViewPresenter.Instance.GetWeatherSpecialMomentData();
            
            // Any result other than DEFAULT_LOCATION or FAILED goes on to build the view. Both
            // listed cases return before any layout or field other than result is set.
            if(result == WeatherViewPresenter.ResultType.DEFAULT_LOCATION)
            {
                this.result = CommonDefine.ViewResultType.Invalid_Location;
                return;
            }
            else if(result == WeatherViewPresenter.ResultType.FAILED)
            {
                this.result = CommonDefine.ViewResultType.Error;
                return;
            }

            this.parentView = parentView;
            responseView = new ResponseView();

            if (CommonDefine.UI.ORIENTATION == Orientation.HORIZONTAL) {
                ViewManager.Instance.InitHalfBg(halfBgHeight_H);
            } else {
                ViewManager.Instance.InitHalfBg(halfBgHeight_V);
            }

            // Locaion, Date
            cityName = WeatherCommon.GetCityNameTextBox(WeatherViewPresenter.Instance.strLocation);
            // Joins the date and the weekday with a slash, so date "D" and weekday "W" show as
            // "D/W" in one text box beside the city name.
            string tmpDate = WeatherViewPresenter.Instance.strDate + "/" + WeatherViewPresenter.Instance.strWeekDay;
            date = WeatherCommon.GetDateTextBox(tmpDate);
            locationAndDateArea = new Layout(LayoutTypes.LINEAR_HORIZONTAL)
            {
                UnitSize = new UnitSize(54, 13)
            };
            // A gap of zero places the date text directly after the city name.
            locationAndDateArea.LayoutParam.ItemGap = 0;

            // add to view
            wm.AddView(locationAndDateArea, cityName);
            wm.AddView(locationAndDateArea, date);

            // Data set Unpack
            cityName = WeatherCommon.GetCityNameTextBox(WeatherViewPresenter.Instance.strLocation);
            week = WeatherCommon.GetDateTextBox(WeatherViewPresenter.Instance.strWeekDay);
            date = WeatherCommon.GetDateTextBox(WeatherViewPresenter.Instance.strDate);

            momentName = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = WeatherViewPresenter.Instance.strSpecialName,
                UnitSize = new UnitSize(10, 7),
                TextColor = new Tizen.NUI.Color(0.95f, 0.95f, 0.95f, 1f),
                MultiLine = false,
                PointSize = 36,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
            };
            momentTime = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = WeatherViewPresenter.Instance.strSpecialValue,
                UnitSize = new UnitSize(76, 13),
                TextColor = new Tizen.NUI.Color(0.95f, 0.95f, 0.95f, 1f),
                MultiLine = false,
                PointSize = 72,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
            };

            // Set position and size of bgView
            bgView = new Layout(LayoutTypes.LINEAR_HORIZONTAL)
            {
                UnitSizeHeight = CommonDefine.UI.ORIENTATION == Orientation.HORIZONTAL ? halfBgHeight_H : halfBgHeight_V,
            };
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_SET_SIZE;
            bgView.LayoutParam.Align = Aligns.BOTTOM;
            bgView.LayoutParam.ItemGap = 0;
            // Bottom padding of the response-area height keeps the children clear of that many
            // units at the foot of bgView.
            bgView.LayoutParam.Padding.Bottom = CommonDefine.UI.RESPONSE_AREA_HEIGHT_UNIT;

            wm.AddView(parentView, this.bgView);
            // The parent is laid out once bgView is attached, before bgView receives its children.
            parentView.UpdateLayout();

            topArea = WeatherCommon.GetTopAreaLayout();
            wm.AddView(bgView, topArea);
            cpName = WeatherCommon.GetCPNameTextBox();
            wm.AddView(topArea, cpName);

            contentArea = new Layout(LayoutTypes.LINEAR_VERTICAL);
            contentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // With KEEP_MINIMUM and Rearrange NEVER, the column takes only the height of its two
            // rows. Those rows are stacked with a 6-unit gap and centered in bgView.
            contentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.KEEP_MINIMUM;
            contentArea.LayoutParam.Rearrange = RearrangeRules.NEVER;
            contentArea.LayoutParam.Align = Aligns.CENTER;
            contentArea.LayoutParam.ItemGap = 6;
            wm.AddView(bgView, contentArea);
            wm.AddView(contentArea, locationAndDateArea);

            momentArea = new Layout(LayoutTypes.LINEAR_VERTICAL)
            {
                UnitSize = new UnitSize(89, 13),
            };
            momentArea.LayoutParam.Align = Aligns.TOP;
            momentArea.LayoutParam.ItemGap = 3;
            wm.AddView(contentArea, momentArea);
            wm.AddView(momentArea, momentName);
            wm.AddView(momentArea, momentTime);

            // A single layout pass over bgView, after every child is attached, positions the whole
            // tree.
            bgView.UpdateLayout();
        }

        /// <summary>
        /// Sets the height first, then lays out the parent and bgView. It then sets the top-area
        /// side padding to 45 units when horizontal or 10 when vertical, and finishes with the base
        /// layout.
        /// </summary>
        public override void UpdateLayout()
        {
            if (CommonDefine.UI.ORIENTATION == Orientation.HORIZONTAL) {
                bgView.UnitSizeHeight = halfBgHeight_H;
                ViewManager.Instance.SetHalfBg(halfBgHeight_H);
            } else {
                bgView.UnitSizeHeight = halfBgHeight_V;
                ViewManager.Instance.SetHalfBg(halfBgHeight_V);
            }

            parentView.UpdateLayout();
            bgView.UpdateLayout();

            topArea.LayoutParam.Padding.Left = (CommonDefine.UI.ORIENTATION == Orientation.HORIZONTAL) ? 45 : 10;
            topArea.LayoutParam.Padding.Right = (CommonDefine.UI.ORIENTATION == Orientation.HORIZONTAL) ? 45 : 10;
            topArea.UpdateLayout();
            base.UpdateLayout();
        }

        public override void ShowView()
        {
            // The response is set before base.ShowView. The KPI entry is sent only after the view
            // is shown and is tagged with the current session id.
            SetResponse(WeatherViewPresenter.Instance.response);
            base.ShowView();

            KPILogger.Instance.SendViewEntryAsync("weather_special_moment_view", DataManager.Instance.strKPISessionId);
        }

        public override string GetViewType()
        {
            // This type string is not the same as the KPI view name sent in ShowView.
            return "weather_special_moment";
        }

    }
}
