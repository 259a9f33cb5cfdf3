/*
 * Builds the widgets of a completion page and stores a menu-entry flag in a vconf key.
 * SetMenuItemStatus reads the JSON object stored under db/ontv/menu_entry_support, overwrites its
 * int_item_enable field, logs it and writes the JSON text back, logging and swallowing any
 * exception. Each Create method builds one FLUX widget with fixed unit sizes and theme styling,
 * adds it to the given layout, re-runs that layout and returns the widget. Widgets are therefore
 * appended in the order the caller invokes these methods. Two EventArgs classes carry an
 * input-field event with its text, and whether the input panel is shown.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Log = CSServiceProvider.Log;

namespace CSServiceProvider
{
    static class CompletePageUtil
    {
        /// <summary>
        /// Rewrites the whole object, not a single field, so any other fields read from the key are
        /// written back unchanged; for example, a value of 1 leaves every other field as read.
        /// </summary>
        public static void SetMenuItemStatus(int value)
        {
            try
            {
                Log.Err($"value = {value}");
                // If no object comes back, the assignment below throws and the catch only logs it,
                // leaving the key unchanged.
                JObject fileData = VconfUtil.GetJObject("db/ontv/menu_entry_support");

                // key가 db/ontv/menu_entry_support일때 value의 int_item_enable 필드를 value로 변경한다.
                fileData["int_item_enable"] = value;

                // Serializes and reparses the object only to produce this log line; the value
                // stored below comes straight from fileData.
                Log.All(JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(fileData)).ToString());
                VconfUtil.SetString("db/ontv/menu_entry_support", fileData.ToString());
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so callers cannot tell whether the flag was
                // stored.
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Title box: markup is enabled so the text may carry tags, width fills the parent between
        /// 119 and 208 units, and height follows the text's natural size.
        /// </summary>
        public static TextBox CreateTitle(ref Layout parent)
        {
            TextBox title = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "title",
                UnitSize = new UnitSize(208, 18),
                MaximumUnitSize = new UnitSize(208, 18),
                MinimumUnitSize = new UnitSize(119, 18),
                EnableMarkup = true,
                PointSize = Constant.T60,
                TextWeight = "QuavilorOneUI_700",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = 2,
                MultiLine = true,
                Focusable = false,
                Opacity = 100,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT, HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE },
            };

            parent.Add(title);
            // Every Create method adds the widget and then updates the parent's layout; none
            // reassigns the ref parameter.
            parent.UpdateLayout();
            return title;
        }

        /// <summary>
        /// Body text at T28, vertically centered, 7 units tall, allowed to grow to 208 by 14.
        /// </summary>
        public static TextBox CreateBodyTextBox_1_3_1(ref Layout parent)
        {
            TextBox BodyTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "BodyTextBox_1_3_1",
                UnitSize = new UnitSize(119, 7),
                MaximumUnitSize = new UnitSize(208, 14),
                MinimumUnitSize = new UnitSize(119, 7),
                EnableMarkup = false,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = 2,
                MultiLine = true,
                Focusable = false,
                Opacity = 100,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT, HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT },
            };

            parent.Add(BodyTextBox);
            parent.UpdateLayout();
            return BodyTextBox;
        }

        /// <summary>
        /// Smaller T24 text with the CC_Basic170 color chip, top aligned, sized 20 to 30 units
        /// tall.
        /// </summary>
        public static TextBox CreateBodyTextBox_1_3_2(ref Layout parent)
        {
            TextBox Body_TextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "BodyTextBox_1_3_2",
                UnitSize = new UnitSize(119, 20),
                MaximumUnitSize = new UnitSize(208, 30),
                MinimumUnitSize = new UnitSize(119, 20),
                EnableMarkup = false,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic170",
                OverflowOption = 2,
                MultiLine = true,
                Focusable = false,
                Opacity = 100,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT, HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT },
            };

            parent.Add(Body_TextBox);
            parent.UpdateLayout();
            return Body_TextBox;
        }

        /// <summary>
        /// Same sizes and font as CreateBodyTextBox_1_3_1 but top aligned; it is also given the
        /// Name BodyTextBox_1_3_1.
        /// </summary>
        public static TextBox CreateBodyTextBox_1_3_3(ref Layout parent)
        {
            TextBox BodyTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "BodyTextBox_1_3_1",
                UnitSize = new UnitSize(119, 7),
                MaximumUnitSize = new UnitSize(208, 14),
                MinimumUnitSize = new UnitSize(119, 7),
                EnableMarkup = false,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = 2,
                MultiLine = true,
                Focusable = false,
                Opacity = 100,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT, HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT },
            };

            parent.Add(BodyTextBox);
            parent.UpdateLayout();
            return BodyTextBox;
        }



        /// <summary>
        /// Unlike the text boxes this widget is focusable; no label or press handling is set here,
        /// so the caller supplies them.
        /// </summary>
        public static ButtonBasicText CreateButton(ref Layout parent)
        {
            Log.Start();
            ButtonBasicText Btn = new ButtonBasicText()
            {
                UnitSize = new UnitSize(49, 9),
                Focusable = true,
            };
            parent.Add(Btn);
            parent.UpdateLayout();
            return Btn;
        }

    }

    /// <summary>
    /// With no arguments the event type defaults to CancelEvent and the text to an empty string.
    /// </summary>
    public class ImeEntryViewArgs : System.EventArgs
    {

        public InputFieldEventType eType;
        public string inputText;

        public ImeEntryViewArgs(InputFieldEventType _type = InputFieldEventType.CancelEvent, string _inputText = "") : base()
        {

            this.eType = _type;
            this.inputText = _inputText;
        }
    }
    /// <summary>
    /// Carries the input panel's shown state; IsIMEShow is set by the constructor and stays
    /// settable afterwards.
    /// </summary>
    public class InputPanelShowStateArgs : System.EventArgs
    {

        public bool IsIMEShow
        {
            get;
            set;
        }

        public InputPanelShowStateArgs(bool isShow) : base()
        {
            IsIMEShow = isShow;
        }
    }
}
