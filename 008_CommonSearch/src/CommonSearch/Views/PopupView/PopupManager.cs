/*
 * Keeps at most one popup on screen over a shared dimmed background and reacts to the buttons
 * pressed in those popups. CreatePopup records the requested type and closes any popup already
 * open. It then saves the focused view, builds the background with CreateBg and fills a JsonData
 * bundle with titles, messages and button texts. The bundle goes either to a plugin wrapper
 * (network error, message box, PIN, game PIN) or to a PopupBaseView subclass. Every popup is given
 * PopupHideCallback, which removes the background via RemoveBg, restores focus and clears
 * currentPopupType so the next popup can be created. Button clicks arrive through EventMediator in
 * OnMsgBoxButtonClicked, which launches apps, clears recent data or triggers exit according to the
 * popup type and button index.
 */
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using System.Collections.Generic;
using LitJson;
using System;
using Tizen.TV.Service.Flux;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// only one dialog showing base on SAF flux.
    /// if a dialog is created, before close it whatever state,
    /// it is not allow to create another dialog, which is refused.
    /// </summary>
    internal class PopupManager
    {
        /// <summary>
        /// Shared instance; initialising it runs the constructor, which registers the button-click
        /// handler with EventMediator.
        /// </summary>
        public static readonly PopupManager Instance = new PopupManager();

        /// <summary>
        /// Set true after each successful show in CreatePopup and reset to false only in RemoveBg,
        /// so it stays true until the background is removed.
        /// </summary>
        public bool isPopupCreated = false; // if a dialog is created.

        /// <summary>
        /// Assigned only for bix_debug_popup and setting_popup; the plugin-backed popup types never
        /// set it, and RemoveBg drops it.
        /// </summary>
        private PopupBaseView currentPopup = null;
        /// <summary>
        /// Type of the popup now on screen. CreatePopup uses it to refuse a repeat request,
        /// HideCurrentPopup uses it to choose how to close the popup, and PopupHideCallback clears
        /// it.
        /// </summary>
        public string currentPopupType = "";
        private string popupType = "";
        /// <summary>
        /// Created lazily by CreateBg and passed to every popup as its parent layout; RemoveBg
        /// disposes it and sets it back to null.
        /// </summary>
        private RootLayout popupBgLayout = null; // bg for all dialog
        /// <summary>
        /// Focus owner captured when a popup is created and handed back to FocusManager when the
        /// popup hides.
        /// </summary>
        private FluxView lastFocusedView = null;

        /// <summary>
        /// Constructor, register the event: COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED
        /// </summary>
        public PopupManager()
        {
            // Remove runs before On, so a handler left by an earlier construction is taken off
            // before this one is added; the handler is static and does not depend on which
            // instance registered it.
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, OnMsgBoxButtonClicked);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, OnMsgBoxButtonClicked);
        }

        /// <summary>
        /// Static, so it works only through singletons and events and never touches this instance's
        /// fields.
        /// </summary>
        private static void OnMsgBoxButtonClicked(object obj)
        {
            SearchLogger.Log(" ");

            // The payload must be a MsgBoxEvent; a payload of any other type makes this cast
            // throw.
            PopupBaseView.MsgBoxEvent msgBoxEvent = (PopupBaseView.MsgBoxEvent)obj;
            SearchLogger.Log("type = " + msgBoxEvent.msgBoxType + ", FocusButtonIndex = " + msgBoxEvent.buttonIndex);


            // Index 0 selects a per-type action; types without a case here are ignored.
            if (msgBoxEvent.buttonIndex == 0)
            {
                switch (msgBoxEvent.msgBoxType)
                {
                    case "ask_check_terms_condition":
                        {
                            SearchLogger.Log("-----launch wizard");
                            // Key/value pairs passed to the launched app; "launcher" carries the
                            // name returned by GetSearchAllAppName.
                            Dictionary<string, string> buntleObj = new Dictionary<string, string>();
                            buntleObj.Add("type", "SMARTHUB_SETUP");
                            buntleObj.Add("launcher", CommonFunction.GetSearchAllAppName());
                            FunctionProvider.Instance.LaunchAppWithAul("org.tizen.wizard", buntleObj);
                            break;
                        }
                    case "ask_check_network":
                        {
                            // msgBoxEvent.param is expected to be JSON holding a userParam member,
                            // which tells a Wi-Fi connect failure apart from other network errors.
                            var param = SafeJson.Parse(msgBoxEvent.param);
                            string paramStr = param["userParam"].ToString();
                            if (string.Equals(paramStr, "wifi_connect_error"))
                            {
                                SearchLogger.Log("Select Wifi Connect button");
                                // The result is cast to int, and only 0 is treated as success. Any
                                // other value launches nothing and leaves the user where they
                                // were.
                                int ret = (int)NetworkUtilPluginWrapper.Instance.ConnectWifi();
                                if (ret == 0)
                                {
                                    FunctionProvider.Instance.LaunchAppWithAul("org.tizen.smarthub-connection-test", null);
                                }
                            }
                            else
                            {
                                SearchLogger.Log("-----launch smarthub-connection-test");
                                // Network errors other than the Wi-Fi case go straight to the
                                // connection test app, without trying to connect first.
                                FunctionProvider.Instance.LaunchAppWithAul("org.tizen.smarthub-connection-test", null);
                            }
                            break;
                        }

                    case "ask_clear_all_recent_searches_popup":
                        {
                            // clear all recent search keyword
                            RecentKeywordCollection.Instance.ClearAllKeyword();
                            // The data is cleared before the refresh event fires, so the recent
                            // keyword view reads the emptied collection.
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, "DELETE_BUTTON");
                            break;
                        }
                    case "ask_clear_all_recent_selections_popup":
                        {
                            // clear all recent search selection
                            RecentSearchSelectionCollection.Instance.ClearAllData();
                            // Same clear-then-refresh order as the keyword case above, this time
                            // for the recent selection view.
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, 20001);
                            break;
                        }
                    // Both server error popups have a single button, and pressing it exits common
                    // search.
                    case "server_return_error":
                    case "recoverable_server_error Popup":
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                            break;
                        }
                    default:
                        break;
                }
            }
            else if (msgBoxEvent.buttonIndex == 1)
            {
                // Index 1 exits only for the network and terms popups. The clear-all popups take
                // no action here for that index.
                if (msgBoxEvent.msgBoxType == "ask_check_network"
                    || msgBoxEvent.msgBoxType == "ask_check_terms_condition")
                {
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                }
            }
            else if (msgBoxEvent.buttonIndex == -1)
            {
                // Index -1 is only logged, and only for the network popup.
                if (msgBoxEvent.msgBoxType == "ask_check_network")
                {
                    SearchLogger.Log("network popup hiden!");
                }
            }
        }

        /// <summary>
        /// create popup by popup type
        /// </summary>
        /// <param name="popupType">popup type string</param>
        public void CreatePopup(string popupType, string arg = "")
        {
            // While the detail view is shown the request is dropped before any field changes, so
            // no popup type, focus or background is recorded.
            if (StateMachine.DetailViewState.isShown)
            {
                SearchLogger.Log("detail dll is shown, no create popup, return");
                return;
            }
            SearchLogger.Log("popup Type = " + popupType);

            //If versionPopup is shown directly,common search version cannot be displayed.
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());

            this.popupType = popupType;
            // The popupType field is written before this check. A repeat request for the type
            // already shown returns here, for example two calls with "pippopup" leave the first
            // PIN popup in place. The type stays blocked until PopupHideCallback clears
            // currentPopupType.
            if (popupType == currentPopupType)
            {
                SearchLogger.Log("no need create same popup, return");
                return;
            }
            // A popup of a different type is closed first. HideCurrentPopup picks its closing path
            // from currentPopupType, which still holds the old type because the new one is stored
            // only further down.
            if (isPopupCreated)
            {
                SearchLogger.Log("hide current popup first, then create new");
                HideCurrentPopup();
            }

            // The on-screen keyboard is hidden before the popup is built.
            if (StateMachine.EntryViewState.isIMEShown)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, null);
            }
            //Root popup may closes on entering from slienced/background app-launcher while listening utterance
            if (StateMachine.EnterPointState.launchFromVIF && StateMachine.VIFState.isPlayUtterance)
            {
                SearchLogger.Log("launchFromVIF is true && isPlayUtterance is true, show popup");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW, null);
                Tizen.NUI.Window.Instance.Activate();
            }

            // Stored after the old popup is hidden, so a hide callback that runs during
            // HideCurrentPopup clears the old value and not this one.
            currentPopupType = popupType;

            // Captured before the popup takes focus; PopupHideCallback restores it, or sends focus
            // to the entry view when it is null.
            lastFocusedView = SAFFocusMgr.GetInstance().GetFocus();
            if (lastFocusedView != null)
            {
                SearchLogger.Log("lastFocusedView = " + lastFocusedView +
                    " lastFocusedView.Name = " + lastFocusedView.Name);
            }


            // create or use existing default layer
            _ = CreateBg();

            // Each plugin-backed case shows its popup, sets isPopupCreated and returns. Only
            // bix_debug_popup and setting_popup break out to the shared PopupBaseView path at the
            // end, and an unknown type reaches that path with no new view assigned.
            JsonData buntleObj = new JsonData();
            switch (popupType)
            {
                case "ask_check_network":
                    {
                        // The network error popup receives no bundle, only the type, background
                        // layout and hide callback.
                        NetErrorPopupPluginWrapper.Instance.ShowNetworkErrorPopup(popupType, popupBgLayout, PopupHideCallback,
                                                                            null, "");
                        isPopupCreated = true;
                        return;
                    }
                case "ask_check_terms_condition":
                    {
                        // A two-button message box with focus set by INDEX_ZERO; button0Text and
                        // button1Text label the buttons, and clicks are handled by index in
                        // OnMsgBoxButtonClicked.
                        buntleObj["popupType"] = "ask_check_terms_condition";
                        buntleObj["title"] = TextResources.Resources.COM_TV_TERMS_AND_CONDITIONS;
                        buntleObj["message"] = TextResources.Resources.TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW;
                        buntleObj["buttonNum"] = CommonDefine.Popup.NUM_TWO;
                        buntleObj["defaultFocus"] = CommonDefine.Popup.INDEX_ZERO;
                        buntleObj["button0Text"] = TextResources.Resources.COM_STR_SETUP;
                        buntleObj["button1Text"] = TextResources.Resources.COM_TV_SID_CANCEL;

                        MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, buntleObj, popupBgLayout, PopupHideCallback, "");
                        isPopupCreated = true;
                        return;
                    }
                case "app_sync_not_completed":
                    {
                        // A single-button information box. OnMsgBoxButtonClicked has no case for
                        // this type, so pressing OK triggers nothing beyond the popup's own
                        // handling.
                        buntleObj["popupType"] = "app_sync_not_completed";
                        buntleObj["title"] = TextResources.Resources.COM_SID_INFORMATION_M_INFO;
                        buntleObj["message"] = TextResources.Resources.COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB;
                        buntleObj["buttonNum"] = CommonDefine.Popup.NUM_ONE;
                        buntleObj["defaultFocus"] = CommonDefine.Popup.INDEX_ZERO;
                        buntleObj["button0Text"] = TextResources.Resources.COM_SID_OK;
                        MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, buntleObj, popupBgLayout, PopupHideCallback, "");
                        isPopupCreated = true;
                        return;
                    }
                case "server_return_error":
                    {
                        buntleObj["popupType"] = "server_return_error";
                        buntleObj["title"] = TextResources.Resources.COM_SID_ERROR_KR_ERROR;
                        // arg is inserted into the maintenance message, and this is the only type
                        // that uses arg. When the caller omits it, the default "" is passed.
                        buntleObj["message"] = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE, arg, null);
                        buntleObj["buttonNum"] = CommonDefine.Popup.NUM_ONE;
                        buntleObj["defaultFocus"] = CommonDefine.Popup.INDEX_ZERO;
                        buntleObj["button0Text"] = TextResources.Resources.COM_SID_OK;
                        MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, buntleObj, popupBgLayout, PopupHideCallback, "");
                        isPopupCreated = true;
                        return;
                    }
                case "recoverable_server_error Popup":
                    {
                        buntleObj["popupType"] = "recoverable_server_error Popup";
                        buntleObj["title"] = TextResources.Resources.COM_SID_ERROR_KR_ERROR;
                        // Same single-button layout as the maintenance error, but with a fixed
                        // message and no inserted argument.
                        buntleObj["message"] = TextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH;
                        buntleObj["buttonNum"] = CommonDefine.Popup.NUM_ONE;
                        buntleObj["defaultFocus"] = CommonDefine.Popup.INDEX_ZERO;
                        buntleObj["button0Text"] = TextResources.Resources.COM_SID_OK;
                        MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, buntleObj, popupBgLayout, PopupHideCallback, "");
                        isPopupCreated = true;
                        return;
                    }
                case "search_version_popup":
                    {
                        buntleObj["popupType"] = "search_version_popup";
                        // The title is a fixed string, and the message is the version string also
                        // logged at the start of CreatePopup.
                        buntleObj["title"] = "Search Version";
                        buntleObj["message"] = FunctionProvider.Instance.GetCommonSearchVer();
                        buntleObj["buttonNum"] = CommonDefine.Popup.NUM_ONE;
                        buntleObj["defaultFocus"] = CommonDefine.Popup.INDEX_ZERO;
                        buntleObj["button0Text"] = TextResources.Resources.COM_SID_OK;
                        MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, buntleObj, popupBgLayout, PopupHideCallback, "");
                        isPopupCreated = true;
                        return;
                    }
                case "pippopup":
                    {
                        string message = TextResources.Resources.COM_ENTER_YOUR_PIN;
                        // When GetPinCode returns "0000", the prompt becomes the variant with
                        // "0000" inserted. Otherwise the plain PIN prompt is used.
                        if (FunctionProvider.Instance.GetPinCode() == "0000")
                        {
                            message = CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_ENTER_PIN_DEFAULT_PIN, "0000", null);
                        }
                        buntleObj["popupType"] = "pippopup";
                        buntleObj["title"] = TextResources.Resources.COM_SID_PIN;
                        buntleObj["ThemeCustomAreaColorChip"] = "CC_BG200";
                        buntleObj["message"] = message;
                        buntleObj["buttonText"] = TextResources.Resources.COM_TV_SID_CANCEL;
                        buntleObj["pinCode"] = FunctionProvider.Instance.GetPinCode();
                        // The same bundle is stored on the wrapper's param before ShowPinPopup
                        // runs, and it includes the stored PIN code under "pinCode".
                        PinPopupPluginWrapper.Instance.param = buntleObj;
                        PinPopupPluginWrapper.Instance.ShowPinPopup(buntleObj, popupBgLayout, PopupHideCallback, "");
                        isPopupCreated = true;
                        return;
                    }
                case "game_pinpopup":
                    {
                        // The game PIN popup receives only its type in the bundle, and the bundle
                        // is stored on the wrapper's param before showing.
                        buntleObj["popupType"] = "game_pinpopup";
                        GHPinpopupPluginWrapper.Instance.param = buntleObj;
                        GHPinpopupPluginWrapper.Instance.ShowPinPopup(buntleObj, popupBgLayout, PopupHideCallback, "");
                        isPopupCreated = true;
                        return;
                    }
                case "bix_debug_popup":
                    {
                        // These keys are read by BixbyDebugPopup when ShowPopup is called at the
                        // end of CreatePopup, not by a plugin wrapper.
                        buntleObj["type"] = "bix_debug_popup";
                        buntleObj["title"] = "Bixby Debug";
                        buntleObj["message"] = "";
                        buntleObj["button1Text"] = TextResources.Resources.COM_SID_OK;
                        currentPopup = new BixbyDebugPopup();
                        break;
                    }
                case "ask_clear_all_recent_searches_popup":
                    {
                        buntleObj["popupType"] = "ask_clear_all_recent_searches_popup";
                        buntleObj["title"] = TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL;
                        // Both clear-all confirmations use the preset layout and two buttons.
                        // OnMsgBoxButtonClicked clears the data only when index 0 is pressed.
                        buntleObj["preset"] = "P_PopupSmallBottom_01";
                        buntleObj["message"] = TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_CLEAR_YOUR_RECENT_SEARCHES_FROM_YOUR_SCREEN;
                        buntleObj["buttonNum"] = CommonDefine.Popup.NUM_TWO;
                        buntleObj["defaultFocus"] = CommonDefine.Popup.INDEX_ZERO;
                        buntleObj["button0Text"] = TextResources.Resources.TV_SID_CLEAR_KR_DELETE;
                        buntleObj["button1Text"] = TextResources.Resources.COM_TV_SID_CANCEL;

                        MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, buntleObj, popupBgLayout, PopupHideCallback, "");
                        isPopupCreated = true;
                        return;
                    }
                case "ask_clear_all_recent_selections_popup":
                    {
                        buntleObj["popupType"] = "ask_clear_all_recent_selections_popup";
                        buntleObj["title"] = TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL;
                        buntleObj["preset"] = "P_PopupSmallBottom_01";
                        buntleObj["message"] = TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_CLEAR_RECENTLY_VIEWED_ITEMS_FROM_YOUR_SCREEN;
                        buntleObj["buttonNum"] = CommonDefine.Popup.NUM_TWO;
                        buntleObj["defaultFocus"] = CommonDefine.Popup.INDEX_ZERO;
                        buntleObj["button0Text"] = TextResources.Resources.TV_SID_CLEAR_KR_DELETE;
                        buntleObj["button1Text"] = TextResources.Resources.COM_TV_SID_CANCEL;

                        MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, buntleObj, popupBgLayout, PopupHideCallback, "");
                        isPopupCreated = true;
                        return;
                    }
                case "setting_popup":
                    {
                        // The settings popup receives the empty bundle built above.
                        currentPopup = new SettingsPopup();
                        break;
                    }
                default:
                    break;
            }

            // Shared path for PopupBaseView subclasses; the flag is set only when a view was
            // actually assigned.
            if (currentPopup != null)
            {
                currentPopup.ShowPopup(buntleObj, popupBgLayout, PopupHideCallback);
                isPopupCreated = true;
            }
        }

        /// <summary>
        /// callback for pop hide
        /// </summary>
        private void PopupHideCallback()
        {
            // Every popup type calls this when it hides. RemoveBg runs first, which also resets
            // isPopupCreated. Focus is restored next, and currentPopupType is cleared last so the
            // same type can be requested again.
            SearchLogger.Log("");

            RemoveBg();

            if (lastFocusedView != null)
            {
                SearchLogger.Log("lastFocusedView = " + lastFocusedView +
                    " lastFocusedView.Name = " + lastFocusedView.Name);
                // lastFocusedView is cleared after use, so a later hide does not refocus a view
                // saved for an earlier popup.
                _ = FocusManager.Instance.SetCurrentFocusView(lastFocusedView);
                lastFocusedView = null;
            }
            else
            {
                SearchLogger.Log("trigger COMMONSEARCH_SET_FOUCS_TO_ENTRY");
                // When no focus was saved, the entry view is asked to take focus through an event.
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, null);
            }

            currentPopupType = "";
        }

        /// <summary>
        /// create default background layout
        /// </summary>
        /// <returns></returns>
        public RootLayout CreateBg()
        {
            // Reuses the existing background when one is present, so repeated calls build only one
            // layout until RemoveBg discards it.
            SearchLogger.Log("begin");

            if (popupBgLayout == null)
            {
                //Crate new default layer 
                SearchLogger.Log("create popup bg view");
                // Built on the window's default layer with a dim background chip and centred
                // content. It is then raised to the top so it sits above the current views and
                // receives key events for BgViewKeyEventHandler.
                popupBgLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.RootFlexLayout)
                {
                    Name = "popupBgLayout",
                    ThemeBackgroundColorChip = "CC_Dim50"
                };
                popupBgLayout.LayoutParam.Align = Aligns.Center;
                popupBgLayout.KeyEvent += BgViewKeyEventHandler;
                popupBgLayout.RaiseToTop();
            }

            return popupBgLayout;
        }

        /// <summary>
        /// remove bg, rest flags
        /// </summary>
        public void RemoveBg()
        {
            // The key handler is detached before the layout is removed and disposed. The field is
            // then set to null so the next CreateBg builds a fresh layout.
            SearchLogger.Log("begin");

            if (popupBgLayout != null)
            {
                popupBgLayout.KeyEvent -= BgViewKeyEventHandler;
                Window.Instance.GetDefaultLayer().Remove(popupBgLayout);
                popupBgLayout.Dispose();
                popupBgLayout = null;
            }
            // Reset even when no background exists, and currentPopup is dropped without calling
            // HidePopup on it.
            isPopupCreated = false;

            if (currentPopup != null)
            {
                currentPopup = null;
            }
        }

        /// <summary>
        /// Consumes every Back key-down by returning true, whether or not a PopupBaseView was
        /// hidden. Other keys and key-up events return false and pass on.
        /// </summary>
        private bool BgViewKeyEventHandler(object source, View.KeyEventArgs e)
        {

            SearchLogger.Log("e.Key.State = " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName = " + e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                SearchLogger.Log("Return press");
                if (currentPopup != null)
                {
                    // Only PopupBaseView popups are closed here, because plugin-backed popups
                    // never set currentPopup.
                    currentPopup.HidePopup();
                    currentPopup = null;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// try to close current dialog
        /// </summary>
        public void HideCurrentPopup()
        {
            // Closes the popup by the type recorded in currentPopupType but leaves that type,
            // isPopupCreated and the background alone; those are reset through PopupHideCallback.
            SearchLogger.Log("currentPopupType = " + currentPopupType);
            switch (currentPopupType)
            {
                case "ask_check_network":
                    NetErrorPopupPluginWrapper.Instance.HideView();
                    break;
                // The seven message-box types share one wrapper, so they all close through the
                // same HideView call.
                case "ask_check_terms_condition":
                case "app_sync_not_completed":
                case "server_return_error":
                case "recoverable_server_error Popup":
                case "search_version_popup":
                case "ask_clear_all_recent_searches_popup":
                case "ask_clear_all_recent_selections_popup":
                    MsgBoxPluginWrapper.Instance.HideView();
                    break;
                case "game_pinpopup":
                    GHPinpopupPluginWrapper.Instance.HideView();
                    break;
                case "pippopup":
                    PinPopupPluginWrapper.Instance.HideView();
                    break;
                default:
                    // The default path covers bix_debug_popup and setting_popup, which are held in
                    // currentPopup. For an empty or unknown type with no view held, nothing
                    // happens.
                    if (currentPopup != null)
                    {
                        currentPopup.HidePopup();
                        currentPopup = null;
                    }
                    break;
            }
        }
    }
}
