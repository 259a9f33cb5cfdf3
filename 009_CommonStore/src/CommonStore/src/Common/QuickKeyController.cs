/*
 * Watches remote key presses for hidden codes and opens a debug or info popup when one is typed.
 * Init fills the code list and the shortest and longest code lengths, and must run before
 * ProcessKey. ProcessKey appends each accepted key name to a shared buffer while the gap between
 * presses stays within 1000 ms. Once the buffer is long enough, it searches the buffer for any
 * code. On a match it clears the buffer and hands that code's list index to HandleQuickKey.
 */
using System.Linq;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Hidden remote-key codes: digits typed quickly (within a second each) open the debug popups.
    /// </summary>
    public static class QuickKeyController
    {
        /// <summary>
        /// Codes are matched by position: each entry's index is the case number used in
        /// HandleQuickKey, so Init's order of adds and that switch must change together.
        /// </summary>
        private static List<string> quickKeyList = new List<string>();
        private static uint lastKeyTime = 0;
        private static string keyBuff = "";
        /// <summary>
        /// These start high and low so that the first Min and Max in Init take the real code
        /// lengths; with the four codes they become 5 and 36.
        /// </summary>
        private static int nMinLen = 100;
        private static int nMaxLen = 0;

        /// <summary>
        /// Key names that may extend a sequence; any other key restarts the buffer.
        /// </summary>
        private static readonly string[] numberKeyArr =
        {
            "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "XF86Info", "XF86AudioRewind", "XF86AudioNext", "XF86AudioPause", "XF86AudioPlay", "XF86AudioStop"
        };

        public static void Init()
        {
            AppsLogger.Log("");
            lastKeyTime = 0;
            keyBuff = "";
            quickKeyList.Clear();
            quickKeyList.Add("12321");    // version of the Store
            quickKeyList.Add("20200706"); // developer mode settings
            quickKeyList.Add("54321");    // Smart Hub information
            quickKeyList.Add("XF86InfoXF86AudioRewindXF86AudioNext"); // beta-test activation code (heard on the Settings page)
            foreach (string key in quickKeyList)
            {
                nMinLen = global::System.Math.Min(nMinLen, key.Length);
                nMaxLen = global::System.Math.Max(nMaxLen, key.Length);
            }
        }

        public static bool ProcessKey(string keyName, uint keyTime)
        {
            // A first press, a gap over 1000 ms, or a key outside numberKeyArr restarts the buffer
            // with this key's name. Because keyTime is unsigned, a time earlier than lastKeyTime
            // wraps to a very large gap and also restarts.
            if (lastKeyTime == 0 || (keyTime - lastKeyTime) > 1000 || numberKeyArr.All(item => item != keyName))
            {
                lastKeyTime = keyTime;
                keyBuff = keyName;
                return false;
            }
            lastKeyTime = keyTime;
            keyBuff += keyName;
            // Typing 1, 2, 3, 2, 1 half a second apart builds "12321"; at length 5 (nMinLen) it
            // matches entry 0. IndexOf finds a code anywhere in the buffer, so "912321" also
            // matches.
            if (keyBuff.Length >= nMinLen)
            {
                for (int i = 0; i < quickKeyList.Count; i++)
                {
                    if (keyBuff.IndexOf(quickKeyList[i]) != -1)
                    {
                        lastKeyTime = 0;
                        keyBuff = "";
                        HandleQuickKey(i);
                        return true;
                    }
                }
                // A buffer longer than the longest code (36) with no match is dropped, so it
                // cannot grow without limit.
                if (keyBuff.Length > nMaxLen)
                {
                    lastKeyTime = 0;
                    keyBuff = "";
                }
            }
            AppsLogger.Log("keyBuff = " + keyBuff);
            return false;
        }

        private static void HandleQuickKey(int index)
        {
            AppsLogger.Log("index = " + index, AppsLogger.LogLevel.LOG_ERROR);
            JsonData data = new JsonData();
            // Cases 0 to 3 follow the order of quickKeyList. Case 3 raises an event instead of
            // opening a popup, and any other index does nothing.
            switch (index)
            {
                case 0:
                    data["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeStoreVersion;
                    PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, StoreFocusController.GetCurrentFocus(), data);
                    break;
                case 1:
                    PopupController.ShowPopup(CommonDefines.PopupType.DeveloperPopup, StoreFocusController.GetCurrentFocus());
                    break;
                case 2:
                    data["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView;
                    PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, StoreFocusController.GetCurrentFocus(), data);
                    break;
                case 3:
                    EventMediator.Trigger(CommonDefines.EVENT_DISPLAY_ACTIVATION_POPUP, null);
                    break;
            }
        }
    }

    /// <summary>
    /// Focus groups of the settings option list.
    /// </summary>
    public enum SettingOptionGroupType
    {
        GroupMain = 0,
        GroupMenu = 1,
    }
}
