/*
 * Shows IoT devices as a numbered list and accepts voice commands that pick a device by number or
 * turn pages. The constructor subscribes to the voice events, builds IOTModel entries numbered
 * from 1, publishes their ids and titles as JSON through IOTUiData, and watches the voice app
 * status vconf key. It then tells the voice client the list is shown and sets bIsIoTViewExisted.
 * Dispose reverses each of these steps before the base teardown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LitJson;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using TextResources;

namespace Tizen.TV.Service.CNCapsule {
    internal class IotView : HorizontalListView {

        public IotView(Layout parentView) : base(parentView, CommonDefine.ListType.IOT) {
            Logger.Log("");
            EventMediator.ListenEvent(Events.IOT_VOICE_SELECTION, VoiceSelection);
            EventMediator.ListenEvent(Events.IOT_VOICE_NAVIGATION, VoiceNavigation);
            SetListData();
            Logger.I("start");
            Vconf.NotifyKeyChanged("db/voice-app/voice_app_status", OnUpDateVoiceAppState, IntPtr.Zero);
            Logger.I("end");

            MessagePortManager.Instance.SendMsgToVCClientForIoT("IOT Device show Finished");

            DataManager.Instance.bIsIoTViewExisted = true;
        }


        protected override void SetListData() {
            var jsonData = new JsonData();
            for (var i = 0; i < items.Count; i++) {
                var iotItem = (Dictionary<string, string>)items[i];
                // Ids start at 1, so the numbers a user speaks match the displayed order.
                dataList[0].Add(new IOTModel(iotItem["text"], iotItem["text1"], iotItem["icon"], i + 1));

                // Example: two items build {"tabData":[{"id":1,"title":A},{"id":2,"title":B}]}.
                var itemNode = new JsonData {
                    ["id"] = i + 1, ["title"] = iotItem["text"]
                };
                jsonData.Add(itemNode);
            }

            var dataNode = new JsonData {
                ["tabData"] = jsonData
            };
            IOTUiData.Instance.SetUiData(dataNode.ToString());
            base.SetListData();
        }

        private void OnUpDateVoiceAppState(IntPtr node, IntPtr userData) {
            Logger.Log("change vconf start.");
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string changedKey = Vconf.KeynodeGetName(ref keyNode);
            Logger.Log("changed name : " + changedKey);
            Logger.Log(keyNode.intValue.ToString());
            
            // A value of 0 hides the result index; any other value restarts exitTimer and shows
            // it.
            if (keyNode.intValue == 0) {
                EventMediator.TriggerEvent(Events.IOT_SHOW_RESULT_INDEX, false);
            }
            else
            {
                exitTimer.Start();
                EventMediator.TriggerEvent(Events.IOT_SHOW_RESULT_INDEX, true);
            }
            Logger.Log("change vconf end.");
        }

        public override void Dispose() {
            Logger.Log("");
            MessagePortManager.Instance.SendMsgToVCClientForIoT("IOT Device show disposed");

            DataManager.Instance.bIsIoTViewExisted = false;

            EventMediator.UnListenEvent(Events.IOT_VOICE_SELECTION, VoiceSelection);
            EventMediator.UnListenEvent(Events.IOT_VOICE_NAVIGATION, VoiceNavigation);
            Vconf.IgnoreKeyChanged("db/voice-app/voice_app_status", OnUpDateVoiceAppState);
            base.Dispose();
        }

        public void VoiceSelection(object o) {
            Logger.Log("-----start");
            if (o == null)
                return;

            DataManager.Instance.bVIFOff = true;
            var action = o as string;
            Logger.Log("action : " + action);
            var targetItemIndex = -1;
            // A spoken "3" becomes index 2. A string that is not a number makes Int32.Parse throw.
            targetItemIndex = Int32.Parse(action, TextResources.TextResources.Resources.Culture) - 1;
            // The index is checked against the bridge's item count in group 0. An out-of-range
            // index shows a toast and clears bVIFOff again.
            if (targetItemIndex < 0 || listView.GetBridge() == null || targetItemIndex >= listView.GetBridge()?.GetItemCount(0)) {
                Logger.E(
                    "----- error !!! targetItemIndex < 0 || targetItemIndex >= resultsList[curListIndex].GetBridge().GetItemCount(0) !!! return !!!");
                ViewManager.Instance.ShowToastView(
                    TextResources.TextResources.Resources.TV_SID_CHI_HOME_CDSEP_NUM_NOT_SELECTION_RANGE);
                DataManager.Instance.bVIFOff = false;
                return;
            }

            // Uses the same send-then-exit path as a click in the base view.
            var itemDictHBLSI = (Dictionary<string, string>)HorizontalListViewPresenter.Instance.ListItems[targetItemIndex];
            MessagePortManager.Instance.SendItemSelectedCmd(HorizontalListViewPresenter.Instance.actionId, HorizontalListViewPresenter.Instance.domain, itemDictHBLSI["index"]);
            skipEndTTSEvent = true;
            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
            Logger.Log("-----end");
        }

        public void VoiceNavigation(object o) {
            Logger.Log("-----start");
            if (o == null)
                return;

            DataManager.Instance.bVIFOff = true;
            var action = o as string;
            Logger.Log("action : " + action);

            // Actions other than these two page commands only reach the end log.
            switch (action) {
                case "PreviousPageCommand":
                    MovePreviousPage();
                    return;
                case "NextPageCommand":
                    MoveNextPage();
                    return;
            }
            Logger.Log("-----end");
        }
    }
}
