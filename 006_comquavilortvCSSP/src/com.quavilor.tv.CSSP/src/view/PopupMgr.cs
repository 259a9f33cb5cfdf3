/*
 * Shows the setup wizard's modal popups (zip code errors, provider change questions, server and
 * network errors) and turns the user's answer into a PageEvent for the page that asked. ShowPopup
 * hides any current popup, then picks the title, text, buttons and one private handler by PopupID,
 * builds a new CSSPPopup and subscribes that handler to it. It also stores the page's callback in
 * the shared PageBackEventCB field, which every handler invokes after hiding the popup.
 * ShowRequestFailedPopup maps an HTTP status to a PopupID, and for unmapped codes it first stores
 * a formatted message in strFailedPopupMsg, which ShowPopup reads for PopupIdNotConnectToServer.
 * The two provider-change handlers can chain into each other's popup through ShowPopup, so the
 * user can go back and forth between them. The show and handler methods log exceptions and swallow
 * them rather than letting them reach the caller.
 */
using System;
using Tizen.TV.FLUX.Component;
using Log = CSServiceProvider.CommonUtil.LogTracer;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Model;
using System.Collections.Generic;
using TextResources = CSSPTextResources.TextResources;

namespace CSServiceProvider
{
    /// <summary>
	/// PopupMgr Class.
	/// </summary>
    public class PopupMgr
    {
        /// <summary>
        /// The popup now on screen, or null. ShowPopup hides and replaces it on each call, and each
        /// handler hides it before reporting to the page.
        /// </summary>
        public CSSPPopup commonPopup = null;
        /// <summary>
        /// Page callback that all handlers invoke. ShowPopup overwrites it only when given a
        /// non-null callback, so passing null keeps the callback of the last page that supplied
        /// one.
        /// </summary>
        public event PageEventHandler<Component, PageEvent> PageBackEventCB;
        /// <summary>
        /// Handler chosen for the latest popup. Plain assignment replaces the whole delegate list,
        /// so only the handler picked by ShowPopup is subscribed to the new popup.
        /// </summary>
        private event CSSPPopupEventHandler<PopupBackData> PopupBackEventCB;
        /// <summary>
        /// Message for PopupIdNotConnectToServer. Only the default branch of ShowRequestFailedPopup
        /// sets it, so showing that ID any other way uses the last stored text, or an empty string
        /// if none was ever stored.
        /// </summary>
        private string strFailedPopupMsg = string.Empty;

        /// <summary>
        /// Gets a instance of PopupMgr.
        /// </summary>
        public static PopupMgr Instance { get; } = new PopupMgr();
        /// <summary>
        /// initialize instance.
        /// </summary>
        public PopupMgr()
        {
        }

