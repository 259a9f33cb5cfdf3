/*
 * Keeps at most one toast and one two-button popup alive, replacing any existing one when a new
 * one is requested. Showing either raises OnToastPopupEvent(true) and hiding raises it with false.
 * A popup's button press is forwarded through OnPopupButton before the popup is torn down.
 */
using System;
using System.Collections.Generic;
using QuickLaunch.Action.ToastPopup.Popup;
using QuickLaunch.Action.ToastPopup.Toast;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.Action.ToastPopup
{
	internal class ToastPopupConstants
	{
		public enum ToastPopupType
		{
			None = 0,
			TnC = 1,
			SSO = 2,
		}

		public ToastPopupConstants()
		{
		}
	}

	internal class ToastPopupController : Singleton<ToastPopupController>
	{
		public delegate void OnToastPopupEventDelegate(bool show);
		public event OnToastPopupEventDelegate OnToastPopupEvent = delegate {};

		public delegate void OnPopupButtonEvent(int index,
			TwoButtonPopupView.TwoButtonPopupType type);
		public event OnPopupButtonEvent OnPopupButton = delegate { };

		private ToastView toast = null;
		private string toastName;
		private TwoButtonPopupView twoButtonPopup = null;

		public ToastPopupController() {}

		public void Initialize()
		{
		}

		public void Terminate()
		{
			if (toast != null)
			{
				toast.OnToastPopupHide -= OnToastHide;
				toast.HideToast();
			}
			if (twoButtonPopup != null)
			{
				twoButtonPopup.OnCompleted -= OnPopupComplete;
				twoButtonPopup.HidePopup();
				twoButtonPopup.Dispose();
				twoButtonPopup = null;
			}
		}

		public void ShowPopup(Dictionary<string, string> payLoad,
			TwoButtonPopupView.TwoButtonPopupType type)
		{
			Log.E("ShowPopup");
			if (twoButtonPopup != null)
			{
				twoButtonPopup.OnCompleted -= OnPopupComplete;
				twoButtonPopup.HidePopup();
				twoButtonPopup.Dispose();
				twoButtonPopup = null;
			}
			twoButtonPopup = new TwoButtonPopupView(payLoad, type);
			twoButtonPopup.OnCompleted += OnPopupComplete;
			twoButtonPopup.ShowPopup();
			OnToastPopupEvent(true);
		}

		private void HidePopup()
		{
			Log.E("HidePopup");
			if (twoButtonPopup != null)
			{
				twoButtonPopup.OnCompleted -= OnPopupComplete;
				twoButtonPopup.HidePopup();
				twoButtonPopup.Dispose();
				twoButtonPopup = null;
			}
			OnToastPopupEvent(false);
		}

		private void OnPopupComplete(int index, TwoButtonPopupView.TwoButtonPopupType type)
		{
			Log.E(String.Format("{0}", index));

			// Subscribers see the button index and popup type before the popup is disposed and
			// OnToastPopupEvent(false) is raised.
			OnPopupButton(index, type);

			HidePopup();
		}

		public void ShowToast(string message, uint timeout = 3000)
		{
			toastName = message;
			Log.E("ShowToast [" + toastName + "]");
			// Unsubscribing first matters: HideToast on the old view raises its OnToastPopupHide,
			// which would otherwise reach OnToastHide and report false just before the new toast
			// reports true.
			if (toast != null)
			{
				toast.OnToastPopupHide -= OnToastHide;
				toast.HideToast();
			}
			toast = new ToastView(message, timeout);
			toast.OnToastPopupHide += OnToastHide;
			toast.ShowToast();
			OnToastPopupEvent(true);
		}

		private void OnToastHide()
		{
			Log.E("OnToastHide [" + toastName + "]");
			HideToast();
		}

		/// <summary>
		/// Reached both from callers and, through OnToastHide, when the toast's timer expires;
		/// false is raised even if no toast exists.
		/// </summary>
		public void HideToast()
		{
			if (toast != null)
			{
				toast.OnToastPopupHide -= OnToastHide;
				toast.HideToast();
			}
			OnToastPopupEvent(false);
		}
	}
}
