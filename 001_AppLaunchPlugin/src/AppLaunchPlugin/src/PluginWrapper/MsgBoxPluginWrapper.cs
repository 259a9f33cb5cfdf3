/*
 * Shows a modal message box through a UI plug-in and turns its button presses into a JSON result
 * string for the caller. ShowMsgBox creates the plug-in on first use and saves the popup type, the
 * view to refocus later, the caller's parameters and the callback in instance fields. It then dims
 * the screen, adds a transparent full-size layer under the popup parent and sends the plug-in a
 * JSON description built by GetMsgBoxBaseInfo. The plug-in reports back through MsgBoxCallback: a
 * shown event raises the layer and reads the text aloud when TTS is on, a focus change reads the
 * focused button, and a hidden event tears everything down. A click tears down first, then maps
 * the button index and popup type to a result code for the stored callback. All state lives on the
 * shared Instance, so a new ShowMsgBox call overwrites the previous popup's type, focus target,
 * parameters and callback.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class MsgBoxPluginWrapper
	{
		/// <summary>
		/// These four values are the eventType strings MsgBoxCallback compares against, though it
		/// compares with literals rather than these constants.
		/// </summary>
		private const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
		private const string EVENT_MSGBOX_SHOWN = "event_msgbox_shown";
		private const string EVENT_MSGBOX_BUTTON_FOCUS_CHANGED = "event_msgbox_button_focus_changed";
		private const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";
		/// <summary>
		/// Transparent host layer the plug-in draws into; it is created by CreateBgView and
		/// disposed and set to null by HideView.
		/// </summary>
		private Layout bgView;
		/// <summary>
		/// Set only after the plug-in is created. If CreateUIPlugIn throws, it stays false, so the
		/// next ShowMsgBox retries and HideView returns early.
		/// </summary>
		private bool bInit;
		private UIPlugIn msgboxPlugIn;
		/// <summary>
		/// Caller's parameters for the current popup. They are not cleared on hide, so the click
		/// handler can still read appTitle and appId after HideView has run.
		/// </summary>
		private JObject popupParam;
		private LaunchPluginDefines.PopupType msgBoxType;
		/// <summary>
		/// View that receives focus again when the popup is torn down.
		/// </summary>
		private View lastFocusWgt;
		private Action<string> popupCallback;
		/// <summary>
		/// Created eagerly when the class loads; callers reach it through Instance.
		/// </summary>
		private static MsgBoxPluginWrapper instance = new MsgBoxPluginWrapper();
		public static MsgBoxPluginWrapper Instance
		{
			get
			{
				return MsgBoxPluginWrapper.instance;
			}
		}
		public MsgBoxPluginWrapper()
		{
		}
		/// <summary>
		/// Creates the plug-in at most once; later calls only log. Exceptions are logged and
		/// swallowed, so callers must check msgboxPlugIn for null.
		/// </summary>
		private void Init()
		{
			try
			{
				LaunchPluginLogger.Log("", FilePath.FileName, "Init", 55);
				if (!this.bInit)
				{
					this.msgboxPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
					this.bInit = true;
				}
				LaunchPluginLogger.Log("", FilePath.FileName, "Init", 61);
			}
			catch (Exception ex)
			{
				LaunchPluginLogger.Log("Exception = " + ex.Message, FilePath.FileName, "Init", 65);
			}
		}
		/// <summary>
		/// Builds the host layer only if none exists, so repeated shows reuse one layer until
		/// HideView disposes it. The layer fills its parent and is centred.
		/// </summary>
		private void CreateBgView()
		{
			LaunchPluginLogger.Log("", FilePath.FileName, "CreateBgView", 71);
			if (this.bgView == null)
			{
				this.bgView = new Layout(LayoutTypes.Auto);
				((LayoutItemParam)this.bgView.LayoutParam).WidthResizePolicy = ResizePolicyTypes.FillToParent;
				((LayoutItemParam)this.bgView.LayoutParam).HeightResizePolicy = ResizePolicyTypes.FillToParent;
				this.bgView.LayoutParam.Align = Aligns.Center;
				this.bgView.Name = "MsgBoxPluginWrapperLayout";
				this.bgView.BackgroundColor = Color.Transparent;
				// The layer is attached here but only made visible in MsgBoxCallback once the
				// plug-in reports the shown event.
				LaunchPluginCommonUtils.GetPopupParent().Add(this.bgView);
			}
		}
		/// <summary>
		/// Any exception is logged and swallowed. When the plug-in could not be created, nothing is
		/// dimmed or shown and the callback is never invoked.
		/// </summary>
		public void ShowMsgBox(LaunchPluginDefines.PopupType type, View FocusWidget, JObject jsonParam, Action<string> cb, string callerID = "")
		{
			try
			{
				this.Init();
				LaunchPluginLogger.Log("", FilePath.FileName, "ShowMsgBox", 89);
				this.msgBoxType = type;
				this.lastFocusWgt = FocusWidget;
				this.popupParam = jsonParam;
				// A null cb keeps the previously stored callback, so it would receive the next
				// popup's result.
				if (cb != null)
				{
					if (this.popupCallback != null)
					{
						this.popupCallback -= cb;
					}
					this.popupCallback = cb;
				}
				if (this.msgboxPlugIn != null)
				{
					// The dim and the host layer are set up before the plug-in is initialised, so
					// the plug-in draws over the dim inside bgView.
					LaunchPluginDimView.Instance.RenderDim(null, null);
					this.CreateBgView();
					JObject jObject = new JObject();
					// For GamepadConnectionPopup this reads popupParam["appTitle"], so jsonParam
					// must not be null for that type; otherwise the exception is logged and Show
					// is not reached.
					jObject = this.GetMsgBoxBaseInfo(this.msgBoxType);
					LaunchPluginLogger.Log("data = " + jObject.ToString(), FilePath.FileName, "ShowMsgBox", 109);
					// The plug-in is re-initialised on every show with the current layer, which is
					// a new one after each HideView.
					this.msgboxPlugIn.Init(this.bgView, callerID, new UIPlugInEventHandler(this.MsgBoxCallback));
					this.msgboxPlugIn.Show(jObject);
				}
				LaunchPluginLogger.Log("ShowMsgBox end.", FilePath.FileName, "ShowMsgBox", 113);
			}
			catch (Exception ex)
			{
				LaunchPluginLogger.Log("ShowMsgBox exception = " + ex.Message, FilePath.FileName, "ShowMsgBox", 117);
			}
		}
		/// <summary>
		/// Builds the plug-in request. popupType is sent as the enum's integer value and comes back
		/// in the callback, where the click handler turns it back into the type. A type without a
		/// case returns an empty object.
		/// </summary>
		private JObject GetMsgBoxBaseInfo(LaunchPluginDefines.PopupType type)
		{
			JObject result=new JObject();
			switch (type)
			{
			case LaunchPluginDefines.PopupType.NeedLoginPopup:
				result["popupType"]=Convert.ToInt32(LaunchPluginDefines.PopupType.NeedLoginPopup);
				result["title"]=ResourcesMgr.GetText("COM_TV_SID_LOGIN_SIGN_IN");
				result["message"]=ResourcesMgr.GetText("COM_TV_SID_NEED_SIGN_IN_QUAVILOR_ACCOUNT_SIGN");
				result["button0Text"]=ResourcesMgr.GetText("COM_TV_SID_LOGIN_SIGN_IN");
				result["button1Text"]=ResourcesMgr.GetText("COM_SID_CANCEL");
				result["buttonNum"]=2;
				result["defaultFocus"]=0;
				result["preset"]="P_PopupSmallBottom_01";
				break;
			case LaunchPluginDefines.PopupType.NeedUpdatePopup:
				result["popupType"]=Convert.ToInt32(LaunchPluginDefines.PopupType.NeedUpdatePopup);
				result["title"]=ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
				result["message"]=ResourcesMgr.GetText("COM_TV_SID_NEW_VERSION_APP_AVIAL_UPDATE");
				result["button0Text"]=ResourcesMgr.GetText("COM_SID_UPDATE");
				result["button1Text"]=ResourcesMgr.GetText("COM_UPDATE_LATER");
				result["buttonNum"]=2;
				result["defaultFocus"]=0;
				result["preset"]="P_PopupSmallBottom_01";
				break;
			case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
				result["popupType"]=Convert.ToInt32(LaunchPluginDefines.PopupType.GamepadConnectionPopup);
				result["title"]=ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
				// The "{0}" placeholder in the localized text is replaced with the caller's app
				// title. If appTitle is missing, Replace receives null and the placeholder is
				// removed.
				result["message"]=ResourcesMgr.GetText("TV_SID_APPS_MIX_CCSEP_CONNECT_GAMEPAD_ENJOY_APP").Replace("{0}",popupParam["appTitle"]?.ToString());
				result["button0Text"]=ResourcesMgr.GetText("COM_TV_OPEN_M_START_KR_RUN");
				result["button1Text"]=ResourcesMgr.GetText("COM_SID_CANCEL");
				result["button2Text"]=ResourcesMgr.GetText("COM_TV_SID_GAMES_MSG_GAMEPAD_GUIDE");
				result["buttonNum"]=3;
				result["defaultFocus"]=0;
				result["preset"]="P_PopupSmallBottom_01";
				break;
			// The two account-age popups use fixed message text instead of resource lookups, have
			// a single OK button and set no preset.
			case LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup:
				result["popupType"]=Convert.ToInt32(LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup);
				result["title"]=ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
				result["message"]="본 게임은 청소년 이용불가 게임물로 이용하실 수 없습니다";
				result["button0Text"]=ResourcesMgr.GetText("SID_OK");
				result["buttonNum"]=1;
				result["defaultFocus"]=0;
				break;
			case LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup:
				result["popupType"]=Convert.ToInt32(LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup);
				result["title"]=ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
				result["message"]="본 게임은 청소년 이용불가 게임물로 본인인증이 필요합니다. PC나 모바일을 통해 아래 사이트에서 삼성계정 로그인 후 본인인증을 하실 수 있습니다. << A >> ";
				result["button0Text"]=ResourcesMgr.GetText("SID_OK");
				result["buttonNum"]=1;
				result["defaultFocus"]=0;
				break;
			}
			return result;
		}
		private void HideMsgBox()
		{
			LaunchPluginLogger.Log("msgboxPlugIn :" + this.msgboxPlugIn ?? "", FilePath.FileName, "HideMsgBox", 182);
			if (this.msgboxPlugIn != null)
			{
				this.msgboxPlugIn.Hide(null);
			}
			LaunchPluginLogger.Log("HideMsgBox end.", FilePath.FileName, "HideMsgBox", 187);
		}
		/// <summary>
		/// Routes plug-in events. A null payload or one without eventType is ignored, and unknown
		/// event types return after the fields are read. Missing optional fields fall back to the
		/// default preset, empty strings and button index 0.
		/// </summary>
		private void MsgBoxCallback(object sender, object obj)
		{
			JObject jObject = (JObject)obj;
			LaunchPluginLogger.Log("val = " + ((jObject != null) ? jObject.ToString() : null), FilePath.FileName, "MsgBoxCallback", 193);
			if (jObject == null || jObject["eventType"] == null)
			{
				return;
			}
			string text="P_PopupSmallBottom_01";
			if(jObject["preset"] != null){
				text=(string)jObject["preset"];
			}
			LaunchPluginLogger.Log("preset = " + text, FilePath.FileName, "MsgBoxCallback", 204);
			string b=(string)jObject["eventType"];
			string text2="";
			if(jObject["popupType"] != null){
				// popupType is read as a string and converted to an int only on click. A payload
				// without it gives "", and Convert.ToInt32 of "" would throw there.
				text2=(string)jObject["popupType"];
			}
			int num=0;
			if(jObject["FocusButtonIndex"] != null){
				num=(int)jObject["FocusButtonIndex"];
			}
			string text3="";
			if(jObject["title"] != null){
				text3=(string)jObject["title"];
			}
			string text4="";
			if(jObject["message"] != null){
				text4=(string)jObject["message"];
			}
			string text5="";
			if(jObject["buttonText"] != null){
				text5=(string)jObject["buttonText"];
			}
			if (!(b == "event_msgbox_hidden"))
			{
				if (!(b == "event_msgbox_shown"))
				{
					if (!(b == "event_msgbox_button_focus_changed"))
					{
						if (!(b == "event_msgbox_button_clicked"))
						{
							return;
						}
						LaunchPluginLogger.Log("ButtonClicked index : " + num.ToString(), FilePath.FileName, "MsgBoxCallback", 281);
						MsgBoxPluginWrapper.MsgBoxEvent eveObj=new MsgBoxPluginWrapper.MsgBoxEvent
						{
							buttonIndex = num,
							msgBoxType = (LaunchPluginDefines.PopupType)global::System.Convert.ToInt32(text2),
							paramObj = this.popupParam
						};
						// Teardown runs before the result is reported, so the callback sees the
						// screen already restored. The plug-in's later hide event then finds
						// bgView null and stops inside HideView.
						this.HideView();
						this.OnMsgPopupButtonClick(eveObj);
					}
					else
					{
						LaunchPluginLogger.Log("buttonIndex = " + num.ToString(), FilePath.FileName, "MsgBoxCallback", 269);
						LaunchPluginLogger.Log("TTSOn = " + LaunchPluginTTSWrapper.GetInstance().IsTtsOn().ToString(), FilePath.FileName, "MsgBoxCallback", 270);
						// Reads only the focused button, for example its text followed by the
						// localized word for "button".
						if (num >= 0 && LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
						{
							string str = "";
							str = text5 + " " + ResourcesMgr.GetText("TV_SID_BUTTON");
							LaunchPluginTTSWrapper.GetInstance().Play(str, false);
						}
					}
				}
				else
				{
					// The popup parent is raised and the host layer shown only now, so the layer
					// stays hidden until the plug-in has drawn.
					LaunchPluginCommonUtils.GetPopupParent().UpdateLayout();
					LaunchPluginCommonUtils.GetPopupParent().RaiseToTop();
					this.bgView.Show();
					if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
					{
						LaunchPluginLogger.Log("paras.defaultfocus : " + num.ToString(), FilePath.FileName, "MsgBoxCallback", 252);
						StringBuilder stringBuilder=new StringBuilder();
						// The default bottom preset speaks the message (newlines turned into
						// spaces) and the focused button; other presets also speak the title
						// first. Example: message "A\nB", button "OK" gives "A B, OK" followed by
						// the localized word for "button".
						if(text == "P_PopupSmallBottom_01"){
							stringBuilder.Append(text4.Replace("\n", " ")).Append(", ").Append(text5).Append(" ").Append(ResourcesMgr.GetText("TV_SID_BUTTON"));
						}else{
							stringBuilder.Append(text3).Append(", ").Append(text4.Replace("\n", " ")).Append(", ").Append(text5).Append(" ").Append(ResourcesMgr.GetText("TV_SID_BUTTON"));
						}
						LaunchPluginTTSWrapper.GetInstance().Play(stringBuilder.ToString(), false);
						LaunchPluginLogger.Log("VoiceGuide ~~~ : " + stringBuilder.ToString(), FilePath.FileName, "MsgBoxCallback", 263);
					}
				}
			}
			else
			{
				// A hidden event that did not come from a click, such as a return key or a
				// timeout, tears down without calling the callback.
				this.OnMsgPopupReturnOrTimeout();
			}
		}
		private void OnMsgPopupReturnOrTimeout()
		{
			LaunchPluginLogger.Log("", FilePath.FileName, "OnMsgPopupReturnOrTimeout", 298);
			this.HideView();
		}
		/// <summary>
		/// Maps the button to a result code: login 0 sign in and 1 cancel; update 2 update now and
		/// 3 later, both with appId; gamepad 7 run, 8 cancel and 9 guide. Example: update, button
		/// 1, popupParam {"appId":"x"} gives {"result":3,"appId":"x"}.
		/// </summary>
		private void OnMsgPopupButtonClick(MsgBoxPluginWrapper.MsgBoxEvent eveObj)
		{
			LaunchPluginLogger.Log("", FilePath.FileName, "OnMsgPopupButtonClick", 304);
			JObject jObject = new JObject();
			if (eveObj.buttonIndex == 0)
			{
				switch (eveObj.msgBoxType)
				{
				case LaunchPluginDefines.PopupType.NeedLoginPopup:
					LaunchPluginLogger.Log("show sso popup", FilePath.FileName, "OnMsgPopupButtonClick", 311);
					jObject["result"] = 0;
					break;
				case LaunchPluginDefines.PopupType.NeedUpdatePopup:
					LaunchPluginLogger.Log("update this app", FilePath.FileName, "OnMsgPopupButtonClick", 315);
					jObject["result"] = 2;
					if (this.popupParam != null && this.popupParam["appId"] != null)
					{
						jObject["appId"] = this.popupParam["appId"];
					}
					break;
				case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
					LaunchPluginLogger.Log("gamepad OPEN and run app.", FilePath.FileName, "OnMsgPopupButtonClick", 323);
					jObject["result"] = 7;
					break;
				}
			}
			else if (eveObj.buttonIndex == 1)
			{
				switch (eveObj.msgBoxType)
				{
				case LaunchPluginDefines.PopupType.NeedLoginPopup:
					LaunchPluginLogger.Log("cancel login.", FilePath.FileName, "OnMsgPopupButtonClick", 338);
					jObject["result"] = 1;
					break;
				case LaunchPluginDefines.PopupType.NeedUpdatePopup:
					LaunchPluginLogger.Log("update this app later. The old version will be launched.", FilePath.FileName, "OnMsgPopupButtonClick", 342);
					jObject["result"] = 3;
					if (this.popupParam != null && this.popupParam["appId"] != null)
					{
						jObject["appId"] = this.popupParam["appId"];
					}
					break;
				case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
					LaunchPluginLogger.Log("gamepad cancel.", FilePath.FileName, "OnMsgPopupButtonClick", 350);
					jObject["result"] = 8;
					break;
				}
			}
			else if (eveObj.buttonIndex == 2 && eveObj.msgBoxType == LaunchPluginDefines.PopupType.GamepadConnectionPopup)
			{
				LaunchPluginLogger.Log("gamepad guide.", FilePath.FileName, "OnMsgPopupButtonClick", 365);
				jObject["result"] = 9;
			}
			// Combinations without a mapping, such as the OK button on the account-age popups,
			// still invoke the callback, with "{}".
			Action<string> action = this.popupCallback;
			if (action == null)
			{
				return;
			}
			action(jObject.ToString());
		}
		/// <summary>
		/// It is public so callers can close the popup directly. It is also reached from both the
		/// hidden and the clicked events, so it must tolerate repeat calls.
		/// </summary>
		public void HideView()
		{
			LaunchPluginLogger.Log("", FilePath.FileName, "HideView", 377);
			// Before the first successful Init there is no plug-in to hide and nothing was
			// created.
			if (!this.bInit)
			{
				LaunchPluginLogger.Log("MsgBoxPluginWrapper not init,  just return!", FilePath.FileName, "HideView", 380);
				return;
			}
			this.HideMsgBox();
			// When the layer was already removed, the popup parent, dim and focus are left alone,
			// which makes a second call harmless.
			if (this.bgView == null)
			{
				return;
			}
			// The popup parent is lowered and the dim removed before the layer is disposed,
			// matching the raise and RenderDim done during show.
			LaunchPluginCommonUtils.GetPopupParent().LowerToBottom();
			LaunchPluginPopupController.Instance.HidePopup();
			LaunchPluginDimView.Instance.DestroyDim();
			LaunchPluginLogger.Log("bgView :" + this.bgView ?? "", FilePath.FileName, "HideView", 392);
			this.bgView.Hide();
			this.bgView.Unparent();
			this.bgView.Dispose();
			this.bgView = null;
			// Focus goes back to the view given to ShowMsgBox. The field is then cleared so a
			// later repeat call does not refocus it.
			FocusManager.Instance.SetCurrentFocusView(this.lastFocusWgt);
			this.lastFocusWgt = null;
		}
		/// <summary>
		/// Snapshot of a click that is passed from MsgBoxCallback to OnMsgPopupButtonClick.
		/// </summary>
		public struct MsgBoxEvent
		{
			public LaunchPluginDefines.PopupType msgBoxType;
			public int buttonIndex;
			public JObject paramObj;
		}
		private static class FilePath
		{
			public const string FileName = "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppLaunchPlugin/src/PluginWrapper/MsgBoxPluginWrapper.cs";
		}
	}
}
