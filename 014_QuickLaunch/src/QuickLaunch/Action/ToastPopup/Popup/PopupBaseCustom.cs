/*
 * This is the base for bottom popups. The constructor builds a translucent, focusable root layout
 * on the window's default layer and puts a PopupBottom inside it. Subclasses set the title,
 * message and buttons, and attach handlers through the write-only ButtonEvent and KeyEvent
 * setters. ShowPopup shows the root, takes focus and speaks the popup's text through TTS.
 * HidePopup hides the root and raises OnHide. An isShow flag makes both calls idempotent. Dispose
 * detaches the handlers and disposes both views once.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Uix.Tts;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.Common.System;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.TTS;

namespace QuickLaunch.Action.ToastPopup.Popup
{
    // CodeQuality : SonarQube.Check CA1063 Implement IDisposable Correctly
    internal abstract class PopupBaseCustom : IDisposable
    {
        public delegate void onHide();
        /// <summary>
        /// The empty delegate lets Hide raise OnHide without a null check.
        /// </summary>
        public event onHide OnHide = delegate { };

        // disposed
        private bool disposedValue = false;

        // UI
        private RootLayout rootLayout;
        private PopupBottom popupBase;

        // popup's callback
        private EventHandler<PopupBase.ButtonEventArgs> btnEventCb = null;
        /// <summary>
        /// These keep the handlers given to the ButtonEvent and KeyEvent setters, so Dispose can
        /// detach those exact delegates from popupBase.
        /// </summary>
        private EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool> keyEventCb = null;

        public PopupBaseCustom()
        {
            // Root View
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.None)
            {
                Name = "CommonPopupVew",
                BackgroundColor = Utility.Hex2Color(1252642, 0.4f), // custom
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                Focusable = true
            };
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Priority = 1;
            rootLayout.LayoutParam.Align = Aligns.Center;

            // Popup View
            popupBase = new PopupBottom("P_PopupBasicBottom_01")
            {
                UnitSize = new UnitSize(119, 50),
                UnitPosition = new UnitPosition(1, 20),
                Focusable = true
            };

            popupBase.UpdateLayout();
            popupBase.ShowWithAppearAnimation();


            // Layout
            rootLayout.Add(popupBase);
            rootLayout.UpdateLayout();

            // This internal TTS handler stays attached alongside any handler a subclass adds
            // through ButtonEvent, so both run for each button event.
            popupBase.ButtonEvent += OnButtonEvent;
        }

        /// <summary>
        /// The finalizer passes disposing = false. The managed views are then left alone and only
        /// disposedValue is set.
        /// </summary>
        ~PopupBaseCustom()
        {
            Log.E($"[{rootLayout?.Name}] Destruct");
            Dispose(false);

            popupBase = null;
        }

        public string TitleText
        {
            set { popupBase.TitleText = value; }
        }

        public string MessageText
        {
            set { popupBase.MessageText = value; }
        }

        public void SetPopupButton(string btn1)
        {
            popupBase.ButtonCount = 1;
            popupBase.SetButtonText(0, btn1);
            popupBase.FocusedButtonIndex = 0;
        }

        public void SetPopupButton(string btn1, string btn2)
        {
            popupBase.ButtonCount = 2;
            popupBase.SetButtonText(0, btn1);
            popupBase.SetButtonText(1, btn2);
            popupBase.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// The setter is write-only and adds to popupBase.ButtonEvent rather than replacing it.
        /// Only the last assigned handler is kept for removal in Dispose.
        /// </summary>
        public EventHandler<PopupBase.ButtonEventArgs> ButtonEvent
        {
            set
            {
                btnEventCb = value;
                popupBase.ButtonEvent += btnEventCb;
            }
        }

        public EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool> KeyEvent
        {
            set
            {
                keyEventCb = value;
                popupBase.KeyEvent += keyEventCb;
            }
        }

        // CodeQuality : SonarQube.Check CA1063 Implement IDisposable Correctly
        protected virtual void Dispose(bool disposing)
        {
            Log.E($"[{rootLayout?.Name}] Dispose PopupView disposedValue : {this.disposedValue}, disposing : {disposing}");

            // Handlers are detached on every call, even after disposal. Removing a delegate that
            // is not subscribed, or is null, has no effect.
            if (popupBase != null)
            {
                popupBase.ButtonEvent -= btnEventCb;
                popupBase.KeyEvent -= keyEventCb;
                popupBase.ButtonEvent -= OnButtonEvent;
            }

            // disposedValue ensures popupBase and rootLayout are disposed at most once, and only
            // on the explicit Dispose() path.
            if (!disposedValue)
            {
                if (disposing)
                {
                    EraseUtil.DisposeAndErase(ref popupBase);
                    EraseUtil.DisposeAndErase(ref rootLayout);
                }
                disposedValue = true;
            }
        }

        private void Show()
        {
            Log.E($"[{rootLayout?.Name}] m_Show");

            if (rootLayout == null)
            {
                Log.E($"[{rootLayout?.Name}] skip show. rootLayout is null.");
                return;
            }

            // Without this guard, a repeated ShowPopup would call Show and SetCurrentFocusView
            // again. PlayTTSFirstEnter in ShowPopup still runs each time.
            if (isShow)
            {
                Log.E($"[{rootLayout?.Name}] already show.");
                return;
            }

            isShow = true;

            rootLayout.Show();
            FocusManager.Instance.SetCurrentFocusView(rootLayout);
            // The focus returns to the first button on every show, whatever was focused before it
            // was hidden.
            popupBase.FocusedButtonIndex = 0;
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Log.E($"Focused Button Index : {e.ButtonIndex}, e : {e}");

            // This speaks the text of the button the event reports. It does so for every event
            // type, not only selection.
            TTSManager.GetInstance().Play(popupBase.GetButtonText(e.ButtonIndex));
        }

        private bool isShow = false;
        private void Hide()
        {
            Log.E($"[{rootLayout?.Name}] m_Hide");

            if (rootLayout == null)
            {
                Log.E($"[{rootLayout?.Name}] skip hide. rootLayout is null.");
                return;
            }

            // Because of this check, OnHide fires only on a real change from shown to hidden,
            // never for a repeated HidePopup.
            if (!isShow)
            {
                Log.E($"[{rootLayout?.Name}] already hide.");
                return;
            }

            isShow = false;

            rootLayout.Hide();
            OnHide();
        }

        public void ShowPopup()
        {
            Log.E($"[{rootLayout?.Name}] Show popup");
            Show();
            PlayTTSFirstEnter();
        }

        public void HidePopup()
        {
            Log.E($"[{rootLayout?.Name}] Hide popup");
            Hide();
        }

        private void PlayTTSFirstEnter()
        {
            // For example, a title "Error", message "Retry?" and first button "OK" give "Error,
            // Retry?, OK". Only the first button is read, even when there are two.
            string tts = string.Empty;
            tts += popupBase.TitleText;
            tts += ", ";
            tts += popupBase.MessageText;
            tts += ", ";
            tts += popupBase.GetButtonText(0);
            TTSManager.GetInstance().Play(tts);
        }

        public void SetImage(string imageUrl)
        {
            Log.E($"[{rootLayout?.Name} SetImage]");
            ImageBox imageBox = new ImageBox("C_ImageBox_01")
            {
                Name = "imageBox",
                UnitSize = new UnitSize(109, 32),
                ResourceUrl = imageUrl
            };

            imageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.OriginalSize;
            // The custom area height is set to 32, the same height unit as the image box, before
            // the image is added to it.
            popupBase.CustomHeight = 32;
            popupBase.AddToCustom(imageBox);
        }

        public void Dispose()
        {
            Log.E($"[{rootLayout?.Name}] Dispose");
            Dispose(true);
            // Once the views are disposed, the finalizer has nothing left to do, so it is
            // suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
