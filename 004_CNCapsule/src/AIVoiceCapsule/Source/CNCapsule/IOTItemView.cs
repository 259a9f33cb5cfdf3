/*
 * A focusable list item showing one IOT search result: a double-line text tile with title,
 * subtitle and icon, plus a numbered tag over its top-left corner. The constructor builds the
 * widget tree once (bgView holds textView, which holds tagBgArea, which holds indexView) and
 * subscribes to IOT_SHOW_RESULT_INDEX, whose payload shows or hides the tag; Dispose unsubscribes.
 * LoadItem fills the widgets from an IOTModel, and focus changes on the item are passed to the
 * inner tile.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using static Tizen.TV.Service.CNCapsule.CommonDefine;

namespace Tizen.TV.Service.CNCapsule
{
	public class IOTItemView : Component
	{
		Layout bgView;
		Layout textArea;
		Layout tagBgArea;
		TextTileDoubleLine textView;
		TextBox indexView;
		IOTModel iotModel;

		public IOTItemView():base()
		{
			Logger.Log("");
			// updateIndex null-checks tagBgArea, so an event arriving before the widgets exist
			// does nothing.
			EventMediator.ListenEvent(Events.IOT_SHOW_RESULT_INDEX, updateIndex);
			CreateIOTItemView();
			Focusable = true;
			FocusGained += IOTItemBaseView_FocusGained;
			FocusLost += IOTItemBaseView_FocusLost;
		}

		private void IOTItemBaseView_FocusGained(object sender, EventArgs e)
		{
			IOTItemView item = sender as IOTItemView;
			if (item != null)
			{
				item.textView.SetFocus();
			}
		}

		private void IOTItemBaseView_FocusLost(object sender, EventArgs e)
		{
			Logger.E("e = ");
			IOTItemView item = sender as IOTItemView;
			if (item != null)
			{
				item.textView.KillFocus();
			}
		}

		public void LoadItem(object data)
		{
			Logger.E("data = " + data);
			// Any object other than an IOTModel leaves the widgets unchanged and nulls iotModel,
			// yet the layout is still refreshed at the end.
			iotModel = data as IOTModel;
			if (iotModel != null)
			{
				textView.MainText = iotModel.Title;
				textView.SubText1 = iotModel.SubTitle;
				textView.MainImageResourceURL = iotModel.IconPath;

				indexView.Text = iotModel.Index.ToString();

				TextBox textbox = textView.GetElement("MainText") as TextBox;
				if (textbox != null)
				{
					// Long titles are cut at the end rather than wrapped.
					textbox.OverflowOption = OverflowOption.ShortenToEnd;
					Logger.Log("MainText " + textView.MainText);
				}
			}
			textView.UpdateLayout();
		}

		// Create a Screen IOT search result item view
		public void CreateIOTItemView()
		{
			Logger.Log("CreateIOTItemView");
			//bg for click behaviour
			if (bgView == null)
			{
				// Created only on the first call, so calling CreateIOTItemView again reuses bgView
				// but adds a fresh tile, tag and index widget.
				bgView = new Layout(LayoutTypes.LineType);
				Add(bgView);
			}

			bgView.UnitSize = new UnitSize(60, 16);
			bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
			bgView.Focusable = true;

			//textTitle item
			textView = new TextTileDoubleLine("C_TextTileDoubleLine_03", true);
			textView.UnitSize = new UnitSize(60, 16);
			textView.Focusable = true;
			bgView.Add(textView);

			// With the origin at the parent's top-left and the pivot at the centre-left, position
			// 0,0 puts the tag's vertical centre on the tile's top edge.
			tagBgArea = new Layout
			{
				UnitSizeWidth = 9,
				UnitSizeHeight = 5,
				ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
				PivotPoint = Tizen.NUI.PivotPoint.CenterLeft,
				PositionUsesPivotPoint = true
			};
			tagBgArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			tagBgArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
			tagBgArea.UnitPositionY = 0;
			tagBgArea.UnitPositionX = 0;
			textView.Add(tagBgArea);

			indexView = new TextBox("C_TextBoxSingleLine_01")
			{
				UnitSizeWidth = 9,
				UnitSizeHeight = 5,
				PointSize = Constant.T20,
				TextWeight = "QuavilorOneUI_600",
				ColorTheme = "CC_Basic1100",
				HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
				VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
				BackgroundImage = ResourceManager.SEARCH_NUMBER_TAG
			};
			indexView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			indexView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
			tagBgArea.Add(indexView);
			// Hidden by default; only an IOT_SHOW_RESULT_INDEX event with a true payload shows it.
			tagBgArea.Hide();

			tagBgArea.UpdateLayout();
			bgView.UpdateLayout();
		}

		protected override void Dispose(Tizen.NUI.DisposeTypes type)
		{
			Logger.Log("");
			EventMediator.UnListenEvent(Events.IOT_SHOW_RESULT_INDEX, updateIndex);
			CommonDefine.VIFState.ClearState();
			CommonFunctions.DisposeView(textView);
			CommonFunctions.DisposeView(indexView);
			CommonFunctions.DisposeView(bgView);
			base.Dispose(type);
		}

        public void updateIndex(object o)
        {
            try
            {
                Logger.Log("");
                // Convert.ToBoolean accepts a bool, a number (non-zero is true) or a
                // "True"/"False" string; null yields false and hides the tag.
                Boolean selector = Convert.ToBoolean(o);
                if (selector)
				{
                    Logger.Log("Show IOT number index!");
                    tagBgArea?.Show();
                }
                else
				{
                    Logger.Log("Hide IOT number index!");
                    tagBgArea?.Hide();
                }
                tagBgArea?.UpdateLayout();
            }
            catch
            {
                // Payloads that can't be converted, such as "yes" or an arbitrary object, throw
                // and end here, hiding the tag.
                tagBgArea?.Hide();
                tagBgArea?.UpdateLayout();
				Logger.Log("Hide video number index!");
			}
        }
	}
}
