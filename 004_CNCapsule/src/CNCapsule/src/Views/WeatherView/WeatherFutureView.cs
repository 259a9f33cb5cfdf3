/*
 * Builds a one-day forecast view for the date the presenter was queried with. The constructor asks
 * WeatherViewPresenter to load future data and maps DEFAULT_LOCATION and FAILED to result codes.
 * It then scans WeekWeather for the entry whose "date" equals the formatted query date, and sets
 * Invalid_Date if none matches. Each of these failures returns before any widget exists. Only on
 * success does it build bgView under parentView, a top bar holding the provider name, and a
 * content area with a city/date column and an icon/temperature row. UpdateLayout uses topArea,
 * which only the success path sets.
 */
using System.Collections;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ViewManager = Tizen.TV.Service.CNCapsule.ViewManager;

namespace Tizen.TV.Service.CNCapsule
{
    using Log = Tizen.TV.Service.CNCapsule.Logger;
    /// <summary>
    /// Widget fields are kept so UpdateLayout can re-pad topArea after a rotation.
    /// </summary>
    class WeatherFutureView : BaseView
    {
        //Parent container
        Layout parentView;

        //Background
        Layout bgView;

        //Top Area
        Layout topArea;
        TextBox cpName;

        //Content Area
        Layout contentArea;
        Layout locationAndDateArea;
        Layout weatherInfoArea;
        Layout mainIcon;
        TextBox cityName, date, temperature;

        public WeatherFutureView(Layout parentView)
        {
            Log.Log();

            // The result is checked before any presenter data is read. On either failure code the
            // constructor returns with result set, leaving parentView, responseView and every
            // widget unset.
            WeatherViewPresenter.ResultType dataResult = WeatherViewPresenter.Instance.GetWeatherFutureData();

            if (dataResult == WeatherViewPresenter.ResultType.DEFAULT_LOCATION)
            {
                this.result = CommonDefine.ViewResultType.Invalid_Location;
                return;
            }

            if (dataResult == WeatherViewPresenter.ResultType.FAILED)
            {
                this.result = CommonDefine.ViewResultType.Error;
                return;
            }

            //Get weekday data (from api)
            string strWeekday = null;
            string strDate = null;
            string strImagel = null;
            string strTemperature_max = null;
            string strTemperature_min = null;
            string strWeather_phrase = null;

            // Each element is cast to Dictionary<string, string> by the foreach. A matching entry
            // that lacks one of the keys read below throws KeyNotFoundException.
            ArrayList items = WeatherViewPresenter.Instance.WeekWeather;
            Log.Log("items size " + items.Count);

            bool hasQueryDate = false;
            foreach (Dictionary<string, string> weekday in items)
            {
                // This is plain string equality between the formatted query date and the entry's
                // "date". The first match wins and the loop breaks, so later duplicates are
                // ignored.
                if (WeatherViewPresenter.Instance.GetFormateDate(WeatherViewPresenter.Instance.strQueryDate) == weekday["date"])
                {
                    strWeekday = weekday["weekday"];
                    // The shown date comes from GetFullDate of the query date, not from the
                    // entry's own "date" field.
                    strDate = WeatherViewPresenter.Instance.GetFullDate(WeatherViewPresenter.Instance.strQueryDate);
                    strImagel = weekday["imagel"];
                    strTemperature_max = weekday["temperature_max"];
                    strTemperature_min = weekday["temperature_min"];
                    strWeather_phrase = weekday["weather_phrase"];
                    hasQueryDate = true;
                    break;
                }
            }

            // Reached with an empty list or with no equal date. Either way the view is not built.
            if (!hasQueryDate)
            {
                this.result = CommonDefine.ViewResultType.Invalid_Date;
                return;
            }

            this.parentView = parentView;
            this.responseView = new ResponseView();

            // Uses the same 76 that becomes bgView's unit height below.
            ViewManager.Instance.InitHalfBg(76);

            cityName = WeatherCommon.GetCityNameTextBox(WeatherViewPresenter.Instance.strLocation);

            // A full date A and weekday W give the text "A/W".
            string dateAndWeekday = strDate + "/" + strWeekday;
            date = WeatherCommon.GetDateTextBox(dateAndWeekday);
            cityName = WeatherCommon.GetCityNameTextBox(WeatherViewPresenter.Instance.strLocation);

            temperature = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = strTemperature_max + "°~" + strTemperature_min + "°",
                UnitSize = new UnitSize(1, 15),
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1),
                MultiLine = false,
                PointSize = 72,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
                OverflowOption = 3,
            };

