/*
 * A single-line text tile configured as a checkbox: the sub text and main image are hidden and the
 * check mark is shown. Pressing Return toggles the state and then invokes ClickAction with the
 * tile itself. Gaining focus speaks the checkbox role and its current checked or unchecked state
 * through TTS.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace NudgeService.Common.Widget
{
    internal class NudgeCheckBox : TextTileSingleLine
    {
        public delegate void ClickHanlder(object obj);
        public ClickHanlder ClickAction
        {
            get;
            set;
        }

        public NudgeCheckBox(UnitSize size, string title, bool defaultValue, string preset = "C_TextTileSingleLine_02") : base(preset, true)
        {
            UnitSize = size;
            MainText = title;
            ((View)GetElement("SubText1"))?.Hide();
            ((View)GetElement("MainImage"))?.Hide();
            CheckBoxVisibility = true;
            Checked = defaultValue;

            KeyEvent += OnKeyEvent;
            FocusGained += OnFocusGained;

            UpdateLayout();
        }

        protected bool OnKeyEvent(object obj, KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Return" && !Disabled)
                {
                    // The state flips before ClickAction runs, so the callback reads the new
                    // value. Disabled tiles neither toggle nor consume the key.
                    Checked = !Checked;

                    ClickAction?.Invoke(this);
                    return true;
                }
            }

            return false;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            // Checked is read at the moment of focus, so the spoken state matches the most recent
            // toggle.
            string tts_message = " " + TextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC + " " + (Checked ? TextResources.TextResources.Resources.TV_SID_CHECKED : TextResources.TextResources.Resources.TV_SID_UNCHECKED_KR_UN) + " ";
            TtsWrapper.Instance.Play(tts_message);
            Logger.Start();
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info("");

            // Both handlers are unhooked only on explicit disposal.
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                FocusGained -= OnFocusGained;
            }

            base.Dispose(type);
        }
    }
}
