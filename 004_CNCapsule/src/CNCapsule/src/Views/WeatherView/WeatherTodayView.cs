/*
 * Builds the weather panel for the current day and its expandable half/full background. The
 * constructor first asks WeatherViewPresenter for today's data. It stops with a result code when
 * the location is the default one or the request failed. Otherwise it builds a widget tree under
 * bgView. The left column holds city/date, current and min/max temperature, and the PM2.5 row. The
 * right column holds a 24-hour forecast list, a temperature line, and a horizontal line and index
 * cards that stay hidden. All text comes from the presenter's strings and ArrayLists. When the
 * background animation finishes, setExpand shows the hidden parts and logs a full-view entry;
 * SlideDown hides them again and logs a half-view entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.TV.NUI.LinearView;
using TVFLUX = global::Tizen.TV.FLUX;
using NUICompView = global::Tizen.TV.NUI.LinearView;
using FluxComp = global::Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    using NUI = global::Tizen.NUI;
	/// <summary>
	/// A ExpandableBaseView that starts collapsed at a fixed half height and expands to the full
	/// screen.
	/// </summary>
	internal class WeatherTodayView : ExpandableBaseView
	{
		private FluxComp.Layout parentView = null;
		private FluxComp.TextBox cityName = null;
		private FluxComp.TextBox date = null;
		private FluxComp.Layout HLineBase = null;
		private FluxComp.Layout Hline = null;
		private FluxComp.Layout mainIcon = null;
		private FluxComp.Layout pm25IndicatorIcon = null;
		private FluxComp.Layout locationAndDateArea = null;
		private FluxComp.Layout weatherStatusArea = null;
		private FluxComp.Layout airQualityArea = null;
		private FluxComp.Layout forecastDayArea = null;
		private FluxComp.Layout forecastLineArea = null;
		private FluxComp.Layout leftPanel = null;
		private FluxComp.Layout rightPanel = null;
		private FluxComp.Layout centerPad = null;
		private FluxComp.Layout indexArea = null;
		private FluxComp.Layout weatherTodayAndForecastArea = null;
		private FluxComp.Layout[] indexBg = null;
		private FluxComp.Layout[] indexValueArea = null;
		private FluxComp.TextBox[] indexName = null;
		private FluxComp.TextBox[] indexValue = null;
		private FluxComp.TextBox temperature = null;
		private FluxComp.TextBox temperatureRange = null;
		private FluxComp.TextBox pm25Title = null;
		private FluxComp.TextBox pm25Desc = null;
		private FluxComp.TextBox pm25Value = null;
		private TemperatureLineView temperatureLineView = null;
		private LinearViewEx forecastLinearView = null;
		/// <summary>
		/// Half-view heights in layout units: 85 is used in landscape and 110 in portrait, both
		/// here and in UpdateLayout.
		/// </summary>
		private const int halfBgHeight_H = 85;
		private const int halfBgHeight_V = 110;

		/// <summary>
		/// The exception flag is passed straight to the presenter. If checkException reports a
		/// problem, the constructor returns with only result set and builds no widgets.
		/// </summary>
		public WeatherTodayView(FluxComp.Layout parentView, bool exception = false)
			: base(parentView)
		{
			Logger.Log("");
			//default location
			if(checkException(exception)) return;

			this.parentView = parentView;
			responseView = new ResponseView();

			// bgFullY is set in ctor, because SlidUp is called when view is started
			bgFullY = 1;
			// Always starts with the landscape height; UpdateLayout later calls SetHalfBg again
			// with the height for the current orientation.
			ViewManager.Instance.InitHalfBg(halfBgHeight_H);

			// CreateBgView must run before contentArea is built, because contentArea is added to
			// bgView.
			if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape)
				CreateBgView(halfBgHeight_H);
			else
				CreateBgView(halfBgHeight_V);

			// Set CP Name
			cpName.Text = Strings.CP_NAME_CHINA_WEATHER;

			//-main top area - contentArea	
			contentArea = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_VERTICAL);
			contentArea.LayoutParam.WidthResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
			contentArea.LayoutParam.HeightResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
			contentArea.LayoutParam.ItemGap = 0;
			wm.AddView(bgView, contentArea);

			//-weather + forecast area - weatherTodayAndForecastArea
			weatherTodayAndForecastArea = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_HORIZONTAL);
			weatherTodayAndForecastArea.LayoutParam.WidthResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
			weatherTodayAndForecastArea.LayoutParam.HeightResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
			// Children are packed toward the end of the row, and the 6-unit left padding keeps
			// them off the edge.
			weatherTodayAndForecastArea.LayoutParam.Rearrange = FluxComp.RearrangeRules.PACK_END;
			weatherTodayAndForecastArea.LayoutParam.Align = FluxComp.Aligns.TOP;
			weatherTodayAndForecastArea.LayoutParam.Padding.Left = 6;
			weatherTodayAndForecastArea.LayoutParam.ItemGap = 0;
			wm.AddView(contentArea, weatherTodayAndForecastArea);

			//+weather panel
			drawLeftPanel();

			centerPad = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_VERTICAL);
			centerPad.UnitSize = new TVFLUX.UnitSize(7, 39);
			wm.AddView(weatherTodayAndForecastArea, centerPad);

			//+Forecast panel
			drawRightPanel();

			//+AirQuality Hline
			drawHline();
			drawIndexPanel();
	        contentArea.UpdateLayout();
			// The collapsed and expanded content is fixed in size, so scrolling is turned off.
			isScrollable = false;
			bgView.UpdateLayout();
		}

		/// <summary>
		/// Maps the presenter result to this view's result. DEFAULT_LOCATION gives Invalid_Location
		/// and FAILED gives Error, and both return true to abort construction. Any other result
		/// returns false and leaves result untouched.
		/// </summary>
		private bool checkException(bool exception)
		{
			WeatherViewPresenter.ResultType ret = WeatherViewPresenter.Instance.GetWeatherTodayData(exception);
			if (ret == WeatherViewPresenter.ResultType.DEFAULT_LOCATION)
			{
				result = CommonDefine.ViewResultType.Invalid_Location;
				return true;
			}
			else if (ret == WeatherViewPresenter.ResultType.FAILED)
			{
				result = CommonDefine.ViewResultType.Error;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// A container 88 units wide and 1 unit high that holds the divider from WeatherCommon. It
		/// is hidden until setExpand shows it.
		/// </summary>
		private void drawHline()
        {
		    HLineBase = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_VERTICAL);
            HLineBase.UnitSize = new TVFLUX.UnitSize(88, 1);
		    HLineBase.LayoutParam.WidthResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
		    HLineBase.LayoutParam.HeightResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
            Hline = WeatherCommon.GetHorizontalLine();
            Hline.LayoutParam.WidthResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
            wm.AddView(rightPanel, HLineBase);
            wm.AddView(HLineBase, Hline);
            HLineBase.Hide();
        }

		private void drawLeftPanel()
		{
			leftPanel = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_VERTICAL);
			leftPanel.UnitSize = new TVFLUX.UnitSize(54, 39);
			leftPanel.LayoutParam.ItemGap = 2;
			wm.AddView(weatherTodayAndForecastArea, leftPanel);
			drawLocationDate();
			drawTemperature();
			drawAirQuality();
		}

		/// <summary>
		/// The date line joins two presenter strings with a slash, so "A" and "B" become "A/B".
		/// City and date stack inside a 54×12-unit block at the top of the left panel.
		/// </summary>
		private void drawLocationDate()
		{
			cityName = WeatherCommon.GetCityNameTextBox(WeatherViewPresenter.Instance.strLocation);
			string str_date = (WeatherViewPresenter.Instance.strDate) + "/" + (WeatherViewPresenter.Instance.strWeekDay);
			date = WeatherCommon.GetDateTextBox(str_date);
			locationAndDateArea = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_VERTICAL);
			locationAndDateArea.UnitSize = new TVFLUX.UnitSize(54, 12);
			locationAndDateArea.LayoutParam.ItemGap = 0;
			wm.AddView(leftPanel, locationAndDateArea);
			wm.AddView(locationAndDateArea, cityName);
			wm.AddView(locationAndDateArea, date);
		}

		/// <summary>
		/// Appends degree signs to the presenter values, so a maximum of "30" and a minimum of "20"
		/// show as "30°/20°". The row puts the weather icon, the 18-unit current temperature and
		/// the 22-unit range side by side with 2-unit gaps.
		/// </summary>
		private void drawTemperature()
		{
			temperature = new FluxComp.TextBox("C_TextBoxSingleLine_01")
			{
				Text = WeatherViewPresenter.Instance.strTemperatureNow + "°",
				UnitSize = new TVFLUX.UnitSize(18, 13),
				TextColor = new NUI.Color(0.95f, 0.95f, 0.95f, 1.0f),	// 95%
				MultiLine = false,
				PointSize = 72,
				VerticalAlign = NUI.VerticalAlignment.Center,
				HorizontalAlign = NUI.HorizontalAlignment.Begin
			};
			temperatureRange = new FluxComp.TextBox("C_TextBoxSingleLine_01")
			{
				Text = WeatherViewPresenter.Instance.strTemperatureMax + "°/" + WeatherViewPresenter.Instance.strTemperatureMin + "°",
				UnitSize = new TVFLUX.UnitSize(22, 13),
				TextColor = new NUI.Color(0.95f, 0.95f, 0.95f, 0.6f),	// 95% - 60%
				MultiLine = false,
				PointSize = 32,
				VerticalAlign = NUI.VerticalAlignment.Bottom,
				HorizontalAlign = NUI.HorizontalAlignment.Begin
			};
			mainIcon = WeatherCommon.GetMainIcon(WeatherViewPresenter.Instance.strImageUrl);
			weatherStatusArea = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_HORIZONTAL);
			weatherStatusArea.UnitSize = new TVFLUX.UnitSize(54, 13);
			weatherStatusArea.LayoutParam.Rearrange = FluxComp.RearrangeRules.PACK_BEGIN;
			weatherStatusArea.LayoutParam.ItemGap = 2;
			wm.AddView(leftPanel, weatherStatusArea);
			wm.AddView(weatherStatusArea, mainIcon);
			wm.AddView(weatherStatusArea, temperature);
			wm.AddView(weatherStatusArea, temperatureRange);
		}

		/// <summary>
		/// The PM2.5 row is bottom-aligned in a 54×10-unit strip. Its children are added in this
		/// order: title, indicator icon, description, value.
		/// </summary>
		private void drawAirQuality()
		{
			airQualityArea = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_HORIZONTAL);
			airQualityArea.UnitSize = new TVFLUX.UnitSize(54, 10);
			airQualityArea.LayoutParam.ItemGap = 2;
			airQualityArea.LayoutParam.Align = FluxComp.Aligns.BOTTOM;
			airQualityArea.LayoutParam.Rearrange = FluxComp.RearrangeRules.PACK_BEGIN;
			wm.AddView(leftPanel, airQualityArea);
			pm25Title = new FluxComp.TextBox("C_TextBoxSingleLine_01")
			{
				Text = WeatherViewPresenter.Instance.strPM25Title,
				UnitSize = new TVFLUX.UnitSize(17, 5),
				TextColor = new NUI.Color(0.95f, 0.95f, 0.95f, 0.6f),   // 95% - 60%
				MultiLine = false,
				PointSize = 24,
				VerticalAlign = NUI.VerticalAlignment.Center,
				HorizontalAlign=NUI.HorizontalAlignment.Begin
			};
			pm25Desc = new FluxComp.TextBox("C_TextBoxSingleLine_01")
			{
				Text = WeatherViewPresenter.Instance.strPM25Desc,
				UnitSize = new TVFLUX.UnitSize(14, 5),
				TextColor = new NUI.Color(0.95f, 0.95f, 0.95f, 0.6f),   // 95% - 60%
				MultiLine = false,
				PointSize = 24,
				VerticalAlign = NUI.VerticalAlignment.Center,
				HorizontalAlign= NUI.HorizontalAlignment.Begin
			};
			pm25Value = new FluxComp.TextBox("C_TextBoxSingleLine_01")
			{
				Text = WeatherViewPresenter.Instance.strPM25Value,
				UnitSize = new TVFLUX.UnitSize(15, 5),
				TextColor = new NUI.Color(0.95f, 0.95f, 0.95f, 0.6f),   // 95% - 60%
				MultiLine = false,
				PointSize = 24,
				VerticalAlign = NUI.VerticalAlignment.Center,
				HorizontalAlign=NUI.HorizontalAlignment.Begin
			};
			pm25IndicatorIcon = WeatherCommon.GetIndicatorIcon(WeatherViewPresenter.Instance.strPM25Icon);
			wm.AddView(airQualityArea, pm25Title);
			wm.AddView(airQualityArea, pm25IndicatorIcon);
			wm.AddView(airQualityArea, pm25Desc);
			wm.AddView(airQualityArea, pm25Value);
		}

		/// <summary>
		/// The right column is 88×88 units. A 22-unit-high area holds the forecast list. Below it,
		/// a 17-unit area with 4 units of top padding holds the TemperatureLineView. Each area must
		/// exist before the call that fills it.
		/// </summary>
		private void drawRightPanel()
		{
			rightPanel = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_VERTICAL);
			rightPanel.UnitSize = new TVFLUX.UnitSize(88, 88);
			rightPanel.LayoutParam.ItemGap = 0;
			wm.AddView(weatherTodayAndForecastArea, rightPanel);

			forecastDayArea = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_VERTICAL);
			forecastDayArea.UnitSize = new TVFLUX.UnitSize(88, 22);
			wm.AddView(rightPanel, forecastDayArea);
			RenderForecastLinearView();

			forecastLineArea = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_VERTICAL);
			forecastLineArea.UnitSize = new TVFLUX.UnitSize(88, 17);
			forecastLineArea.LayoutParam.Padding.Top= 4;
			wm.AddView(rightPanel, forecastLineArea);
			temperatureLineView = new TemperatureLineView(forecastLineArea);
		}

		/// <summary>
		/// The row height follows its children (FIT_TO_CHILDREN). It is filled by
		/// RenderIndexLinearView and then hidden until the view expands.
		/// </summary>
		private void drawIndexPanel()
		{
			indexArea = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_HORIZONTAL);
			indexArea.UnitSize = new TVFLUX.UnitSize(88, 27);
			indexArea.LayoutParam.WidthResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
			indexArea.LayoutParam.HeightResizePolicy = FluxComp.ResizePolicyTypes.FIT_TO_CHILDREN;
			indexArea.LayoutParam.ItemGap = 2;
			indexArea.LayoutParam.Padding.Top = 4;
			wm.AddView(rightPanel, indexArea);
			RenderIndexLinearView();
			indexArea.Hide();
		}

		/// <summary>
		/// Recomputes the half-view geometry for the current orientation. For example, in landscape
		/// the half view's top is SCREEN_HEIGHT_UNIT − 85. The rotated value swaps in
		/// SCREEN_WIDTH_UNIT, and portrait does the mirror with 110.
		/// </summary>
		public override void UpdateLayout()
		{
			if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape)
			{
				ViewManager.Instance.SetHalfBg(halfBgHeight_H);
				bgView.UnitSizeHeight = halfBgHeight_H;
				bgHalfLandscapeY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - (halfBgHeight_H);
				bgHalfPortraitY = CommonDefine.UI.SCREEN_WIDTH_UNIT - (halfBgHeight_H);
			}
			else
			{
				ViewManager.Instance.SetHalfBg(halfBgHeight_V);
				bgView.UnitSizeHeight = halfBgHeight_V;
				bgHalfLandscapeY = CommonDefine.UI.SCREEN_WIDTH_UNIT - (halfBgHeight_V);
				bgHalfPortraitY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - (halfBgHeight_V);
			}

			// OnRotate runs before bgView is positioned. When expanded, the view sits at bgFullY
			// (set to 1 in the constructor). Otherwise its bottom lines up with the screen bottom.
			OnRotate();
			if (Expanded)
			{
				bgView.UnitPositionY = bgFullY;
			}
			else
			{
				bgView.UnitPositionY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - bgView.UnitSizeHeight;
			}

			base.UpdateLayout();
		}

		/// <summary>
		/// bgView is attached to parentView, and the parent is laid out before the Y position is
		/// set. The view then starts collapsed, with its top halfH units above the screen bottom.
		/// </summary>
		protected override void CreateBgView(int halfH)
		{
			AddBgLayout(halfH);
			bgView.LayoutParam.Padding.Top = 0;
			wm.AddView(parentView, bgView);
			parentView.UpdateLayout();
			bgView.UnitPositionY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - (halfH);
			base.CreateBgView(halfH);
		}

		/// <summary>
		/// Turns each Future24HWeather entry into a WeatherTodayModel. Every element must be a
		/// Dictionary&lt;string, string&gt; with "time", "image" and "temperature" keys: a missing
		/// key throws KeyNotFoundException, and another element type fails the foreach cast. An
		/// empty list gives an empty model.
		/// </summary>
		public void RenderForecastLinearView()
		{
			Logger.Log("");
			NUICompView.Attributes attr = new NUICompView.Attributes();
			attr.ListLeftPadding = 0;
			attr.ListRightPadding = 0;
			attr.ItemSpacing = 20;
			attr.GroupSpacing = 0;
			attr.ItemTopPad = 0;

	        ArrayList Future24HWeather = WeatherViewPresenter.Instance.Future24HWeather;
            List<object> model = new List<object>();
            foreach (Dictionary<string, string> tmp in Future24HWeather)
            {
                WeatherTodayModel ItemModel = new WeatherTodayModel();
                ItemModel.time = tmp["time"];
                ItemModel.image = tmp["image"];
                ItemModel.temperature = tmp["temperature"];
                model.Add(ItemModel);
            }

            forecastLinearView = new LinearViewEx(CommonDefine.LinearType.WeatherToday, attr);
			// The list is 88×18 units, converted to pixels, inside the 22-unit-high
			// forecastDayArea.
			forecastLinearView.Size2D = new NUI.Size2D(TVFLUX.DisplayMetrics.Instance.UnitToPixel(88), TVFLUX.DisplayMetrics.Instance.UnitToPixel(18));
            forecastLinearView.CreateBridge(model);
            forecastLinearView.BackgroundColor = NUI.Color.Transparent;
            wm.AddView(forecastDayArea, forecastLinearView);
		}

		/// <summary>
		/// Builds one card per index entry whose "value" is not empty. The arrays are sized to the
		/// full count, but i advances only for shown entries, so filled slots are packed at the
		/// front and trailing slots stay null. For example, with four entries where the second is
		/// empty, slots 0–2 are filled and slot 3 is null.
		/// </summary>
		public void RenderIndexLinearView()
		{
			Logger.Log("");
			ArrayList WeatherIndex = WeatherViewPresenter.Instance.WeatherIndex;
			indexBg = new FluxComp.Layout[WeatherIndex.Count];
			indexValueArea = new FluxComp.Layout[WeatherIndex.Count];
			indexName = new FluxComp.TextBox[WeatherIndex.Count];
			indexValue = new FluxComp.TextBox[WeatherIndex.Count];
			int i = 0;
			foreach (Dictionary<string, string> idx in WeatherIndex)
			{
				if (idx["value"] != "")
				{
					indexBg[i] = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_VERTICAL);
					// Three cards 28 units wide with the row's 2-unit gap take 3×28 + 2×2 = 88
					// units, exactly the width of indexArea.
					indexBg[i].UnitSize = new TVFLUX.UnitSize(28, 12);
					indexBg[i].LayoutParam.ItemGap = 0;
					indexBg[i].LayoutParam.HeightResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
					wm.AddView(indexArea, indexBg[i]);

					//index value part
					indexValueArea[i] = new FluxComp.Layout(FluxComp.LayoutTypes.LAYOUT_HORIZONTAL);
					indexValueArea[i].LayoutParam.Rearrange = FluxComp.RearrangeRules.PACK_BEGIN;
					indexValueArea[i].LayoutParam.WidthResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
					indexValueArea[i].LayoutParam.HeightResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
					indexValueArea[i].LayoutParam.ItemGap = 1;
					indexValueArea[i].LayoutParam.Align = FluxComp.Aligns.BOTTOM;
					wm.AddView(indexBg[i], indexValueArea[i]);

					// The value text joins "value" and "sign", so "5" and "%" show as "5%". It is
					// drawn in full white, above the dimmer name line.
					indexValue[i] = new FluxComp.TextBox("C_TextBoxSingleLine_01")
					{
						Text = idx["value"] + idx["sign"],
						TextColor = FluxComp.Utility.Hex2Color(0xffffff, 1.0f),		// 100%
                        UnitSizeHeight = 7,
                        UnitSizeWidth = 28,
						PointSize = 36,
                        HorizontalAlign=NUI.HorizontalAlignment.Center,
                        VerticalAlign=NUI.VerticalAlignment.Center
					};
                    indexValue[i].OverflowOption = 3;
					wm.AddView(indexValueArea[i], indexValue[i]);
					//index name part
					indexName[i] = new FluxComp.TextBox("C_TextBoxSingleLine_01")
					{
						Text = idx["name"],
						TextColor = FluxComp.Utility.Hex2Color(0xf2f2f2, 0.6f),     // 60%
						UnitSizeHeight = 5,
						PointSize = 24,
                        HorizontalAlign=NUI.HorizontalAlignment.Center,
                        VerticalAlign=NUI.VerticalAlignment.Center
					};
                    
					indexName[i].LayoutParam.WidthResizePolicy = FluxComp.ResizePolicyTypes.FILL_TO_PARENT;
					wm.AddView(indexBg[i], indexName[i]);
					// Each card is laid out once its value and name have both been added.
					indexBg[i].UpdateLayout();
					i++;
				}
			}
		}

		/// <summary>
		/// SetResponse runs before the base ShowView. Each show is logged as a half-view entry.
		/// </summary>
		public override void ShowView()
		{
			SetResponse(WeatherViewPresenter.Instance.response);
			base.ShowView();
			KPILogger.Instance.SendViewEntryAsync("weather_today_half_view", DataManager.Instance.strKPISessionId);
		}

		/// <summary>
		/// Shows the divider and the index cards, re-lays out the background so they take space,
		/// and logs a full-view entry.
		/// </summary>
		private void setExpand()
		{
			HLineBase.Show();
			indexArea.Show();
			bgView.UpdateLayout();
			KPILogger.Instance.SendViewEntryAsync("weather_today_full_view", DataManager.Instance.strKPISessionId);
		}

		protected override void SlideUp(bool isUseAni = true)
		{
			Logger.Log("");
			base.SlideUp();
		}

		/// <summary>
		/// setExpand runs before the base handler, whenever the background animation finishes.
		/// </summary>
		protected override void BgViewAnimationFinished(object sender, EventArgs e)
		{
			setExpand();
            base.BgViewAnimationFinished(sender, e);
		}

		/// <summary>
		/// The divider and index cards are hidden, and the parent re-laid out, before the base
		/// slide-down starts. This way the collapsed view does not reserve room for them. A
		/// half-view entry is logged after the slide.
		/// </summary>
		public override void SlideDown()
		{
			Logger.Log("");
			if (IsBgViewAnimationFinished() == false)		// when first SlideTwistBtn command is executed, 
			{												// return without processing. when second SlideTwist spots,
				return;										// stop animation and start slide down animation
			}
			HLineBase.Hide();
			indexArea.Hide();
			parentView.UpdateLayout();
			base.SlideDown();
			bgView.UpdateLayout();
			KPILogger.Instance.SendViewEntryAsync("weather_today_half_view", DataManager.Instance.strKPISessionId);
		}

		public override string GetViewType()
		{
			return "weather_today";
		}

		/// <summary>
		/// Only "Up" while collapsed triggers expansion; every other key is ignored here.
		/// </summary>
		public override void HandleBtnFromResView(string keyPressedName)
		{
			if (keyPressedName == "Up" && !Expanded) SlideUp();
			else return;
		}
		
		/// <summary>
		/// The null-conditional covers the case where the constructor returned early and never
		/// created the temperature line.
		/// </summary>
		public override void Dispose()
		{
			temperatureLineView?.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// Slides down only when IsExitProgram reports false; otherwise nothing is done here.
		/// </summary>
		public override void Exit()
		{
			if (IsExitProgram() == false)
			{
				SlideDown();
			}
		}
	}
}
