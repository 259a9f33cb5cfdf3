/*
 * Shows a PIN-entry popup through a UI plugin and manages its lifetime. ShowPinPopup creates the
 * plugin lazily, dims the screen and registers the popup with PopupController. It then builds a
 * transparent full-size layout under the popup parent and gives it to the plugin. The plugin
 * reports back through PinPopupCallback as JSON events, which drive voice guidance, KPI logs, the
 * EVENT_PIN_ACCEPTED broadcast and teardown. HideView is the teardown path. The bPopupPluginHided
 * flag stops a hidden event that follows the wrapper's own hide request from running teardown a
 * second time.
 */
using LitJson;
using System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CommonStore;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

using static Tizen.TV.Service.CommonStore.CommonDefines;

namespace Tizen.TV.Service.CommonStore
{
    public class PinPopupPluginWrapper
	{
		private bool bInit;
		private UIPlugIn pinPopupPlugIn;
		public JsonData param = null;
		public FluxViewEx lastFocusWgt = null;
		public string lastFocusWgtName = null;
		public Layout bgView = null;
		private String appId = "";
		/// <summary>
		/// Set true only when this wrapper asks the plugin to hide, and reset on each show, so the
		/// callback can tell a self-requested hide from one the plugin started.
		/// </summary>
		private bool bPopupPluginHided = false;

		private const string EVENT_PIN_POPUP_HIDDEN = "event_pin_popup_hidden";
		private const string EVENT_PIN_POPUP_SHOWN = "event_pin_popup_shown";
		private const string EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED = "event_pin_popup_button_focus_changed";
		private const string EVENT_PIN_POPUP_BUTTON_CLICKED = "event_pin_popup_button_clicked";
		private const string EVENT_PIN_POPUP_PINS_CORRECT = "event_pin_popup_pins_correct";
		private const string EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN = "event_pin_popup_pins_incorrect_try_again";
		/// <summary>
		/// Created eagerly, but the constructor is public, so any extra instance subscribes its own
		/// deactivation handler as well.
		/// </summary>
		private static PinPopupPluginWrapper instance = new PinPopupPluginWrapper();
		public PinPopupPluginWrapper()
		{
			// A deactivation event tears the popup down; before the first show HideView returns at
			// once because bInit is still false.
			EventMediator.On("EVENT_DEACTIVE_HIDE_POPUP", OnDeactiveHide);
		}

		public static PinPopupPluginWrapper Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Creates the plugin at most once. If creation throws, bInit stays false and the plugin
		/// stays null, so ShowPinPopup skips showing and the next call tries again.
		/// </summary>
		private void InitEnv()
		{
			try
			{
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
				if (!bInit)
				{
					pinPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFPinPopupPlugin");
					bInit = true;
				}
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			}
			catch (Exception e)
			{
				AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
			}
		}

		/// <summary>
		/// Reuses an existing layout. HideView disposes it and sets it to null, so the next show
		/// builds a fresh one.
		/// </summary>
		private void CreateBgView()
		{
			if (bgView == null)
			{
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
				bgView = new Layout(LayoutTypes.HBOX_LAYOUT);
				bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				bgView.LayoutParam.Align = Aligns.CENTER;
				bgView.Name = "PinPopupPluginWrapperLayout";
				bgView.BackgroundColor = Color.Transparent;
				CommonFunctions.GetPopupParent().Add(bgView);
			}
		}
		public void ShowPinPopup(JsonData data, string callerID = "")
		{
			InitEnv();
			AppsLogger.Log("",AppsLogger.LogLevel.LOG_ERROR);
			// Cleared so that a hidden event raised by the plugin itself, for example on back,
			// runs HideView.
			bPopupPluginHided = false;
			if (pinPopupPlugIn != null)
			{
				DimView.Instance.RenderDim(DimType.eDimPopup, null, null);
				PopupController.NotifyPopupShow(PopupType.PinPopup, null);
				CreateBgView();

				// Kept for the KPI logs, which send it under the key "appid".
				appId = data["appId"].ToString();
				AppsLogger.Log("data = " + data.ToString(), AppsLogger.LogLevel.LOG_ERROR);
				// Init must come before Show so the plugin has its parent view and callback before
				// it raises events.
				pinPopupPlugIn.Init(bgView, callerID, PinPopupCallback);
				pinPopupPlugIn.Show(data);
			}
			AppsLogger.Log("ShowPinPopup end.",AppsLogger.LogLevel.LOG_ERROR);
		}

