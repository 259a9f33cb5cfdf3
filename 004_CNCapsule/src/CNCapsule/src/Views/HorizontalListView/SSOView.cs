/*
 * Lists SSO choices. Each presenter item's "text", "selected" and "icon" entries build an SSOModel
 * in the single group, and the base SetListData then passes that group to the list bridge.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule {
    class SSOView : HorizontalListView {
        public SSOView(Layout parentView) : base(parentView, CommonDefine.ListType.SSO) {
            Logger.Log("");
            SetListData();
        }
        
        protected override void SetListData() {
            Logger.Log("");
            for (int i = 0; i < items.Count; i++) {
                var item = (Dictionary<string , string>)items[i];
                dataList[0].Add(new SSOModel(item["text"], item["selected"], item["icon"]));
            }
            base.SetListData();
        }
    }
}
