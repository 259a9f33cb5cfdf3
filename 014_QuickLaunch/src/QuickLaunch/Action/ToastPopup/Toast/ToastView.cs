/*
 * Builds a hidden root layout on the window's default layer holding one PopupToast with the given
 * message, and dismisses it after a timeout. The constructor creates the UI and the timer, but
 * nothing appears or counts down until ShowToast shows the layout, starts the timer, takes focus
 * and speaks the message through TTS. When the timer ticks, HideToast raises OnToastPopupHide and
 * then disposes every resource, after which ShowToast no longer shows anything.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace QuickLaunch.Action.ToastPopup.Toast
{
	internal class ToastView : global::System.IDisposable
	{
		public delegate void OnToastPopupEventDelegate();
		public event OnToastPopupEventDelegate OnToastPopupHide = delegate {};

		private RootLayout rootLayout;

		private PopupToast toast;
		private string message;
		private uint timeout;
		private Timer timer;

		public ToastView(string message, uint timeout = 3000)
		{
			this.message = message;
			this.timeout = timeout;

			CreateUI();
			CreateTimer();
		}

		private void CreateUI()
		{
			rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), default(LayoutTypes))
			{
				Name = "CommonPopupVew",
				BackgroundColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(0x0010171A),
				ClippingMode = ClippingModeType.ClipToBoundingBox,
				Focusable = true,
			};
			rootLayout.LayoutParam.ItemGap = 0;
			rootLayout.LayoutParam.Priority = 1;
			rootLayout.LayoutParam.Align = Aligns.BottomGravity;

			toast = new PopupToast("P_PopupToast_01")
			{
				UnitSize = new Tizen.TV.FLUX.UnitSize(110, 10),
				Focusable = false,
				MessageText = message
			};

			rootLayout.Add(toast);
			rootLayout.Hide();
			rootLayout.UpdateLayout();
		}

		public void ShowToast()
		{
			if (rootLayout != null)
			{
				rootLayout.Show();
			}
			if (timer != null)
			{
				timer.Tick += OnToastTimerTick;
				timer.Start();
			}
			FocusManager.Instance.SetCurrentFocusView(rootLayout);
			QuickLaunch.TTS.TTSManager.GetInstance().Play(message);
		}

		public void HideToast()
		{
			// The event fires before Dispose, so subscribers run while the view still exists.
			OnToastPopupHide();
			Dispose();
		}

		private bool OnToastTimerTick(object source, Timer.TickEventArgs e)
		{
			Log.E("OnToastTimerTick");
			HideToast();
			// Returning false stops the timer from ticking again; the toast has already been
			// disposed by then.
			return false;
		}

		private void CreateTimer()
		{
			timer = new Timer(timeout);
		}

		public void Dispose()
		{
			if (toast != null)
			{
				toast.Dispose();
				toast = null;
			}
			if (rootLayout != null)
			{
				rootLayout.Hide();
				rootLayout.Dispose();
				rootLayout = null;
			}
			if (timer != null)
			{
				timer.Stop();
				timer.Tick -= OnToastTimerTick;
				timer.Dispose();
				timer = null;
			}
		}
	}
}