		private void OnDeactiveHide(object obj)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			HideView();
		}

		private void HidePinPopup()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			if (bgView != null)
			{
				bgView.Hide();
			}

			if (pinPopupPlugIn != null)
			{
				bPopupPluginHided = true;
				pinPopupPlugIn.Hide(null);
			}
			AppsLogger.Log("HideMsgBox end.",AppsLogger.LogLevel.LOG_ERROR);

		}

		/// <summary>
		/// Parses the string form of obj as JSON and ignores events that have no eventType.
		/// Optional fields default to empty strings and index 0 when absent.
		/// </summary>
		private void PinPopupCallback(Object sender, Object obj)
		{
			AppsLogger.Log("obj : " + obj.ToString(), AppsLogger.LogLevel.LOG_ERROR);
			JsonData val = JsonMapper.ToObject(obj.ToString());
			AppsLogger.Log("val = " + val?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
			if (val == null || val["eventType"] == null)
			{
				return;
			}

			string eventType = (string)val["eventType"];
			AppsLogger.Log("eventType = " + eventType, AppsLogger.LogLevel.LOG_ERROR);
			string popupType = "";
			if (val["popupType"] != null)
			{
				popupType = (string)val["popupType"];
				AppsLogger.Log("popupType = " + popupType, AppsLogger.LogLevel.LOG_ERROR);
			}
			string title = "";
			if (val["title"] != null)
			{
				title = (string)val["title"];
				AppsLogger.Log("title = " + title, AppsLogger.LogLevel.LOG_ERROR);
			}
			string message = "";
			if (val["message"] != null)
			{
				message = (string)val["message"];
				AppsLogger.Log("message = " + message, AppsLogger.LogLevel.LOG_ERROR);
			}
			string buttonText = "";
			if (val["buttonText"] != null)
			{
				buttonText = (string)val["buttonText"];
				AppsLogger.Log("buttonText = " + buttonText, AppsLogger.LogLevel.LOG_ERROR);
			}
			// The default of 0 means a click event without FocusButtonIndex is treated like index
			// 0 and logged as a cancel.
			int buttonIndex = 0;
			if (val["FocusButtonIndex"] != null)
			{
				buttonIndex = (int)val["FocusButtonIndex"];
				AppsLogger.Log("buttonIndex = " + buttonIndex, AppsLogger.LogLevel.LOG_ERROR);
			}
			switch (eventType)
			{
				case EVENT_PIN_POPUP_HIDDEN:
					{
						AppsLogger.Log("PIN_POPUP_HIDDEN,bPopupPluginHided = " + bPopupPluginHided, AppsLogger.LogLevel.LOG_ERROR);
						// When HidePinPopup already hid the plugin, HideView has run or is
						// running, so it is skipped here.
						if (!bPopupPluginHided)
						{
							HideView();
						}
						break;
					}
				case EVENT_PIN_POPUP_SHOWN:
					{
						AppsLogger.Log("PIN_POPUP_SHOWN", AppsLogger.LogLevel.LOG_ERROR);
						// The layout is updated before the parent is raised so the new popup is
						// measured before it is drawn on top.
						CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
						CommonFunctions.GetPopupParent().RaiseToTop();
						if (bgView != null)
						{
							bgView.Show();
						}
						// Voice guidance
						if (DeviceInfo.Instance.TTSOn)
						{
							AppsLogger.Log("paras.defaultfocus : " + buttonIndex, AppsLogger.LogLevel.LOG_ERROR);
							global::System.Text.StringBuilder voiceGuideSB = new global::System.Text.StringBuilder();
							// For example, title "T", message "a\nb" and buttonText "OK" read as
							// "T,a b,OK " followed by the localized word for button.
							voiceGuideSB.Append(title).Append(",").Append(message.Replace("\n"," ")).
								Append(",").Append(buttonText).Append(" ").Append(StoreResources.GetText("TV_SID_BUTTON"));
							VoiceGuideMgr.Instance.VoiceGuide(voiceGuideSB.ToString());
							AppsLogger.Log("VoiceGuide ~~~ : " + voiceGuideSB.ToString(), AppsLogger.LogLevel.LOG_ERROR);
						}

						JsonData data = new JsonData();
						data["appid"] = appId;
						AppsKPILogger.AddEventLog("P09_LOCKUNLOCK", data);
						AppsLogger.Log("end", AppsLogger.LogLevel.LOG_ERROR);
						break;
					}
				case EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED:
					{
						AppsLogger.Log("buttonIndex = " + buttonIndex, AppsLogger.LogLevel.LOG_ERROR);
						AppsLogger.Log("TTSOn = " + DeviceInfo.Instance.TTSOn, AppsLogger.LogLevel.LOG_ERROR);
						// A negative index means no button has focus, so nothing is spoken.
						if (buttonIndex >= 0 && DeviceInfo.Instance.TTSOn)
						{
							string contentDescription = "";
							contentDescription = buttonText + " " + StoreResources.GetText("TV_SID_BUTTON");
							VoiceGuideMgr.Instance.VoiceGuide(contentDescription);
						}
						break;
					}
				case EVENT_PIN_POPUP_BUTTON_CLICKED:
					{
						AppsLogger.Log("[StoreMessageBox] ButtonClicked index : " + buttonIndex, AppsLogger.LogLevel.LOG_ERROR);
						// Only index 0 is logged as a cancel, but a click on any button closes the
						// popup.
						if (buttonIndex == 0)
						{
							AppsLogger.Log("HidePopup", AppsLogger.LogLevel.LOG_ERROR);
							JsonData clickEventData = new JsonData();
							clickEventData["appid"] = appId;
							AppsKPILogger.AddEventLog("LOCKUNLOCKCANCEL", clickEventData);
						}
						HideView();
						break;
					}
				case EVENT_PIN_POPUP_PINS_CORRECT:
					{
						AppsLogger.Log("PINS_CORRECT", AppsLogger.LogLevel.LOG_ERROR);
						JsonData data = new JsonData();
						data["appid"] = appId;
						AppsKPILogger.AddEventLog("LOCKUNLOCKNUMBER", data);
						if (DeviceInfo.Instance.TTSOn)
						{
							VoiceGuideMgr.Instance.VoiceGuide(StoreResources.GetText("TV_SID_PIN_ACCEPTED"));
						}
						// The broadcast goes out before teardown, so listeners run while the popup
						// is still registered as shown.
						EventMediator.Trigger("EVENT_PIN_ACCEPTED", null);
						HideView();
						break;
					}
				case EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN:
					{
						AppsLogger.Log("PINS_INCORRECT", AppsLogger.LogLevel.LOG_ERROR);
						JsonData data = new JsonData();
						// A wrong PIN keeps the popup open and only swaps its message through
						// SetData.
						data["message"] = StoreResources.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG");
						pinPopupPlugIn?.SetData(data);
						if (DeviceInfo.Instance.TTSOn)
						{
							VoiceGuideMgr.Instance.VoiceGuide(StoreResources.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG"));
						}
						break;
					}
				default:
					break;
			}
		}

		public void HideView()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			if (!bInit)
			{
				AppsLogger.Log("PinpopupPluginWrapper not init,  just return!", AppsLogger.LogLevel.LOG_ERROR);
				return;
			}
			// The plugin is hidden even when bgView is already null, so repeated calls still reach
			// the plugin but skip the rest.
			HidePinPopup();

			if (bgView == null)
			{
				return;
			}

			PopupController.NotifyPopupHide(PopupType.PinPopup);
			// The dim is removed only when no other popup is still registered, because other
			// popups share it.
			if (!PopupController.IsPopupShow())
			{
				DimView.Instance.DestroyDim();
			}
			CommonFunctions.GetPopupParent().LowerToBottom();
			AppsLogger.Log("bgView :" + bgView?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
			bgView?.Hide();
			bgView.Unparent();
			bgView.Dispose();
			bgView = null;
			// lastFocusWgt is a public field that this class never sets; callers set it before
			// showing so focus returns to that widget.
			if (lastFocusWgt != null)
			{
				SAFFocusMgr.GetInstance().SetFocus(lastFocusWgt?.FocusWidget);
			}

			// Cleared so a later popup cannot restore focus to a stale widget.
			lastFocusWgt = null;
			lastFocusWgtName = null;
		}
	}
}
