/*
 * Wraps two platform plugins behind one shared instance: a utility plugin for network calls and a
 * UI plugin that shows a network-error popup. Init creates both plugins on first use by
 * CheckNetworkAsync, ConnectWifi or ShowNetworkErrorPopup. ShowNetworkErrorPopup stores the popup
 * type, the widget to refocus and a JSON parameter, then hands a transparent full-size layout and
 * MsgBoxCallback to the UI plugin. The plugin reports shown, focus, click and hidden events to
 * MsgBoxCallback as JSON strings. MsgBoxCallback speaks voice guidance, forwards results through
 * the "MSG_POPUP_BUTTON_CLICKED" event and calls HideView, which removes the layout and dim and
 * restores focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.SAFSdk;
using LitJson;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    public class NetworkUtilPluginWrapper
    {
        //network error popup layout
        private Layout bgView = null;

        //create flag
        bool bInit = false;

        private UIPlugIn netErrorPopupPlugIn = null;
        private IUtilityPlugInBase networkUtilPlugin = null;

        public const string EVENT_NET_ERROR_POPUP_HIDDEN = "event_net_error_popup_hidden";
        public const string EVENT_NET_ERROR_POPUP_SHOWN = "event_net_error_popup_shown";
        public const string EVENT_NET_ERROR_POPUP_BUTTON_FOCUS_CHANGED = "event_net_error_popup_button_focus_changed";
        public const string EVENT_NET_ERROR_POPUP_BUTTON_CLICKED = "event_net_error_popup_button_clicked";

        //For Singleton
        private static NetworkUtilPluginWrapper instance = new NetworkUtilPluginWrapper();


        /// <summary>
        /// This field, lastFocusWgt and param are overwritten on every ShowNetworkErrorPopup and
        /// read back when the plugin reports button or hidden events.
        /// </summary>
        private CommonDefines.MsgBoxType msgBoxType;
        private FluxViewEx lastFocusWgt = null;

        /// <summary>
        /// Not assigned in this class; HideView reads it only when the saved widget has no
        /// FocusWidget, and HideView clears it at its end.
        /// </summary>
        public string lastFocusWgtName;

        private JsonData param = null;

        /// <summary>
        /// True when HideMsgBox asked the plugin to hide; reset on each show so that a
        /// self-initiated hide by the plugin is reported to listeners.
        /// </summary>
        private bool bPopupPluginHided = false;

        public NetworkUtilPluginWrapper()
        {
            // HideView returns early when the plugins were never created, so this handler does
            // nothing until a popup has been shown.
            EventMediator.On("EVENT_DEACTIVE_HIDE_POPUP", OnDeactiveHide);
        }
        /// <summary>
        /// For Singleton
        /// </summary>
        public static NetworkUtilPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// plugin create
        /// </summary>
        void Init()
        {
            try
            {
                AppsLogger.Log();
                // Plugins are created at most once per instance; later calls only log.
                if (bInit == false)
                {
                    //create utility plugin
                    networkUtilPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
                    AppsLogger.Log("Create SAFNetworkUtilPlugin success.");

                    //create ui plugin
                    netErrorPopupPlugIn = (UIPlugIn)UIPlugInFactory.Instance.CreateUIPlugIn("SAFNetErrorPopupPlugIn");
                    AppsLogger.Log("Create SAFNetErrorPopupPlugIn success.");
                    bInit = true;
                }
                AppsLogger.Log();
            }
            catch (Exception e)
            {
                // Exceptions are only logged, so either plugin may remain null; every caller
                // checks for null before use.
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// check network connection
        /// </summary>
        /// <param name="functionName"></param>
        /// <param name="param"></param>
        public void CheckNetworkAsync(string functionName, object[] param)
        {
            try
            {
                Init();
                AppsLogger.Log("CheckNetworkAsync");
                if (networkUtilPlugin != null)
                {
                    // functionName and param are passed through unchanged, and the value CallAPI
                    // returns is discarded.
                    networkUtilPlugin.CallAPI(functionName, param);
                    AppsLogger.Log("CheckNetworkAsync end!");
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("CheckNetworkAsync Exception = " + e.Message);
            }
        }

        /// <summary>
        /// wifi connect
        /// </summary>
        /// <returns></returns>
        public object ConnectWifi()
        {
            try
            {
                Init();
                AppsLogger.Log("ConnectWifi");
                object ret = null;
                if (networkUtilPlugin != null)
                {
                    //ConnectWifi
                    ret = networkUtilPlugin.CallAPI("ConnectWifi", null);
                    AppsLogger.Log("ret = " + ret?.ToString());
                }
                // Null when the plugin could not be created, when the call throws, or when the
                // plugin itself returns null.
                return ret;
            }
            catch (Exception e)
            {
                AppsLogger.Log("ConnectWifi Exception = " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// show network error pop-up
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="FocusWidget"></param>
        /// <param name="jsonParam"></param>
        /// <param name="callerID"></param>
        public void ShowNetworkErrorPopup(CommonDefines.MsgBoxType Type, FluxViewEx FocusWidget, JsonData jsonParam, string callerID = "")
        {
            try
            {
                Init();
                AppsLogger.Log("network error popup");
                msgBoxType = Type;
                lastFocusWgt = FocusWidget;
                param = jsonParam;
                // Cleared so that a later hidden event coming from the plugin is treated as a
                // dismissal and reported with button index -1.
                bPopupPluginHided = false;

                if (netErrorPopupPlugIn != null)
                {
                    // The dim is drawn before the popup; HideView destroys it only if no other
                    // popup remains shown.
                    DimView.Instance.RenderDim(CommonDefines.DimType.eDimPopup);

                    // An existing bgView from a show that was never hidden is reused rather than
                    // rebuilt.
                    CreateBgView();
                    netErrorPopupPlugIn.Init(bgView, callerID, MsgBoxCallback);

                    netErrorPopupPlugIn.Show(null);
                }
                AppsLogger.Log("ShowNetworkErrorPopup end.");
            }
            catch (Exception e)
            {
                AppsLogger.Log("ShowNetworkErrorPopup exception = " + e.Message);
            }
        }

        /// <summary>
        /// create background view
        /// </summary>
        void CreateBgView()
        {
            AppsLogger.Log();
            // Only creates and attaches a layout when none exists, so repeated calls add it to the
            // popup parent once.
            if (bgView == null)
            {
                bgView = new Layout();
                bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                bgView.LayoutParam.Align = Aligns.Center;
                bgView.Name = "NetErrorPopupWrapperLayout";
                bgView.BackgroundColor = Tizen.NUI.Color.Transparent;
                CommonFunctions.GetPopupParent().Add(bgView);
            }
        }

        /// <summary>
        /// when emergency popup is shown
        /// </summary>
        /// <param name="obj"></param>
        void OnDeactiveHide(object obj) //! custom event handler
        {
            AppsLogger.Log();
            HideView();
        }

        /// <summary>
        /// hide
        /// </summary>
        void HideMsgBox()
        {
            AppsLogger.Log();
            if (netErrorPopupPlugIn != null)
            {
                // The flag is set before Hide so that the hidden event that follows is ignored in
                // MsgBoxCallback rather than reported a second time.
                bPopupPluginHided = true;
                netErrorPopupPlugIn.Hide(null);
            }
            AppsLogger.Log("HideMsgBox end.");
        }

        /// <summary>
        /// msg box result callback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="obj"></param>
        void MsgBoxCallback(object sender, object obj)
        {
            // obj must be a non-null JSON object string; its fields drive everything below.
            AppsLogger.Log("obj : " + obj.ToString());
            JsonData val = JsonMapper.ToObject(obj.ToString());
            AppsLogger.Log("val = " + val?.ToString());
            if (val == null || val["eventType"] == null)
                return;

            string eventType = (string)val["eventType"];
            AppsLogger.Log("eventType = " + eventType);

            string popupType = "";
            if (val["popupType"] != null)
            {
                popupType = (string)val["popupType"];
                AppsLogger.Log("popupType = " + popupType);
            }

            // Defaults to 0 when the plugin sends no index; the cast requires an integer JSON
            // value.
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

            // Event types other than the four constants are ignored.
            switch (eventType)
            {
                case EVENT_NET_ERROR_POPUP_HIDDEN:
                    AppsLogger.Log("bPopupPluginHided = " + bPopupPluginHided);
                    // Only a hide the plugin started itself reaches here; listeners receive button
                    // index -1 with the stored type and param, after HideView has run.
                    if (!bPopupPluginHided)
                    {
                        HideView();
                        MsgBoxInfoProvider.MsgBoxEvent hiddenCb;
                        hiddenCb.buttonIndex = -1; //hide plugin
                        AppsLogger.Log("msgBoxType = " + msgBoxType);
                        hiddenCb.msgBoxType = msgBoxType;
                        hiddenCb.param = param;
                        EventMediator.Trigger("MSG_POPUP_BUTTON_CLICKED", hiddenCb);
                    }
                    break;
                case EVENT_NET_ERROR_POPUP_SHOWN:
                    // The popup parent is relaid out and raised, then bgView is shown, so the
                    // popup draws above other content.
                    CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
                    CommonFunctions.GetPopupParent().RaiseToTop();
                    bgView.Show();
                    //tts
                    if (DeviceInfo.Instance.TTSOn)
                    {

                        AppsLogger.Log("paras.defaultfocus : " + buttonIndex);

                        StringBuilder strMsg = new StringBuilder();
                        // For title "Error", message "No network\nCheck cable" and buttonText
                        // "OK", the spoken text is "Error,No network Check cable,OK " followed by
                        // the localized TV_SID_BUTTON text.
                        strMsg.Append(title).Append(",").Append(message.Replace("\n", " ")).Append(",").Append(buttonText).Append(" ").Append(StoreResources.GetText("TV_SID_BUTTON"));

                        VoiceGuideMgr.Instance.VoiceGuide(strMsg.ToString());
                        AppsLogger.Log("VoiceGuide ~~~ : " + strMsg.ToString());

                    }

                    break;
                case EVENT_NET_ERROR_POPUP_BUTTON_FOCUS_CHANGED:
                    AppsLogger.Log("buttonIndex = " + buttonIndex);
                    AppsLogger.Log("TTSOn = " + DeviceInfo.Instance.TTSOn);
                    // A negative index skips speech, as does TTS being off.
                    if (buttonIndex >= 0 && DeviceInfo.Instance.TTSOn)
                    {
                        string strMsg = "";
                        strMsg = buttonText + " " + StoreResources.GetText("TV_SID_BUTTON");
                        VoiceGuideMgr.Instance.VoiceGuide(strMsg);
                    }
                    break;
                case EVENT_NET_ERROR_POPUP_BUTTON_CLICKED:
                    AppsLogger.Log("ButtonClicked index : " + buttonIndex);
                    MsgBoxInfoProvider.MsgBoxEvent cb;
                    cb.buttonIndex = buttonIndex;
                    cb.msgBoxType = msgBoxType;
                    cb.param = param;
                    // When the plugin sends userParam, it is added to the stored param, and a new
                    // JsonData is created first if none was given.
                    if (val["userParam"] != null)
                    {
                        AppsLogger.Log("add userParam");
                        if (cb.param == null)
                        {
                            cb.param = new JsonData();
                        }
                        cb.param.Add("userParam", val["userParam"]);
                        AppsLogger.Log("userParam end, userParam = " + val["userParam"]);
                    }
                    // The popup is torn down and focus restored before listeners run, so a
                    // listener that moves focus or opens another popup acts last.
                    HideView();
                    EventMediator.Trigger("MSG_POPUP_BUTTON_CLICKED", cb);
                    break;
            }
        }

        /// <summary>
        /// hide
        /// </summary>
        public void HideView()
        {
            AppsLogger.Log();
            // Without Init there is no plugin or layout to hide.
            if (bInit == false)
            {
                AppsLogger.Log("MsgBoxPluginWrapper not init,  just return!");
                return;
            }

            // Asks the plugin to hide even when bgView is already gone.
            HideMsgBox();
            // A second HideView after the layout is gone stops here, so the popup-hide notice and
            // the dim teardown happen once; the saved focus fields stay set in that case.
            if (bgView == null)
                return;
            PopupController.NotifyPopupHide(CommonDefines.PopupType.NetworkErrorPopup);
            CommonFunctions.GetPopupParent().LowerToBottom();
            // Another popup may still need the dim, so it is destroyed only when none is shown.
            if (!PopupController.IsPopupShow())
            {
                DimView.Instance.DestroyDim();
            }
            bgView.Hide();
            bgView.Unparent();
            bgView.Dispose();
            bgView = null;
            // Focus is restored only while the application is not terminating.
            if (AppController.IsTerminate == false)
            {
                try
                {
                    // A live focus widget whose name lacks "Base." is focused directly; a missing
                    // widget with a saved download-list or settings-list name goes to the list
                    // branch; anything else falls back to focusing lastFocusWgt?.FocusWidget,
                    // which may be null.
                    if (this.lastFocusWgt != null && lastFocusWgt.FocusWidget != null && !lastFocusWgt.FocusWidget.Name.Contains("Base."))
                    {
                        AppsLogger.Log("Set focus to last focus widget. ");
                        AppsLogger.Log("this.lastFocusWgt.FocusWidget : " + lastFocusWgt.FocusWidget.Name);
                        StoreFocusController.SetFocus(lastFocusWgt.FocusWidget);
                    }
                    else
                    if (this.lastFocusWgt != null && lastFocusWgt.FocusWidget == null && lastFocusWgtName != null && (lastFocusWgtName.Contains("MainView.DownloadList") || lastFocusWgtName.Contains("SettingView.List")))
                    {
                        // downloaded list or setting list item was deleted case.

                        AppsLogger.Log("downloaded list or setting list item was deleted case.");
                        AppsLogger.Log("lastFocusWgtName : " + lastFocusWgtName);

                        var items = CommonFunctions.FindListByName(lastFocusWgtName);
                        // Requires the exact type ListHEx; a subclass instance is not focused
                        // here.
                        if(items != null && items.GetType() == typeof(ListHEx))
                        {
                            AppsLogger.Log("set focus to saved item index.");
                            StoreFocusController.SetListFocus(items as ListHEx);
                        }

                        // Cleared here so that a later hide does not search for the same list
                        // again.
                        lastFocusWgtName = null;

                    }
                    else
                    {
                        AppsLogger.Log("GetCacheFocus()?.Name : " + StoreFocusController.GetCacheFocus()?.Name);
                        StoreFocusController.SetFocus(lastFocusWgt?.FocusWidget);
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Log("Exception = " + e.Message);
                    // Any failure above falls back to plain focus on the saved widget.
                    StoreFocusController.SetFocus(lastFocusWgt?.FocusWidget);
                }
            }
            // Cleared so that a later popup cannot restore focus to a widget from an earlier one.
            lastFocusWgt = null;
            lastFocusWgtName = null;
        }
    }
}
