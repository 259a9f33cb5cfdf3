/*
 * Display data for one list entry; its icon URL comes from the app's AppModel when one exists.
 */
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CommonStore
{
    public class ListItemModel : ModelBase
    {
        public enum ModelType
        {
            ModelType_None,
            ModelType_App,
        }

        public ListItemModel()
        {
            // Every text field starts as an empty string, so AppIconUrl falls back to "" only if
            // Icon is later set to null.
            ItemType = ModelType.ModelType_None;
            Thumbnail = "";
            Icon = "";
            MainText = "";
            SubText = "";
            Id = "";
            ContentId = "";
            CustomSize = 0;
            CustomChecked = false;
            SubText2 = "";
            AdminApp = false;
        }

        public ModelType ItemType { get; set; }

        public string Thumbnail { get; set; }
        public string Icon { get; set; }
        public string MainText { get; set; }
        public string SubText { get; set; }
        public string SubText2 { get; set; }
        /// <summary>
        /// Id is the key given to AppModelContainer.GetAppModel for AppIconUrl. That lookup runs on
        /// every read, and nothing here notifies when its result changes.
        /// </summary>
        public string Id { get; set; }
        public string ContentId { get; set; }
        public int CustomSize { get; set; }
        public bool CustomChecked { get; set; }
        public bool AdminApp { get; set; }
        // The icon of the installed app of this item (its AppModel), else the item's own icon.
        public string AppIconUrl => AppModelContainer.GetAppModel(Id)?.AppIconUrl ?? Icon ?? "";
    }
}
