/*
 * Builds list-item views from model objects: restaurant entries, train and flight ticket rows, and
 * a seven-day weather cell. Each view first creates its child widgets in a render step, and later
 * a LoadItem call copies fields from a model into them. Data that is not the expected model type
 * is ignored. The restaurant and ticket views are FLUX components sized in layout units and
 * arranged by stack layouts, while the weather view is a NUI control that places its children at
 * fixed pixel positions. Both ticket views share one base class that stacks a divider line above a
 * three-column text row, and they differ only in the column weights.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using ImageBox = Tizen.TV.FLUX.Component.ImageBox;
using LayoutItem = Tizen.TV.FLUX.Component.Layout;
using TextBox = Tizen.TV.FLUX.Component.TextBox;

using static Tizen.TV.Service.CNCapsule.CommonDefine;

namespace Tizen.TV.Service.CNCapsule
{
    /**
        *@brief Represents items in the list.
        */
    public class RestaurantItemView : Component
    {
        private LayoutItem bgView; //Background
        private ImageBox pic;//Profile picture
        /// <summary>
        /// Vertical stack inside bgView that holds the name above the address.
        /// </summary>
        private LayoutItem textArea;
        private TextBox itemName;
        private TextBox address;
        /// <summary>
        /// Last model passed to LoadItem, or null if that call's data was not a RestaurantsModel.
        /// </summary>
        private RestaurantsModel restaurantsModel;
        /// <summary>
        /// All child widgets are built here, so LoadItem can be called as soon as the view exists.
        /// </summary>
        public RestaurantItemView()
        {
            Logger.Log("");
            RenderItemView();
        }

        /// <summary>
        /// The "as" cast makes null or any other type a no-op, so the widgets keep whatever they
        /// showed before. Setting pic.ResourceUrl starts an image load whose outcome is reported to
        /// Pic_ResourceReady.
        /// </summary>
        public void LoadItem(object data)
        {
            Logger.E("data = " + data);
            restaurantsModel = data as RestaurantsModel;
            if (restaurantsModel != null)
            {
                pic.ResourceUrl = restaurantsModel.image_url;//Profile picture
                itemName.Text = restaurantsModel.name;//name
                address.Text = restaurantsModel.address;//address
            }
        }

        /// <summary>
        /// RenderBG must run first because RenderText and RenderPic both add their widgets to
        /// bgView. The text area is added before the picture, and the child order inside the
        /// horizontal stack also depends on the Descend rearrange rule set in RenderBG.
        /// UpdateLayout runs last so the stack measures all of its children together.
        /// </summary>
        public void RenderItemView()
        {
            Logger.Log("RenderItemView");
            RenderBG();
            RenderText();
            RenderPic();
            bgView.UpdateLayout();
        }
        /// <summary>
        /// Creates the horizontal row only once, but re-applies its layout settings every time it
        /// is called. The row is 89 by 23 units, the children are 2 units apart, and the row is
        /// centered.
        /// </summary>
        private void RenderBG()
        {
            Logger.Log("");
            if (bgView == null)
            {
                // The row container, which is the only child added directly to this component.
                bgView = new LayoutItem(LayoutTypes.HorizontalStack);
                Add(bgView);
            }

            bgView.LayoutParam.Rearrange = RearrangeRules.Descend;//rearrangement rule
            bgView.LayoutParam.ItemGap = 2;
            bgView.LayoutParam.Align = Aligns.ViewCenter;
            bgView.UnitSize = new UnitSize(89, 23);
            bgView.ThemeBackgroundColorChip = "CC_Basic220";
        }

        //Load profile picture
        private void RenderPic()
        {
            Logger.Log("");
            if (pic == null)
            {
                // Center scale type keeps the image unscaled within the 19 by 19 unit box.
                pic = new ImageBox();
                pic.ScaleType = ImageBox.ScaleTypes.Center;
                bgView.Add(pic);
            }

            pic.UnitSize = new UnitSize(19, 19);
            pic.ResourceReady += Pic_ResourceReady;
        }

        /// <summary>
        /// Fallback handler for the picture. When the load has failed, it points pic at the bundled
        /// default thumbnail, which starts a new load.
        /// </summary>
        private void Pic_ResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            ImageBox img = sender as ImageBox;
            if (img != null)
            {
                if (img.LoadingStatus == ImageBox.LoadingStatusTypes.Failed)
                {
                    pic.ResourceUrl = ResourceManager.RESTAURANT_DEFAULT_THUMBNAIL;//If network loading fails, the default picture is loaded.
                }
            }
        }
        //Text load
        private void RenderText()
        {
            // The text column is 63 units wide, which fills the 89-unit row together with the
            // 19-unit picture and two 2-unit gaps (19 + 2 + 63 = 84), leaving some slack.
            textArea = new LayoutItem(LayoutTypes.VerticalStack);
            textArea.UnitSize = new UnitSize(63, 19);
            textArea.LayoutParam.Align = Aligns.ViewCenter;
            textArea.LayoutParam.ItemGap = 2;
            
            bgView.Add(textArea);
            // The name line is 6 units tall and elides text that is too long. It is full-opacity
            // near-white in a heavier weight, so it stands out over the 4-unit address line.
            itemName = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(63, 6),
                OverflowOption = TextBox.OverflowOptions.Elider,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_600",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1.0f),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center
            };
           
            textArea.Add(itemName);
            address = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(63, 4),
                OverflowOption = TextBox.OverflowOptions.Elider,
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI_400",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 0.6f),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center
            };
            
            textArea.Add(address);
        }
        /// <summary>
        /// The ResourceReady handler is detached before pic is disposed, so a load that finishes
        /// late cannot reach a disposed widget. Leaf widgets are disposed before the containers
        /// that hold them.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            Logger.Log("");
            if (null != pic)
            {
                pic.ResourceReady -= Pic_ResourceReady;
            }

            CommonFunctions.DisposeView(pic);
            CommonFunctions.DisposeView(itemName);
            CommonFunctions.DisposeView(address);
            CommonFunctions.DisposeView(textArea);
            CommonFunctions.DisposeView(bgView);
            base.Dispose(type);
        }
    }

    /**  
        * @brief  Ticket Item, train section.
        */
    public class TrainTicketItemView : TicketItemBaseView
    {
        /// <summary>
        /// RenderItemView must run before the weights are set, because Str1 to Str3 are created
        /// inside it and are null until then.
        /// </summary>
        public TrainTicketItemView() : base()
        {
            RenderItemView();
            // The three columns share the row width in proportion to their weights. With 2 + 3 + 2
            // = 7 parts, the middle info column gets 3/7 and the time and price columns get 2/7
            // each.
            Str1.LayoutParam.Weight = 2;//2:3:2 = text ratio
            Str2.LayoutParam.Weight = 3;
            Str3.LayoutParam.Weight = 2;
            bgView.UpdateLayout();
        }
    }
    /**
        * @brief  Ticket Item, flight section.
        */
    public class FlightTicketItemView : TicketItemBaseView
    {
        public FlightTicketItemView() : base()
        {
            RenderItemView();
            // With 1 + 3 + 1 = 5 parts, the middle column gets 3/5 and each side column gets 1/5,
            // which leaves more room for the info text than the train layout does.
            Str1.LayoutParam.Weight = 1;//1:3:1 = text ratio
            Str2.LayoutParam.Weight = 3;
            Str3.LayoutParam.Weight = 1;
            bgView.UpdateLayout();
        }
    }
    /**  
        * @brief  base class of TicketItem .
        */
    public class TicketItemBaseView : Component
    {
        protected LayoutItem bgView; //Background
        protected LayoutItem line;//Dividing line
        protected LayoutItem textArea;
        protected TextBox Str1;
        protected TextBox Str2;
        protected TextBox Str3;

        private TicketModel ticketModel;
        /// <summary>
        /// The base constructor builds nothing. A subclass must call RenderItemView before
        /// LoadItem, or the Str fields are still null.
        /// </summary>
        public TicketItemBaseView()
        {
            Logger.Log("");
        }

        /// <summary>
        /// Fills the time, info and price columns from a TicketModel. Other data types leave the
        /// text unchanged.
        /// </summary>
        public void LoadItem(object data)
        {
            Logger.Log("");
            ticketModel = data as TicketModel;
            if (ticketModel != null)
            {
                Str1.Text = ticketModel.Time;//time
                Str2.Text = ticketModel.Info;//Direction(Type of line)...
                Str3.Text = ticketModel.Price;//money
            }
        }

        /// <summary>
        /// The order matters: bgView must exist before the line and the text area are added to it.
        /// textArea must exist before RenderText fills it. Because bgView is a vertical stack, the
        /// line that is added first ends up above the text row.
        /// </summary>
        public void RenderItemView()
        {
            Logger.Log("RenderView");
            RenderBG();
            RenderLine();
            RenderTextArea();
            RenderText();
        }

        /// <summary>
        /// The row is 10 units tall. Its width follows the global orientation setting: 168 units in
        /// portrait and 116 units otherwise.
        /// </summary>
        private void RenderBG()
        {
            Logger.Log("");
            if (bgView == null)
            {
                bgView = new LayoutItem(LayoutTypes.VerticalStack);
                Add(bgView);
            }
            bgView.LayoutParam.ItemGap = 0;
            if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Portrait)
            {
                bgView.UnitSize = new UnitSize(168, 10);
            }
            else
            {
                bgView.UnitSize = new UnitSize(116, 10);
            }
        }

        /// <summary>
        /// The text row fills the height that remains under the divider and takes its width from
        /// the parent. Its columns sit flush with no gap, inset by 2 units on the left and right.
        /// </summary>
        private void RenderTextArea()
        {
            Logger.Log("");
            if (textArea == null)
            {
                textArea = new LayoutItem(LayoutTypes.HorizontalStack);
                bgView.Add(textArea);
            }

            textArea.LayoutParam.Rearrange = RearrangeRules.Descend;//Rearrangement rules
            textArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            textArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            textArea.LayoutParam.ItemGap = 0;
            textArea.LayoutParam.Padding.Left = 2;
            textArea.LayoutParam.Padding.Right = 2;
        }

        //Text load
        protected void RenderText()
        {
            Logger.Log("");
            Str1 = new TextBox("C_TextBoxSingleLine_01");
            Str1.PointSize = Constant.T32;
            Str1.TextColor = Utility.Hex2Color(0xFFFFFF, 1);
            Str1.HorizontalAlign = HorizontalAlignment.Begin;
            Str1.VerticalAlign = VerticalAlignment.Center;
            Str1.MultiLine = false;
            // A starting width of 28 units. FillToParent then lets the stack resize the column
            // according to the weights set by the subclass.
            Str1.UnitSizeWidth = 28;
            Str1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Str1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;

            textArea.Add(Str1);
            Str2 = new TextBox("C_TextBoxSingleLine_01");
            Str2.PointSize = 30;
            Str2.TextColor = Utility.Hex2Color(0xFFFFFF, 1);
            Str2.HorizontalAlign = HorizontalAlignment.Center;
            Str2.VerticalAlign = VerticalAlignment.Center;
            Str2.MultiLine = true;
            Str2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Str2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            Str2.OverflowOption = TextBox.OverflowOptions.WordWrap;
           
            textArea.Add(Str2);
            Str3 = new TextBox("C_TextBoxSingleLine_01");
            Str3.PointSize = 30;
            Str3.TextColor = Utility.Hex2Color(0xFFFFFF, 1);
            Str3.HorizontalAlign = HorizontalAlignment.Center;
            Str3.VerticalAlign = VerticalAlignment.Center;
            Str3.MultiLine = true;
            Str3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Str3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            Str3.OverflowOption = TextBox.OverflowOptions.WordWrap;
           
            textArea.Add(Str3);
        }
        //Split function of adding dividing line
        private void RenderLine()
        {
            Logger.Log("");
            if (line == null)
            {
                line = new LayoutItem();
                bgView.Add(line);
            }

            line.SizeHeight = 1;
            line.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;//Section fixed type
            line.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            line.BackgroundColor = new Color(0.85f, 0.85f, 0.85f, 0.2f);
        }
        /// <summary>
        /// Disposes the text boxes first, then the line, the text area and the background
        /// container. The fields keep their references afterwards.
        /// </summary>
        public void UnloadItem()
        {
            Logger.Log("");
            CommonFunctions.DisposeView(Str1);
            CommonFunctions.DisposeView(Str2);
            CommonFunctions.DisposeView(Str3); 
            CommonFunctions.DisposeView(line);
            CommonFunctions.DisposeView(textArea);
            CommonFunctions.DisposeView(bgView);
        }

        public void UpdateItem(ListBridge bridge, int itemIndex)
        {
        }
    }

    //Weather 7-day weather
    /**
        *@brief Represents items in the list.
        */
    public class WeatherWeekItemView : Tizen.TV.NUI.Control
    {
        private Tizen.NUI.BaseComponents.View bgView;
        private Tizen.NUI.BaseComponents.TextLabel week;//week
        private Tizen.NUI.BaseComponents.TextLabel date;//date
        private Tizen.NUI.BaseComponents.ImageView pic;//Loading state image
        private Tizen.NUI.BaseComponents.TextLabel temperature;//temperature

        private WeatherWeekModel weatherWeekModel;
        /// <summary>
        /// With null data the constructor returns before LoadItem, so no child views are created
        /// and the control stays empty.
        /// </summary>
        public WeatherWeekItemView(object data = null)
        {
            Logger.Log("");
            if (data == null)
            {
                Logger.E("ItemView data is null!");
                return;
            }
            LoadItem(data);
        }

        /// <summary>
        /// The model is stored before RenderItemView so that each render step can read it. A
        /// non-WeatherWeekModel gives a null model, and the widgets are still built but left
        /// without text or image.
        /// </summary>
        private void LoadItem(object data)
        {
            Logger.E("data = " + data);
            weatherWeekModel = data as WeatherWeekModel;
            RenderItemView();
        }

        public void RenderItemView()
        {
            Logger.Log("RenderItemView");
            RenderBG();
            RenderWeek();
            RenderDate();
            RenderWeatherPic();
            RenderTemperature();
        }

        /// <summary>
        /// A 212 by 200 pixel cell. All children are placed by absolute position from its top-left
        /// corner, so their coordinates must stay within this box.
        /// </summary>
        private void RenderBG()
        {
            Logger.Log("");
            if (bgView == null)
            {
                bgView = new Tizen.NUI.BaseComponents.View();
                Add(bgView);
            }
            bgView.Size2D =new Size2D(212, 200);
        }

        //Load text-week
        private void RenderWeek()
        {
            Logger.Log("");
            if (week == null)
            {
                week = new Tizen.NUI.BaseComponents.TextLabel();
                bgView.Add(week);
            }
            week.ParentOrigin = ParentOrigin.TopLeft; //Position
            if (weatherWeekModel != null)
            {
                week.Text = weatherWeekModel.weekday;
            }
            // The weekday band takes the top 40 pixels. The date follows at y 42, the icon at y
            // 92, and the temperature at y 152, ending at 192 of the 200 pixels.
            week.Position = new Position(0, 0, 0);//position
            week.Size2D = new Size2D(212, 40);
            week.PointSize = 29;
            week.TextColor = Utility.Hex2Color(0xF2F2F2, 1);//Text color
            week.FontFamily = "QuavilorOneUI_600";
            week.HorizontalAlignment = HorizontalAlignment.Center;//Horizontal alignment
            week.VerticalAlignment = VerticalAlignment.Center;//Vertical alignment
            week.MultiLine = false;//multiline text
        }

        //Load text-date
        private void RenderDate()
        {
            Logger.Log("");
            if (date == null)
            {
                date = new Tizen.NUI.BaseComponents.TextLabel();
                bgView.Add(date);
            }
            date.ParentOrigin = ParentOrigin.TopLeft;//Position
            if (weatherWeekModel != null)
            {
                date.Text = weatherWeekModel.date;
            }
            date.Position = new Position(0, 42, 0);
            date.Size2D = new Size2D(212, 40);
            date.PointSize = 25;
            // The alpha of 0.6 dims the date below the full-opacity weekday and temperature.
            date.TextColor = Utility.Hex2Color(0xF2F2F2, 0.6f);//Text color
            date.FontFamily = "QuavilorOneUI_600";
            date.HorizontalAlignment = HorizontalAlignment.Center;
            date.VerticalAlignment = VerticalAlignment.Center;
            date.MultiLine = false;
        }

        //Load pictures
        private void RenderWeatherPic()
        {
            Logger.Log("");
            if (pic == null)
            {
                pic = new Tizen.NUI.BaseComponents.ImageView();
                bgView.Add(pic);
            }
            pic.Size2D = new Size2D(50, 50);//size
            // x 81 centers the 50-pixel icon in the 212-pixel cell, since (212 - 50) / 2 = 81.
            pic.Position=new Position(81, 92, 0);
            pic.ParentOrigin = ParentOrigin.TopLeft;
            if (weatherWeekModel != null)
            {
                pic.ResourceUrl = weatherWeekModel.image;
            }
        }

        //Loading temperature
        private void RenderTemperature()
        {
            Logger.Log("");
            if (temperature == null)
            {
                temperature = new Tizen.NUI.BaseComponents.TextLabel();
                bgView.Add(temperature);
            }
            temperature.ParentOrigin = ParentOrigin.TopLeft;
            if (weatherWeekModel != null)
            {
                // The text is built as max, then min. For example, a max of 25 and a min of 18
                // give "25°/ 18°".
                temperature.Text = weatherWeekModel.temperature_max +"°/ " + weatherWeekModel.temperature_min+"°";
            }
            temperature.Position=new Position(0, 152, 0);
            temperature.Size2D = new Size2D(212, 40);
            temperature.PointSize = 29;
            temperature.TextColor = Utility.Hex2Color(0xF2F2F2, 1);//Text color
            temperature.FontFamily = "QuavilorOneUI_600";
            temperature.HorizontalAlignment = HorizontalAlignment.Center;
            temperature.VerticalAlignment = VerticalAlignment.Center;
            temperature.MultiLine = false;
        }

        /// <summary>
        /// Each child is removed from its parent before it is disposed, and the field is set to
        /// null so a repeated call skips it. The background container is released last, after its
        /// children.
        /// </summary>
        public void UnloadItem()
        {
            Logger.E("");
            if (null != pic)
            {
                pic.GetParent()?.Remove(pic);
                pic.Dispose();
                pic = null;
            }

            if (null != week)
            {
                week.GetParent()?.Remove(week);
                week.Dispose();
                week = null;
            }

            if (null != date)
            {
                date.GetParent()?.Remove(date);
                date.Dispose();
                date = null;
            }

            if (null != temperature)
            {
                temperature.GetParent()?.Remove(temperature);
                temperature.Dispose();
                temperature = null;
            }

            if (null != bgView)
            {
                bgView.GetParent()?.Remove(bgView);
                bgView.Dispose();
                bgView = null;
            }
        }

        public void UpdateItem(LinearBridge bridge, int itemIndex)
        {
        }
    }
}