            mainIcon = WeatherCommon.GetMainIcon(strImagel);

            //Background
            bgView = new Layout(LayoutTypes.VerticalLayout)
            {
                UnitSizeHeight = 76,
            };
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseAssignedSize;
            bgView.LayoutParam.Align = Aligns.Left;
            bgView.LayoutParam.ItemGap = 0;
            // Bottom padding of RESPONSE_AREA_HEIGHT_UNIT keeps content out of the strip at the
            // bottom of bgView.
            bgView.LayoutParam.Padding.Bottom = CommonDefine.UI.RESPONSE_AREA_HEIGHT_UNIT;
            wm.AddView(parentView, bgView);
            // parentView is laid out right after bgView is attached, before any children are added
            // under it.
            parentView.UpdateLayout();

            //Top Area
            topArea = WeatherCommon.GetTopAreaLayout();
            wm.AddView(bgView, topArea);

            cpName = WeatherCommon.GetCPNameTextBox();
            wm.AddView(topArea, cpName);

            //Content Area
            contentArea = new Layout(LayoutTypes.VerticalLayout);
            contentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // Height is sized relative to the parent, unlike the top bar's fixed 9 units.
            contentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            contentArea.LayoutParam.Align = Aligns.Center;
            contentArea.LayoutParam.ItemGap = 2;
            wm.AddView(bgView, contentArea);

            //Location and Date Area
            locationAndDateArea = new Layout(LayoutTypes.VerticalLayout)
            {
                UnitSize = new UnitSize(54, 12),
            };
            locationAndDateArea.LayoutParam.ItemGap = 0;
            wm.AddView(contentArea, locationAndDateArea);
            // Insertion order sets the stacking in this vertical layout: the city name sits above
            // the date.
            wm.AddView(locationAndDateArea, cityName);
            wm.AddView(locationAndDateArea, date);

            //Weather Info (Main icon and temperature)
            weatherInfoArea = new Layout(LayoutTypes.HorizontalLayout)
            {
                UnitSize = new UnitSize(54, 13),
            };
            // Auto rearrange with vertical centering lines the 13-unit icon and the temperature
            // text up on one row.
            weatherInfoArea.LayoutParam.Rearrange = RearrangeRules.Auto;
            weatherInfoArea.LayoutParam.Align = Aligns.CenterVertical;
            wm.AddView(contentArea, weatherInfoArea);
            wm.AddView(weatherInfoArea, mainIcon);
            wm.AddView(weatherInfoArea, temperature);

            // One layout pass over the whole bgView subtree once every child is attached.
            bgView.UpdateLayout();
        }

        /// <summary>
        /// Reapplies the orientation-dependent padding (45 landscape, 10 otherwise) that
        /// GetTopAreaLayout fixed at build time, then lays out topArea before the base pass.
        /// </summary>
        public override void UpdateLayout()
        {
            topArea.LayoutParam.Padding.Left = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape ? 45 : 10;
            topArea.LayoutParam.Padding.Right = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape ? 45 : 10;
            topArea.UpdateLayout();

            base.UpdateLayout();
        }

        public override void ShowView()
        {
            // The presenter's response is handed over before the base show, and the view-entry
            // event is sent after it.
            SetResponse(WeatherViewPresenter.Instance.response);
            base.ShowView();
            KPILogger.Instance.SendViewEntryAsync("weather_future_view", DataManager.Instance.strKPISessionId);
        }

        public override string GetViewType()
        {
            return "weather_future";
        }
    }
}
