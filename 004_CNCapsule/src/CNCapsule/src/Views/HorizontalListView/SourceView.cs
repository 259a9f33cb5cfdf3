/*
 * Lists input sources. Each presenter item's "text", "text1" and "icon" entries build a
 * SourceModel, and the bridge picks a single-line or multiline template from whether the subtitle
 * is empty.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule {
    internal class SourceView : HorizontalListView {
        public SourceView(Layout parentView) : base(parentView, CommonDefine.ListType.SOURCE) {
            Logger.Log("");
            SetListData();
        }
        
        protected override void SetListData() {
            for (int i = 0; i < items.Count; i++) {
                var item = (Dictionary<string, string>)items[i];
                dataList[0].Add(new SourceModel(item["text"], item["text1"], item["icon"]));
            }
            base.SetListData();
        }
    }
}
