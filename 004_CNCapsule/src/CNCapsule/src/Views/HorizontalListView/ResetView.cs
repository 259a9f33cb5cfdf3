/*
 * Lists reset options. Each presenter item's "text" becomes a ResetModel in the single group
 * before the base SetListData builds the bridge.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule {
    class ResetView : HorizontalListView {
        public ResetView(Layout parentView) : base(parentView, CommonDefine.ListType.RESET) {
            Logger.Log("");
            SetListData();
        }

        protected override void SetListData() {
            for (int i = 0; i < items.Count; i++) {
                var item = (Dictionary<string, string>)items[i];
                dataList[0].Add(new ResetModel(item["text"]));
            }
            base.SetListData();
        }
    }
}
