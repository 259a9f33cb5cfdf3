/*
 * Shows a message box through a UI plug-in created by name, forwards the plug-in's JSON events
 * back into this popup, and reports button clicks to the caller's reply callback. Show copies
 * values from the parameter dictionary into fields, creates the plug-in on first use, builds the
 * base popup, then hands the plug-in the JSON chosen by popupType and extraParams. Each plug-in
 * event is parsed in MsgBoxCallback, and a hidden event or a button click ends in OnHide, which
 * tears down through Destory only while bShowing is true. A separate path, after an SSO login,
 * replays the stored command to the widget once on a one-second timer.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.Sso;


namespace Tizen.TV.Service.AppsTab.Widget
{
    internal class AppsTabMessageBoxPopup : AppsTabPopupEx
	{
        /// <summary>
        /// Set only after the plug-in has been asked to show the box; Destory does nothing while it
        /// is false, so repeated hide requests are harmless.
        /// </summary>
        private bool bShowing = false;
        /// <summary>
        /// Set only after CreateUIPlugIn returns, so if creation throws, the flag stays false and
        /// the next Show tries again.
        /// </summary>
        private bool bInit = false;
        private UIPlugIn msgboxPlugIn = null;

        /// <summary>
        /// Selects both the message data sent to the plug-in and how ButtonClicked maps a button
        /// index; Show sets it, plug-in events may overwrite it, and teardown resets it to None.
        /// </summary>
        private AppsCommonDefine.MsgBoxType popupType = AppsCommonDefine.MsgBoxType.None;

        /// <summary>
        /// Shared by AppsTabMessageBoxPopupInfo, whose delegates are bound to this object's Show
        /// and OnHide.
        /// </summary>
        private static AppsTabMessageBoxPopup instance = new AppsTabMessageBoxPopup();
        /// <summary>
        /// One-shot timer used only by the SSO login path.
        /// </summary>
        private Timer commondTimer;

        /// <summary>
        /// Compared against the "eventType" field of each plug-in event.
        /// </summary>
        private const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
        private const string EVENT_MSGBOX_SHOWN = "event_msgbox_shown";
        private const string EVENT_MSGBOX_BUTTON_FOCUS_CHANGED = "event_msgbox_button_focus_changed";
        private const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";
        /// <summary>
        /// Not cleared on teardown, so a later Show without an "extraParams" key keeps the value
        /// from the previous Show; command and data behave the same way.
        /// </summary>
        private JObject extraParams;
        String command = "";
        String data=string.Empty;
		public AppsTabMessageBoxPopup()
		{
            AppsCommonLogger.Debug(" ");
        }
        public static AppsTabMessageBoxPopup Instance
        {
            get { return instance; }
        }

        private void Init()
        {
            AppsCommonLogger.Debug("Init");
            try
            {
                if (false == bInit)
                {
                    msgboxPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
                    bInit = true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = ", e.Message);
            }
        }

        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback callback = null)
        {
            AppsCommonLogger.Debug("Show");
            // Kept so CommondTimerTick can replay the command with the same parameters and
            // callback.
            _param = param;
            _pageCB = callback;

            if(param.ContainsKey("command") == true)
            {
                command = param["command"];
            }
            if (param.ContainsKey("type") == true)
            {
                AppsCommonLogger.Debug(param["type"]);
                int val = 0;
                // Invalid text leaves val at 0; for example "type" = "2" gives MsgBoxType value 2,
                // while "abc" gives value 0.
                int.TryParse(param["type"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out val);
                popupType = (AppsCommonDefine.MsgBoxType)val;
            }

            if (param.ContainsKey("prev_group_id") == true  )
            { 
                _pre_group_id = param["prev_group_id"];
            }
            if (param.ContainsKey("content_id") == true)
            { 
                _content_id = param["content_id"];
            }
            if (param.ContainsKey("content_title") == true)
            {
                _content_title = param["content_title"];
            }
            if (param.ContainsKey("data") == true)
            {
                data = param["data"];
            }
            AppsCommonLogger.Debug("param.ContainsKey('extraParams' ):" + param.ContainsKey("extraParams"));
            if (param.ContainsKey("extraParams") == true)
            {
                // JObject.Parse throws on text that is not a JSON object, and nothing here catches
                // it, so Show would stop before the plug-in is created.
                extraParams = JObject.Parse(param["extraParams"]);
                AppsCommonLogger.Debug("extraParams :" + extraParams);
            }
            Init();

            // If plug-in creation failed, no box is shown and bShowing stays false, but the KPI
            // step below still runs.
            if (null != msgboxPlugIn)
            {
                // The base popup is built before the plug-in receives dimView and the event
                // callback; the box is then shown with the data from GetMsgData.
                CreatePopupEx();

                msgboxPlugIn.Init(dimView, null, MsgBoxCallback);
                msgboxPlugIn.Show(GetMsgData());
                bShowing = true;
            }
            SetKPIPageName();
            AppsCommonLogger.Debug("ShowMsgBox end.");
        }

        /// <summary>
        /// The plug-in draws the box, so these overrides only log.
        /// </summary>
        protected override void CreatePopup()
        {
            AppsCommonLogger.Debug("");
        }

        protected override void CreateCustomArea()
        {
            AppsCommonLogger.Debug("");
        }

        public override void OnShow()
        {
            AppsCommonLogger.Debug("");
        }
        public override void OnHide()
        {
            AppsCommonLogger.Debug("");
            // Every hide, whether from the widget or from a plug-in event, goes through Destory.
            Destory();
        }

        protected override void Destory()
		{
            AppsCommonLogger.Debug("");

            try
            {
                // A second call, such as a hidden event arriving after a click already hid the
                // box, skips all teardown.
                if (bShowing)
                {
                    bShowing = false; //Put this first to prevent 'Show' function

                    popupType = AppsCommonDefine.MsgBoxType.None;

                    StopTimer();
                    // If the plug-in reports a hidden event in response, the nested OnHide returns
                    // at once because bShowing is already false.
                    HideMsgBox();

                    base.Destory();
                    kpiPageName = "";
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("error message : ", e.Message);
            }
        }

        private void HideMsgBox()
        {
            AppsCommonLogger.Debug("");

            if (null != msgboxPlugIn)
            {
                msgboxPlugIn.Hide();
            }

            AppsCommonLogger.Debug("HideMsgBox end.");
        }

        private void MsgBoxCallback(object sender, object obj)
        {
            AppsCommonLogger.Debug("obj : ", obj.ToString());

            // Throws if obj is not JSON object text; a missing eventType ends handling with no
            // action.
            JObject val = JObject.Parse(obj.ToString());
            AppsCommonLogger.Debug("val = ", val?.ToString());

            if (val == null || val["eventType"] == null)
            {
                return;
            }

            string eventType = (string)val["eventType"];
            AppsCommonLogger.Debug("eventType = ", eventType);

            int intVal;
            if (val["popupType"] != null)
            {
                // The plug-in's popupType replaces the one from Show, so ButtonClicked maps
                // indexes by the type the plug-in reports.
                int.TryParse(val["popupType"].ToString(),NumberStyles.Any, CultureInfo.InvariantCulture, out intVal);
                popupType = (AppsCommonDefine.MsgBoxType)intVal;
                AppsCommonLogger.Debug("popupType = ", FSLogger.GetEnumName(popupType));
            }

            int buttonIndex = 0;
            if (val["FocusButtonIndex"] != null)
            {
                // Defaults to 0 when absent, so a click event without an index is treated as the
                // first button.
                buttonIndex = (int)(val["FocusButtonIndex"]);
                AppsCommonLogger.Debug("buttonIndex = ", buttonIndex.ToString()??"");
            }

            // title, message and buttonText are only logged; no branch below uses them.
            string title = "";
            if (val["title"] != null)
            {
                title = (string)(val["title"]);
                AppsCommonLogger.Debug("title = ", title);
            }

            string message = "";
            if (val["message"] != null)
            {
                message = (string)(val["message"]);
                AppsCommonLogger.Debug("message = ", message);
            }

            string buttonText = "";
            if (val["buttonText"] != null)
            {
                buttonText = (string)(val["buttonText"]);
                AppsCommonLogger.Debug("buttonText = ", buttonText??"");
            }

            // Shown and focus-changed events are accepted but cause no action.
            if (eventType == EVENT_MSGBOX_HIDDEN)
            {
                OnHide();
            }
            else if (eventType == EVENT_MSGBOX_SHOWN)
            {

            }
            else if (eventType == EVENT_MSGBOX_BUTTON_FOCUS_CHANGED)
            {

            }
            else if (eventType == EVENT_MSGBOX_BUTTON_CLICKED)
            {
                // The reply is sent before teardown, while popupType still holds the clicked box's
                // type.
                ButtonClicked(buttonIndex);

                OnHide();
            }
        }

        private JObject GetMsgData()
        {
            AppsCommonLogger.Debug("popupType : " + popupType.ToString());
            JObject msgBoxInfo = new JObject();
            // The provider's result replaces the empty object just created.
            msgBoxInfo = AppsTabMsgBoxInfoProvider.Instance.GetMsgBoxInfo(popupType, extraParams);
            AppsCommonLogger.Debug(data.ToString());
            return msgBoxInfo;
        }

        /// <summary>
        /// Maps a clicked index to the reply for the current popupType: Confirm sends
        /// {"button_title":"n"} for 0 and "y" for 1, and any other index still sends an empty
        /// object; AppUpdate sends "0" or "1" and nothing for other indexes; NetError replies only
        /// for index 0; BrokenContents replies for index 0 with
        /// {"buttonIdx":0,"param":extraParams}; any other type sends no reply.
        /// </summary>
        private void ButtonClicked(int buttonIndex)
        {
            AppsCommonLogger.Debug("");
            Dictionary<string, string> upparam = new Dictionary<string, string>();

            switch (popupType)
            {
                case AppsCommonDefine.MsgBoxType.ConfirmMsgBox:
                    {
                        JObject button_Obj = new JObject();
                        if (buttonIndex == 0)
                        {
                            button_Obj["button_title"] = "n";
                        }
                        else if (buttonIndex == 1)
                        {
                            button_Obj["button_title"] = "y";
                        }
                        upparam.Add("button_clicked", button_Obj.ToString());
                        InvokeReplyCB(upparam, false);
                        break;
                    }
                case AppsCommonDefine.MsgBoxType.AppUpdateMsgBox:
                    {
                        if (buttonIndex == 0)
                        {
                            upparam.Add("button_clicked", "0");
                            InvokeReplyCB(upparam, false);
                        }
                        else if (buttonIndex == 1)
                        {
                            upparam.Add("button_clicked", "1");
                            InvokeReplyCB(upparam, false);
                        }
                        break;
                    }
                case AppsCommonDefine.MsgBoxType.NetErrorMsgBox:
                    {
                        if (buttonIndex == 0)
                        {
                            upparam.Add("button_clicked", "0");
                            InvokeReplyCB(upparam, false);
                        }
                        break;
                    }
                case AppsCommonDefine.MsgBoxType.BrokenContentsMsgBox:
                    {
                        if (buttonIndex == 0)
                        {
                            JObject button_Obj = new JObject();
                            button_Obj["buttonIdx"] = 0;
                            button_Obj["param"] = extraParams;
                            upparam.Add("button_clicked", button_Obj.ToString());
                            InvokeReplyCB(upparam, false);
                        }
                        break;
                    }
                default:
                    {

                        break;
                    }
            }
        }

        /// <summary>
        /// result and state are only logged; the replay starts only when the SSO login status reads
        /// 1.
        /// </summary>
        private void LaunchSSOCallback(IntPtr userData,
                                        int result,
                                        int state)
        {
            AppsCommonLogger.Debug("result & state & command:", result + " " + state + " " + command);

            if (Sso.Sso.GetLoginStatus() == 1)
            { 
                StartCommondTimer();
            }
        }
        private void StartCommondTimer(uint time = 1000)
        {
            AppsCommonLogger.Debug("StartTime !!!");
            StopCommondTimer();  // stop old timer for new timer

            // The interval is in milliseconds, so the default waits one second before the tick.
            commondTimer = new Timer(time);
            commondTimer.Tick += CommondTimerTick;
            commondTimer.Start();
        }
        private void StopCommondTimer()
        {
            AppsCommonLogger.Debug("StopTimer !!!");
            if (commondTimer != null)
            {
                commondTimer.Stop();
                commondTimer.Tick -= CommondTimerTick;
                commondTimer.Dispose();
                commondTimer = null;
            }
        }
        private bool CommondTimerTick(object source, EventArgs e)
        {
            AppsCommonLogger.Debug("TimerTick !!!");
            // Replays the command saved by Show with the saved parameter dictionary and reply
            // callback.
            Singleton<AppsTabWidget>.GetInstance().OnCommand(command, _param, _pageCB);

            return false; //false : only once
        }
        private void SetKPIPageName()
        {
            AppsCommonLogger.Debug("");
            // Only AppUpdateMsgBox records a KPI event, and it does so on every Show of that type
            // even if no box appeared.
            if (popupType == AppsCommonDefine.MsgBoxType.AppUpdateMsgBox)
            {
                AppsTabKPILogger.AddEventLog("P11_UPDATE", null);
            }
        }
    }

    /// <summary>
    /// Registers the shared popup's Show and OnHide with the widget framework under the command
    /// name below.
    /// </summary>
    public class AppsTabMessageBoxPopupInfo : AppsTabWidgetInfo
	{
        private static AppsTabMessageBoxPopupInfo instance = new AppsTabMessageBoxPopupInfo();
        public static AppsTabMessageBoxPopupInfo GetInstance()
        {
            return instance;
        }
        public AppsTabMessageBoxPopupInfo() {
            AppsCommonLogger.Debug("AppsTabMessageBoxPopupInfo");
            Command = "AppsTabMessageBoxPopupInfo";
            // Descriptive text only; nothing in this class reads it.
            Doxygen = "key: uiJson, value: {title, comp, number}";

            // Bound once, when the static instance is built, so every widget Show and Hide reaches
            // the same AppsTabMessageBoxPopup.
            OnShow += new DelegateShow(AppsTabMessageBoxPopup.Instance.Show);
            OnHide += new DelegateHide(AppsTabMessageBoxPopup.Instance.OnHide);
        }
    }

}