        /// <summary>
		/// show request Failed Popup.
		/// </summary>
        ///  <param name="httpCode">HttpCode.</param>
        ///  <param name="httpErrCode">HttpErrCode.</param>
        ///  <param name="PageBackEventCB">PageBackEventHandler.</param>
        public void ShowRequestFailedPopup(long httpCode, string httpErrCode, PageEventHandler<Component, PageEvent> PageBackEventCB)
        {
            // Any exception is logged and the method returns normally, so the caller gets no sign
            // that no popup was shown.
            try
            {
                // Status 400 gives the invalid-header popup, and 500 or 503 gives the server-down
                // popup. Any other status, for example 404 or 0, falls to the default branch and
                // shows httpErrCode in the message.
                switch (httpCode)
                {
                    case 400:
                        ShowPopup(PopupID.PopupIdNotifyInvalidHeader, PageBackEventCB);
                        break;
                    case 500:
                    case 503:
                        ShowPopup(PopupID.PopupIdNotifyServerDown, PageBackEventCB);
                        break;
                    default:
                        // The error code string fills the resource's format placeholder. The
                        // result goes into a field because ShowPopup takes only an ID and reads
                        // the text back from strFailedPopupMsg.
                        string strPopupMsg = TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK;
                        strFailedPopupMsg = string.Format(strPopupMsg, httpErrCode);
                        ShowPopup(PopupID.PopupIdNotConnectToServer, PageBackEventCB);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Builds the Yes/No popup that asks whether to set up a new provider. It returns null when
        /// the wizard was not entered from the provider setup, hot plug or live TV setting, when
        /// the current source and provider cannot be read, or when an exception occurs. ShowPopup
        /// treats null as "nothing to show" and returns false.
        /// </summary>
        private PopupInfor GetChangeProviderPopupInfor()
        {
            try
            {
                Log.Start();
                // Only these three entry modes show this question. Any other mode skips the popup.
                if (SettingActiveData.PROVIDER_SETUP_SETTING != CCommonUtil.wizardEntryMode
                    && SettingActiveData.HOT_PLUG_SETTING != CCommonUtil.wizardEntryMode
                    && SettingActiveData.LIVE_TV_SETTING != CCommonUtil.wizardEntryMode)
                {
                    return null;
                }

                string currentSourceType = string.Empty;
                string currentProvider = string.Empty;
                // Fills the current source type and provider from the shared setting view info. On
                // failure there is nothing to name in the second text box, so no popup is built.
                if (!ZipCodePageUtil.GetSourceAndProvider(CommonData.curSettingViewInfo,out currentSourceType,out currentProvider))
                {
                    return null;
                }

                // The body is made of three stacked text boxes instead of one message string: an
                // intro, a highlighted line naming the current provider, and the explanation with
                // the service list.
                List<TextBox> lcs = new List<TextBox>();
                string strFrontMsg = TextResources.Resources.TV_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV;
                // The Wall and projector product types get a different intro resource. Every other
                // product keeps the TV wording.
                if ((ProductType.ProductTypeTheWall == FmsUtil.GetProductType()) || 
                    (ProductType.ProductTypeProjector == FmsUtil.GetProductType()))
                {
                    strFrontMsg = TextResources.Resources.WALL_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV;
                }
                // The intro box is 109 units wide. Its height starts at 7 units and may grow up to
                // 15 to fit the text.
                lcs.Add(new TextBox("C_TextBoxMultiLine_01")
                {
                    UnitSize = new Tizen.TV.FLUX.UnitSize(109, 7),
                    MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(109, 15),
                    MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(109, 7),
                    EnableMarkup = true,
                    PointSize = Tizen.TV.FLUX.Component.Constant.T28,
                    TextWeight = "QuavilorOneUI_400",
                    OverflowOption = 3,
                    MultiLine = true,
                    Opacity = 100f,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FitToChildren
                    },
                    Text = strFrontMsg
                });
                // The provider line has a fixed height of 15 units and centered text. A theme
                // color chip sets it apart from the other two boxes.
                lcs.Add(new TextBox("C_TextBoxMultiLine_01")
                {
                    UnitSize = new Tizen.TV.FLUX.UnitSize(109, 15),
                    EnableMarkup = true,
                    PointSize = Tizen.TV.FLUX.Component.Constant.T28,
                    TextWeight = "QuavilorOneUI_400",
                    ThemeTextColorChip = "CC_Point3100",
                    OverflowOption = 2,
                    MultiLine = true,
                    Opacity = 100f,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.Fixed
                    },
                    Text = string.Format(TextResources.Resources.TV_SID_MIX_CURRENT_PROVIDER_, currentSourceType, currentProvider)
                });

                // The two explanation sentences are joined with newlines. The multi-line box then
                // shows them on separate lines.
                string strLaterMsg = TextResources.Resources.TV_SID_SETUP_NEW_SERVICE_PROVIDER_CONNECTED_DEVICE
                    + "\n";
                strLaterMsg += TextResources.Resources.TV_SID_SETUP_NEW_SERVICE_PORVIDER_EXPERIENCE_LISTED + "\n";
                ConfigurationResponse resp = ApiRequest.Instance.GetConfigurationResp();
                // The services line is added unless service_list is exactly the empty string. A
                // null response or a null list also passes this check, and then null is passed to
                // the format call.
                if (resp?.sp_config?.service_list != string.Empty)
                {
                    strLaterMsg += string.Format(TextResources.Resources.TV_SID_MIX_SERVICES_PROVIDED,
                        resp?.sp_config?.service_list);
                }
                // The explanation box has the largest range, 20 to 40 units high, because its
                // length depends on the service list.
                lcs.Add(new TextBox("C_TextBoxMultiLine_01")
                {
                    UnitSize = new Tizen.TV.FLUX.UnitSize(109, 20),
                    MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(109, 40),
                    MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(109, 20),
                    EnableMarkup = true,
                    PointSize = Tizen.TV.FLUX.Component.Constant.T28,
                    TextWeight = "QuavilorOneUI_400",
                    OverflowOption = 3,
                    MultiLine = true,
                    Opacity = 100f,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FitToChildren
                    },
                    Text = strLaterMsg
                });
                // The message argument is empty because the text boxes carry the body. Yes is the
                // first button, which is what ChgProviderPopUpCB treats as agreement.
                return new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR, "",
                    TextResources.Resources.SID_YES, TextResources.Resources.SID_NO, 0, lcs);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            // Reached only after an exception. ShowPopup then reports that no popup was shown.
            return null;
            
        }

