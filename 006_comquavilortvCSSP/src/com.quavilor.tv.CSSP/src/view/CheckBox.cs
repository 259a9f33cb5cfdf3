/*
 * A focusable single-line tile with a check box for the all-locations choice, driven by remote
 * keys and mouse clicks. Enter or a click toggles the box, records the new state in
 * CommonData.curSettingViewInfo and clears the chosen city. It then reports the result to the page
 * through PageBackEventCB, and Left and Right are passed to the page the same way. On focus it
 * speaks the title and the check state.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSSP.src.view
{
    public class CSSPCheckBox : TextTileSingleLine
    {
        private CSServiceProvider.ActionHandler.WidgetMouseSupport mouseSupport = null;
        public event CSServiceProvider.PageEventHandler<Component, CSServiceProvider.PageEvent>? PageBackEventCB;

        /// <summary>
        /// Hides the sub text and main image elements when the preset has them, shows the check box
        /// with the given state, and registers the key and mouse handlers.
        /// </summary>
        public CSSPCheckBox(UnitSize size, UnitSize maxSize, UnitSize minSize, string title, bool isChecked, string preset = "C_TextTileSingleLine_01") : base(preset, true)
        {
            UnitSize = size;
            MaximumUnitSize = maxSize;
            MinimumUnitSize = minSize;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            MainText = title;

            GetElement("SubText1")?.Hide();
            GetElement("MainImage")?.Hide();

            CheckBoxVisibility = true;
            Checked = isChecked;

            Focusable = true;
            KeyEvent += OnKeyEvent;
            UpdateLayout();

            mouseSupport = new CSServiceProvider.ActionHandler.WidgetMouseSupport();
            mouseSupport.mouseExecute += Mouseclick;
            mouseSupport.SetMouseEvent(this);
        }

        /// <summary>
        /// Shared by mouse clicks and the Enter key, which passes null arguments. Example: with the
        /// box unchecked, pressing Enter sets Checked to true and bAllLocSelected to true, empties
        /// the city name and zip code, and raises PageGoNextPageAfterEnter. Pressing again unchecks
        /// the box, clears the city fields again and raises PageCheckBoxUnCheck.
        /// </summary>
        private void Mouseclick(object? sender, Component.ExecuteEventArgs? e)
        {
            CSServiceProvider.Log.Err($"Checked = {Checked}");
            Checked = !Checked;
            CSServiceProvider.CommonData.curSettingViewInfo.bAllLocSelected = Checked;
            CSServiceProvider.CommonData.curSettingViewInfo.strCityName = "";
            CSServiceProvider.CommonData.curSettingViewInfo.strCityZipCode = "";
            if (Checked)
            {
                PageBackEventCB?.Invoke(this, CSServiceProvider.PageEvent.PageGoNextPageAfterEnter);
            }
            else
            {
                PageBackEventCB?.Invoke(this, CSServiceProvider.PageEvent.PageCheckBoxUnCheck);
            }
        }

        /// <summary>
        /// Handles key-down only, and maps the name through UIUtil.ReverseKey before comparing.
        /// Enter, keypad Enter, Left and Right return true so the event stops here. Other keys,
        /// key-up events and caught exceptions return false and let the event propagate.
        /// </summary>
        protected bool OnKeyEvent(object obj, View.KeyEventArgs e)
        {
            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    CSServiceProvider.Log.Err($"keyname: {e.Key.KeyPressedName},Checked: {Checked}");

                    var keyName = CSServiceProvider.UIUtil.ReverseKey(e.Key.KeyPressedName);
                    if (keyName == CSServiceProvider.CommonDefines.Key_Enter || keyName == CSServiceProvider.CommonDefines.Key_Enter_InDigital)
                    {
                        Mouseclick(this, null);
                        return true;
                    }
                    else if (keyName == CSServiceProvider.CommonDefines.Key_Left)
                    {
                        PageBackEventCB?.Invoke(this, CSServiceProvider.PageEvent.PagePressLeftKey);
                        return true;
                    }
                    else if (keyName == CSServiceProvider.CommonDefines.Key_Right)
                    {
                        PageBackEventCB?.Invoke(this, CSServiceProvider.PageEvent.PagePressRightKey);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                CSServiceProvider.Log.All(ex.ToString());
            }
            return false;
        }


        /// <summary>
        /// The key handler is removed only on explicit disposal, but the mouse handlers are removed
        /// in both cases. mouseSupport is created in the constructor, so it is set by the time this
        /// runs.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            CSServiceProvider.Log.Info("");

            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
            }
            mouseSupport.RemoveMouseEvent(this);
            base.Dispose(type);
        }

        /// <summary>
        /// Sets only the visible state. Unlike a click, it doesn't touch CommonData or raise
        /// PageBackEventCB.
        /// </summary>
        public void UpdateAllLocStatus(bool bIsChecked)
        {
            CSServiceProvider.Log.Err($"bIsChecked: {bIsChecked}");
            Checked = bIsChecked;
        }

        /// <summary>
        /// Syncs the visible state from CommonData.curSettingViewInfo.bAllLocSelected without
        /// raising any event.
        /// </summary>
        public void UpdateAllLocStatus()
        {
            if (CSServiceProvider.CommonData.curSettingViewInfo.bAllLocSelected)
            {
                CSServiceProvider.Log.Err("set check on all check box");
                Checked = true;
            }
            else
            {
                CSServiceProvider.Log.Err("set uncheck on all check box");
                Checked = false;
            }
        }

        public override void OnFocusGained()
        {
            CSServiceProvider.Log.Err($"Checked = {Checked}");
            base.OnFocusGained();
            string strTTS = MainText;

            // The spoken text is the title, then the check-box label and, when checked, the
            // selected label, joined with ", ".
            strTTS = CSServiceProvider.TtsUtil.Instance.ConcatTtsText(strTTS, CSSPTextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC, ", ");
            if (Checked == true)
            {
                strTTS = CSServiceProvider.TtsUtil.Instance.ConcatTtsText(strTTS, CSSPTextResources.TextResources.Resources.COM_TV_SID_SELECTED_KR_SELECT, ", ");
            }
            CSServiceProvider.TtsUtil.Instance.Play(strTTS);
        }
    }
}
