/*
 * Wraps a message-box UI plugin in one shared instance that shows a single box at a time.
 * ShowMsgBox creates the plugin on first use, dims the screen, builds a transparent full-screen
 * host layout under the popup parent, and hands the plugin the info built for the requested type.
 * The plugin reports back through MsgBoxCallback with JSON events for shown, hidden, focus change
 * and click, which drive voice guidance and the "MSG_POPUP_BUTTON_CLICKED" event. HideView removes
 * the host layout and dim, then returns focus to the widget captured at show time, a saved list,
 * or the cached focus. The fields msgBoxType, param and lastFocusWgt hold the state of the box
 * currently shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.SAFSdk.CordXML;
using Tizen.TV.Service.CoBASdk;
using static Tizen.TV.Service.CommonStore.CommonDefines;
using Tizen.TV.Tts;
using System.Text;
using Tizen;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
	public class MsgBoxPluginWrapper
	{
		/// <summary>
		/// Created when the class is first used, so the constructor's subscription to the
		/// deactivation event is made then.
		/// </summary>
		private static MsgBoxPluginWrapper instance = new MsgBoxPluginWrapper();
		/// <summary>
		/// Host layout for the plugin; null while no box is shown, because HideView disposes it and
		/// clears the field.
		/// </summary>
		private Layout msgBoxBgView;
		private bool bInit = false;
		private UIPlugIn msgboxPlugIn = null;
		private LitJson.JsonData param;
		private MsgBoxType msgBoxType;
		private FluxViewEx lastFocusWgt = null;
		/// <summary>
		/// Read only when the captured widget's FocusWidget is null, and cleared at the end of
		/// HideView.
		/// </summary>
		public string lastFocusWgtName = null;

		/// <summary>
		/// Set when this code hides the plugin, so the plugin's later hidden event is ignored
		/// instead of running HideView again and sending a second click event with index -1.
		/// </summary>
		private bool bPopupPluginHided = false;

		private const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
		private const string EVENT_MSGBOX_SHOWN = "event_msgbox_shown";
		private const string EVENT_MSGBOX_BUTTON_FOCUS_CHANGED = "event_msgbox_button_focus_changed";
		private const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";

		public MsgBoxPluginWrapper()
		{
			// Any open box is hidden when the deactivation event fires.
			EventMediator.On("EVENT_DEACTIVE_HIDE_POPUP", OnDeactiveHide);
		}

		public static MsgBoxPluginWrapper Instance
		{
			get
			{
				return instance;
			}
		}

		private void Init()
		{
			try
			{
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
				// If creation throws, bInit stays false and the next show tries again; if it
				// returns null, bInit is still set and ShowMsgBox skips showing.
				if (!bInit)
				{
					msgboxPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
					bInit = true;
				}
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			}
			catch (Exception e)
			{
				AppsLogger.Log("Exception = " + e.Message);
			}
		}

		private void CreateBgView()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			// Only one host exists at a time; after HideView nulls it, the next show builds a
			// fresh one.
			if (msgBoxBgView == null)
			{
				msgBoxBgView = new Layout();
				msgBoxBgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
				msgBoxBgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
				msgBoxBgView.LayoutParam.Align = Aligns.Center;
				msgBoxBgView.Name = "MsgBoxPluginWrapperLayout";
				msgBoxBgView.BackgroundColor = Color.Transparent;

				CommonFunctions.GetPopupParent().Add(msgBoxBgView);
			}
		}

		public void ShowMsgBox(MsgBoxType Type, FluxViewEx FocusWidget, LitJson.JsonData jsonParam, string callerID = "")
		{
			try
			{
				Init();
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
				msgBoxType = Type;
				lastFocusWgt = FocusWidget;
				param = jsonParam;
				bPopupPluginHided = false;
				if (msgboxPlugIn != null)
				{
					DimView.Instance.RenderDim(DimType.eDimPopup, null);
					CreateBgView();

					LitJson.JsonData jsonData = new LitJson.JsonData();
					jsonData = MsgBoxInfoProvider.Instance.GetMsgBoxInfo(msgBoxType, param);
					AppsLogger.Log("data = " + jsonData.ToString());

					// Init is called on every show, so each box gets the current host layout,
					// caller ID and callback.
					msgboxPlugIn.Init(msgBoxBgView, callerID, MsgBoxCallback);
					msgboxPlugIn.Show(jsonData);
				}
				AppsLogger.Log("ShowMsgBox end.");
			}
			catch (Exception e)
			{
				AppsLogger.Log("ShowMsgBox exception = " + e.Message);
			}
		}

		private void OnDeactiveHide(object obj)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			HideView();
		}

		private void HideMsgBox()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			if (msgboxPlugIn != null)
			{
				bPopupPluginHided = true;
				msgboxPlugIn.Hide();

				AppsLogger.Log("msgBoxType :" + msgBoxType.ToString());
                
                // Resets the icon status that the shown event set to true for this type on flip
                // products.
                if(msgBoxType == MsgBoxType.eMsgBoxTypePressReturnButton && CommonStatusFunction.IsFlipProduct())
                {
                    Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("EVENT_UPDATE_ICON_STATUS", false);
                }				
			}
			AppsLogger.Log("HideMsgBox end.");
		}

		private void MsgBoxCallback(object sender, object obj)
		{
			AppsLogger.Log("obj : " + obj.ToString());
			// The plugin's event is JSON text; a null obj throws here before any check.
			LitJson.JsonData val = LitJson.JsonMapper.ToObject(obj.ToString());
			AppsLogger.Log("val = " + val?.ToString());

			if (val == null || val["eventType"] == null)
				return;

			// Default preset, used below to choose how the spoken text is built.
			string preset = "P_PopupSmallBottom_01";
			if (val["preset"] != null)
			{
				preset = (string)val["preset"];
			}
			AppsLogger.Log("preset = " + preset);
			string eventType = (string)val["eventType"];
			AppsLogger.Log("eventType = " + eventType);

			string popupType = "";
			if (val["popupType"] != null)
            {
				popupType = (string)val["popupType"];
				AppsLogger.Log("popupType = " + popupType);
            }

            int buttonIndex = 0;
			if (val["FocusButtonIndex"] != null)
            {
				buttonIndex = (int)val["FocusButtonIndex"];
				AppsLogger.Log("buttonIndex = " + buttonIndex);
            }

			string title = "";
			if (val["title"] != null)
			{
				title = (string)val["title"];
				AppsLogger.Log("title = " + title);
			}

			string message = "";
			if (val["message"] != null)
			{
				message = (string)val["message"];
				AppsLogger.Log("message = " + message);
			}

			string buttonText = "";
			if (val["buttonText"] != null)
			{
				buttonText = (string)val["buttonText"];
				AppsLogger.Log("buttonText = " + buttonText);
			}

			switch (eventType)
			{
				case EVENT_MSGBOX_HIDDEN:
					AppsLogger.Log("bPopupPluginHided = " + bPopupPluginHided.ToString());
					// Only a hide that this code did not start reaches the code below; it then
					// tears down the view and reports buttonIndex -1, meaning no button was
					// chosen.
					if (bPopupPluginHided)
						break;
					HideView();
					MsgBoxInfoProvider.MsgBoxEvent eve;
					eve.buttonIndex = -1;
					// A non-empty popupType overrides the stored type and is read as the enum's
					// integer value, for example "3" maps to the member whose value is 3.
					eve.msgBoxType = string.IsNullOrEmpty(popupType) ? msgBoxType : (MsgBoxType)Convert.ToInt32(popupType);
					eve.param = param;
					EventMediator.Trigger("MSG_POPUP_BUTTON_CLICKED", eve);
					break;

				case EVENT_MSGBOX_SHOWN:
					CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
					CommonFunctions.GetPopupParent().RaiseToTop();
					msgBoxBgView.Show();
					// Compares integer values so that either the stored type or the popupType
					// string can match the return-button type.
					if ((string.IsNullOrEmpty(popupType) ? Convert.ToInt32(msgBoxType) : Convert.ToInt32(popupType)) == Convert.ToInt32(MsgBoxType.eMsgBoxTypePressReturnButton))
					{
						if(CommonStatusFunction.IsFlipProduct())
						{
							Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("EVENT_UPDATE_ICON_STATUS", true);
						}
					}

					// Focus restoration work above runs regardless; only the speech below needs
					// TTS.
					if (!DeviceInfo.Instance.TTSOn)
						break;

					AppsLogger.Log("paras.defaultfocus : " + buttonIndex);
					StringBuilder speakStr = new StringBuilder();
					// For this preset the speech is "message,buttonText" plus a space and the
					// button word; other presets put "title," in front. Newlines in the message
					// become spaces so they read as one sentence.
					if (preset == "P_PopupSmallBottom_01")
                    {
						speakStr.Append(message.Replace("\n", " "))
							.Append(",")
							.Append(buttonText)
							.Append(" ")
							.Append(StoreResources.GetText("TV_SID_BUTTON"));
					}
					else
                    {
						speakStr.Append(title)
							.Append(",")
							.Append(message.Replace("\n", " "))
							.Append(",")
							.Append(buttonText)
							.Append(" ")
							.Append(StoreResources.GetText("TV_SID_BUTTON"));
						
					}
					VoiceGuideMgr.Instance.VoiceGuide(speakStr.ToString(), false);
					AppsLogger.Log("VoiceGuide ~~~ : " + speakStr.ToString());

					break;

				case EVENT_MSGBOX_BUTTON_FOCUS_CHANGED:
					AppsLogger.Log("buttonIndex = " + buttonIndex);
					AppsLogger.Log("TTSOn = " + DeviceInfo.Instance.TTSOn);
					// Speaks only the focused button's text and the button word; nothing is spoken
					// for a negative index or with TTS off.
					if (buttonIndex < 0 || !DeviceInfo.Instance.TTSOn)
						break;
					string speakStr1 = "";
					speakStr1 = buttonText + " " + StoreResources.GetText("TV_SID_BUTTON");
					VoiceGuideMgr.Instance.VoiceGuide(speakStr1, false);
					break;

				case EVENT_MSGBOX_BUTTON_CLICKED:
					AppsLogger.Log("[StoreMessageBox] ButtonClicked index : " + buttonIndex);

					MsgBoxInfoProvider.MsgBoxEvent eve1;
					eve1.buttonIndex = buttonIndex;
					// Unlike the hidden case, the stored type is used even if popupType was sent.
					eve1.msgBoxType = msgBoxType;
					eve1.param = param;

					// Runs before HideView, while msgBoxType and param still describe this box;
					// the event is sent last, after the view is torn down and focus restored.
					HandlingBeforeHide(eve1); // in case message box, need to post-processing for callback
					HideView();

					EventMediator.Trigger("MSG_POPUP_BUTTON_CLICKED", eve1);
					break;
			}
		}

		private void HandlingBeforeHide(MsgBoxInfoProvider.MsgBoxEvent eveObj)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			// For the delete-my-apps type, voice guidance is force-disabled; the app count is only
			// logged.
			if (eveObj.buttonIndex == 0) // yes
			{
				switch (msgBoxType)
				{
					case MsgBoxType.eMsgBoxTypeDeleteMyApps:
						VoiceGuideMgr.Instance.ForceDisable(true);
						if (eveObj.param != null && eveObj.param["app_list"] != null)
						{
							int count = eveObj.param["app_list"].Count;
							AppsLogger.Log("count = " + count);
						}
						break;

					default:
						break;
				}
			}
		}

		public void HideView()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			// Before the first show there is no plugin, so there is nothing to hide.
			if (!bInit)
			{
				AppsLogger.Log("MsgBoxPluginWrapper not init,  just return!");
				return;
			}
			HideMsgBox();
			// The plugin is hidden on every call, but the rest runs only while a host exists, so a
			// repeated call stops here.
			if (msgBoxBgView == null)
				return;
			
			 PopupController.NotifyPopupHide(PopupType.MessageBox);
			CommonFunctions.GetPopupParent().LowerToBottom();
			
			// The dim stays while another popup is still shown.
			if (!PopupController.IsPopupShow()) {
				DimView.Instance.DestroyDim();
			}

			AppsLogger.Log("bgView :" + msgBoxBgView?.ToString());
			// Disposed and nulled so the next ShowMsgBox builds a new host layout.
			msgBoxBgView.Hide();
			msgBoxBgView.Unparent();
			msgBoxBgView.Dispose();
			msgBoxBgView = null;

			// No focus is restored while the app is terminating.
			if (!AppController.IsTerminate)
			{
				try
				{
					// A widget whose name contains "Base." is not refocused; it fails the next
					// branch too, since its FocusWidget is not null, and falls through to the
					// cached focus.
					if (lastFocusWgt != null && lastFocusWgt.FocusWidget != null && !lastFocusWgt.FocusWidget.Name.Contains("Base."))
					{
						AppsLogger.Log("Set focus to last focus widget. ");
						AppsLogger.Log("lastFocusWgt.FocusWidget : " + lastFocusWgt.FocusWidget.Name);
						StoreFocusController.SetFocus(lastFocusWgt.FocusWidget);
					}
					else if (lastFocusWgt != null && lastFocusWgt.FocusWidget == null && lastFocusWgtName != null &&
						(lastFocusWgtName.Contains("MainView.DownloadList") || lastFocusWgtName.Contains("SettingView.List")))
					{
						AppsLogger.Log("downloaded list or setting list item was deleted case.");
						AppsLogger.Log("last Focus Wgt Name : " + lastFocusWgtName);

						// Reached when the captured widget lost its FocusWidget and the saved name
						// points to the download or setting list; the list is found by name and
						// focused with -1, -1.
						var tempList = CommonFunctions.FindListByName(lastFocusWgtName);

						if (tempList != null &&
							tempList.GetType() == typeof(ListHEx))
						{
							AppsLogger.Log("set focus to saved item index.");
							StoreFocusController.SetListFocus(tempList as ListHEx, -1, -1);
						}

						lastFocusWgtName = null;
					}
					else
					{
						AppsLogger.Log("GetCacheFocus()?.Name : " + StoreFocusController.GetCacheFocus()?.Name);
						StoreFocusController.SetFocus(StoreFocusController.GetCacheFocus());
					}
				}
				catch (Exception e)
				{
					AppsLogger.Log("Exception = " + e.Message);
					// On any failure above, focus falls back to the captured widget, which may
					// pass null.
					StoreFocusController.SetFocus(lastFocusWgt?.FocusWidget);
				}
			}
			// Cleared so a later hide does not restore focus to this box's widget.
			lastFocusWgt = null;
			lastFocusWgtName = null;
		}
	}
}