        /// <summary>
        /// Show Popup.
        /// </summary>
        public bool ShowPopup(PopupID popupId, PageEventHandler<Component, PageEvent> PageBackEventCB,uint timeout = 30, string style = "P_PopupSmallBottom_01")
        {
            // Returns true once a popup has been built and its handler subscribed. It returns
            // false when the change-provider popup is not needed or when any step throws. The
            // timeout and style are passed unchanged to CSSPPopup.
            try
            {
                Log.Err($"timeout = {timeout}");
                // The old popup is hidden before anything else, so a false return still leaves no
                // popup on screen. The field is cleared so it never points at the hidden popup if
                // building the next one fails.
                commonPopup?.Hide();
                commonPopup = null;
                PopupInfor popInfor = null;
                switch (popupId)
                {
                    case PopupID.PopupIdZipCodeIsEmpty:
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                            TextResources.Resources.TV_SID_NEED_TO_ENTER_ZIP_CODE,
                            TextResources.Resources.SID_OK);
                        PopupBackEventCB = WrongZipCodePopUpCB;
                        break;
                    case PopupID.PopupIdZipCodeIsInvalid:
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                            TextResources.Resources.TV_SID_ZIP_CODE_INVALID_TRY_AGAIN,
                            TextResources.Resources.SID_OK);
                        PopupBackEventCB = WrongZipCodePopUpCB;
                        break;
                    // This is the only branch that can decline to show a popup, based on the
                    // wizard mode and the current provider data.
                    case PopupID.PopupIdChangeProvider:
                        popInfor = GetChangeProviderPopupInfor();
                        if (popInfor == null)
                        {
                            Log.Err("Needn't to show popup.");
                            return false;
                        }
                        PopupBackEventCB = ChgProviderPopUpCB;
                        break;
                    case PopupID.PopupIdSkipChangeProvider:
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                            TextResources.Resources.TV_SID_NOT_SETUP_NEW_SERVICE_PROVIDER_SOME_DEVICE_NOT_AVAIL,
                            TextResources.Resources.SID_YES, TextResources.Resources.SID_NO);
                        PopupBackEventCB = SkipChgProviderPopUpCB;
                        break;
                    // Uses the message that ShowRequestFailedPopup stored. ShowPopup does not
                    // recompute it.
                    case PopupID.PopupIdNotConnectToServer:
                        popInfor = new PopupInfor(TextResources.Resources.SID_ERROR, strFailedPopupMsg,
                            TextResources.Resources.COM_SID_RETURN, TextResources.Resources.COM_SID_SKIP);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;
                    case PopupID.PopupIdNetworkError:
                        {
                            // The error code shown comes from the last configuration response that
                            // ApiRequest holds. With no response at all, the code argument is
                            // null.
                            var resp = ApiRequest.Instance.GetConfigurationResp();
                            string strPopupMsg = string.Format(
                                TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK,
                                resp?.err.code
                                );
                            popInfor = new PopupInfor(TextResources.Resources.SID_ERROR, strPopupMsg,
                                TextResources.Resources.COM_SID_RETURN, TextResources.Resources.COM_SID_SKIP);
                            PopupBackEventCB = ConnectNoServerPopUpCB;
                            break;
                        }
                    case PopupID.PopupIdATokenNotAvailable:
                        popInfor = new PopupInfor(TextResources.Resources.SID_ERROR,
                            TextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH,
                            TextResources.Resources.COM_SID_RETURN, TextResources.Resources.COM_SID_SKIP);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;
                    case PopupID.PopupIdNotifyServerDown:
                        popInfor = new PopupInfor(TextResources.Resources.SID_ERROR,
                            TextResources.Resources.TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE,
                            TextResources.Resources.COM_SID_RETURN, TextResources.Resources.COM_SID_SKIP);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;
                    case PopupID.PopupIdSkipSettingProvider:
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                            TextResources.Resources.TV_SID_SKIP_STEP_BROADCAST_NOT_AVAIL_SKIP,
                            TextResources.Resources.COM_SID_SKIP, TextResources.Resources.SID_CANCEL);
                        PopupBackEventCB = SkipProviderSetPopUpCB;
                        break;
                    case PopupID.PopupIdSkipSettingProviderForProvider:
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                            TextResources.Resources.TV_SID_SKIP_STEP_BROADCAST_NOT_AVAIL_SKIP,
                            TextResources.Resources.SID_OK, TextResources.Resources.SID_CANCEL);
                        PopupBackEventCB = SkipProviderSetPopUpCbForProvider;
                        break;
                    case PopupID.PopupIdZipCodeIsInvalidForProvider:
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                            TextResources.Resources.TV_SID_ZIP_CODE_INVALID_TRY_AGAIN,
                            TextResources.Resources.SID_OK);
                        PopupBackEventCB = WrongZipCodePopUpCbForProvider;
                        break;
                    // Any ID not listed above gets the generic server error with Return and Skip,
                    // handled like the other connection errors.
                    default:
                        popInfor = new PopupInfor(TextResources.Resources.SID_ERROR,
                            TextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH,
                            TextResources.Resources.COM_SID_RETURN, TextResources.Resources.COM_SID_SKIP);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;
                }
                // A new popup object is built on every call. This means each handler is subscribed
                // only once per popup, and the page state handed over earlier stays with the
                // previous popup.
                commonPopup = new CSSPPopup(popInfor, timeout, style);
                // The message is set again on the popup from the info. For the change-provider
                // popup this is the empty string, because its body is the text boxes.
                commonPopup.MessageText = popInfor.message;
                commonPopup.PopupBackEvent += PopupBackEventCB;

                // Keeps the earlier page callback when null is passed. This is what
                // SkipChgProviderPopUpCB and ChgProviderPopUpCB rely on when they pass the field
                // back in.
                if (PageBackEventCB != null)
                {
                    this.PageBackEventCB = PageBackEventCB;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles the invalid-zip popup in the provider flow. OK or a timeout skips to the next
        /// page, being hidden by other UI refreshes the page without focus, and the back key
        /// refreshes it with focus. Any other event type does nothing, but the popup is still
        /// hidden first.
        /// </summary>
        private void WrongZipCodePopUpCbForProvider(CSSPPopup popup, PopupBackData popupBackData)
        {
            try
            {
                Log.Err(string.Format("eventType:{0},focusedBtnIdx:{1}", popupBackData.eventType, popupBackData.nBtnIdx));
                commonPopup?.Hide();

                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.PopupTimeout:
                        PageBackEventCB?.Invoke(null, PageEvent.PageSkipNextPage);
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Handles the empty or invalid zip code popups. OK or a timeout asks the page to open the
        /// keyboard or number pad again so the user can re-enter the code. Hide and back events
        /// match the provider variant.
        /// </summary>
        private void WrongZipCodePopUpCB(CSSPPopup popup, PopupBackData popupBackData)
        {
            try
            {
                Log.Err(string.Format("eventType:{0},focusedBtnIdx:{1}", popupBackData.eventType, popupBackData.nBtnIdx));
                commonPopup?.Hide();

                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.PopupTimeout:
                        PageBackEventCB?.Invoke(null, PageEvent.PageShowImeOrNumpad);
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        
        /// <summary>
        /// Shared by all Return/Skip error popups. For a click or a timeout, the choice comes from
        /// which button had focus, not from the event type. So a timeout with focus on Return goes
        /// to the previous page, and any other focus terminates the app.
        /// </summary>
        private void ConnectNoServerPopUpCB(object o, PopupBackData popupBackData)
        {
            try
            {
                Log.Err(string.Format("eventType:{0},focusedBtnIdx:{1}", popupBackData.eventType, popupBackData.nBtnIdx));
                commonPopup?.Hide();
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        if (popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageGoPrePage);
                        }
                        else
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageTerminalApp);
                        }
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Handles the second question after the user declined to change provider. Yes records the
        /// "second_yes" method and goes to the next page. No shows the change-provider popup again
        /// in the basic bottom style, so the two popups can alternate until the user says yes.
        /// </summary>
        private void SkipChgProviderPopUpCB(object o, PopupBackData popupBackData)
        {
            try
            {
                Log.Err(string.Format("eventType:{0},focusedBtnIdx:{1}", popupBackData.eventType, popupBackData.nBtnIdx));
                commonPopup?.Hide();
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        if (popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            // The method string is written to the shared setting view info before
                            // the page event fires, so the page can read it while handling
                            // PageGoNextPage.
                            CommonData.curSettingViewInfo.strPopupMethod = "second_yes";
                            PageBackEventCB?.Invoke(null, PageEvent.PageGoNextPage);
                        }
                        else
                        {
                            // The page callback is passed back in unchanged. ShowPopup first hides
                            // this popup, which is already hidden, and then builds the new one.
                            ShowPopup(PopupID.PopupIdChangeProvider, PageBackEventCB, 30, "P_PopupBasicBottom_02");
                        }
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Handles the change-provider question. Yes resets the current setting view info, marks it
        /// "first_yes" and tells the page to cancel focus. No asks the follow-up skip question with
        /// the default timeout and style.
        /// </summary>
        private void ChgProviderPopUpCB(object o, PopupBackData popupBackData)
        {
            try
            {
                Log.Err(string.Format("eventType:{0},focusedBtnIdx:{1}", popupBackData.eventType, popupBackData.nBtnIdx));
                commonPopup?.Hide();
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        if (popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            // The reset runs before the mark is written, so the mark is set on the
                            // freshly reset info.
                            CommonData.curSettingViewInfo.Reset();
                            CommonData.curSettingViewInfo.strPopupMethod = "first_yes";
                            PageBackEventCB?.Invoke(null, PageEvent.PageCancelFocus);
                        }
                        else
                        {
                            ShowPopup(PopupID.PopupIdSkipChangeProvider, PageBackEventCB);
                        }
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Handles the skip-setup question in the provider flow. OK skips to the next page, and
        /// Cancel, or any other focused button, refreshes the page with focus.
        /// </summary>
        private void SkipProviderSetPopUpCbForProvider(object o, PopupBackData popupBackData)
        {
            try
            {
                Log.Err(string.Format("eventType:{0},focusedBtnIdx:{1}", popupBackData.eventType, popupBackData.nBtnIdx));
                commonPopup?.Hide();
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        if (popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageSkipNextPage);
                        }
                        else
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        }
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Handles the skip-setup question outside the provider flow. Skip sends a KPI event, flags
        /// the zip code for clearing and moves to the next page. Cancel only refreshes with focus.
        /// </summary>
        private void SkipProviderSetPopUpCB(object o, PopupBackData popupBackData)
        {
            try
            {
                Log.Err(string.Format("eventType:{0},focusedBtnIdx:{1}", popupBackData.eventType, popupBackData.nBtnIdx));
                commonPopup?.Hide();
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        if (popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            // The KPI event is sent only on the Skip path, before the shared state
                            // changes and before the page is told to move on.
                            CSSPKPILog.Instance.SendKpiEvent028Log("No service", "skip");
                            // The flag is stored in the shared setting view info. Setting it
                            // before the page event means the page can act on it when it handles
                            // PageGoNextPage.
                            CommonData.curSettingViewInfo.bClrZipCode = true;
                            PageBackEventCB?.Invoke(null, PageEvent.PageGoNextPage);
                        }
                        else
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        }
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
    }
}
