/*
 * A focusable text button that speaks any queued text through TTS when it gains focus. It raises
 * ClickedEvent when Return is pressed while the button is enabled. PlayText only queues text for
 * the next focus gain. Disposal detaches every click subscriber and the focus handler.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace NudgeService.Common.Widget
{
    public class OnButtonClickEventArgs : EventArgs
    {
        public OnButtonClickEventArgs()
        {
        }
    }


    public class ButtonText : ButtonBasicText
    {
        public string PlayText
        {
            set
            {
                playText = value;
                Logger.Info("playText = " + playText);
            }
        }
        public event EventHandler<OnButtonClickEventArgs> ClickedEvent = null;

        private string playText = "";

        public ButtonText(string style = "C_ButtonBasicText_01") : base(style)
        {
            FocusGained += OnFocusGained;
            Focusable = true;
            MinimumUnitSize = new UnitSize(1, 1);
        }

        public void ReleaseAllEvent()
        {
            if (ClickedEvent != null)
            {
                // The invocation list is a snapshot, so each subscriber can be removed while
                // looping, and no handler keeps a reference alive after disposal.
                Delegate[] delegeteList = ClickedEvent.GetInvocationList();
                foreach (var d in delegeteList)
                {
                    ClickedEvent -= d as EventHandler<OnButtonClickEventArgs>;
                }
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info("");
            ReleaseAllEvent();
            ClickedEvent = null;

            // The focus handler is detached only on explicit disposal.
            if (type == DisposeTypes.Explicit)
            {
                FocusGained -= OnFocusGained;
            }
            base.Dispose(type);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Info("");
            RaiseToTop();

            string text = "";
            // Queued text is spoken once and then cleared. With nothing queued, Play is still
            // called, with an empty string.
            if (playText != "")
            {
                text = Util.ConcatTtsText(text, playText);
                playText = "";
            }
            TtsWrapper.Instance.Play(text);
        }

        public void OnLanguageChanged(object obj)
        {
            Logger.Info("");
            bool value = (bool)obj;
        }

        protected override bool OnKeyEvent(object sender, KeyEventArgs e)
        {
            Logger.Info("");
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName + ", Disabled = " + this.Disabled.ToString());
                // Only a key-down Return on an enabled button is consumed and returns true. All
                // other keys return false so they continue to propagate.
                if (e.Key.KeyPressedName == "Return" && !Disabled)
                {
                    ClickedEvent?.Invoke(this, new OnButtonClickEventArgs());
                    return true;
                }
            }
            return false;
        }
    }
}
