/*
 * Routes popup requests to the matching view. ShowPopup rejects types not strictly between NONE
 * and MAX, and any call before Init. It then closes whatever popup it recorded as shown, and sends
 * PinPopup and CSFUpdatePopup to their own views while every other type goes to the message box
 * wrapper.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.Service.AppLaunchPlugin.LaunchPluginDefines;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class LaunchPluginPopupController
    {
        private PopupType currentPopupType = PopupType.NONE;
        /// <summary>
        /// True from ShowPopup until HideBasicPopup or a view's HidePopup call clears it.
        /// </summary>
        bool bIsBasicPopupShow = false;
        bool bInit = false;
        public static LaunchPluginPopupController Instance = new LaunchPluginPopupController();

        public void Init()
        {
            bInit = true;
        }

        public void ShowPopup(PopupType type, JObject param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log("type = " + type + " ,binit = " + bInit);
            // Example: PopupType.NONE and PopupType.MAX themselves are both rejected.
            if (type <= PopupType.NONE || type >= PopupType.MAX || false == bInit)
            {
                LaunchPluginLogger.Log("Error: type not support or PopupController no init! ");
                return;
            }

            // The previous popup is closed before the flag is set again for the new one.
            HideBasicPopup();
            bIsBasicPopupShow = true;
            currentPopupType = type;

            if (type == PopupType.PinPopup)
            {
                ShowPinPopup(param, cb);
                return;
            }
            else if (type == PopupType.CSFUpdatePopup)
            {
                ShowCSFNeedUpdatePopup(param, cb);
                return;
            }

            ShowCommonPopup(type, param, cb);
        }

        private void ShowCommonPopup(PopupType type, JObject param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log();
            MsgBoxPluginWrapper.Instance.ShowMsgBox(type, LaunchPluginCommonUtils.GetLastFocusWgt(), param, cb);
        }

        private void ShowPinPopup(JObject param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log();
            LaunchPluginPinPopup.Instance.CreatePinPopup(param, cb);
        }

        private void ShowCSFNeedUpdatePopup(JObject param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log();
            CSFUpdatePopupView.Instance.CreateUpdatePopup(param, cb);
        }

        public void HideBasicPopup()
        {
            LaunchPluginLogger.Log("bIsBasicPopupShow = " + bIsBasicPopupShow);
            // When set, all four popup kinds are hidden, because the flag does not record which
            // one is showing.
            if (bIsBasicPopupShow)
            {
                LaunchPluginToastPopupView.Instance.HideView();
                MsgBoxPluginWrapper.Instance.HideView();
                LaunchPluginPinPopup.Instance.HideView();
                CSFUpdatePopupView.Instance.HideView();
                bIsBasicPopupShow = false;
            }
        }
        /// <summary>
        /// Called by views as they close so the next ShowPopup skips the hide pass.
        /// </summary>
        public void HidePopup()
        {
            bIsBasicPopupShow = false;
        }
    }
}
