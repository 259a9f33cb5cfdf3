/*
 * Holds an app tile's id, icon path and title, and writes them to PreviewManager as a small JSON
 * object keyed by the instance id.
 */
using Tizen.TV.Service.AppsCommon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.AppsTab
{
    public class AppTileData : ATBaseModel
    {
        public string IconPath { get; set; }

        public string Title { get; set; }

        public AppTileData(string instanceID, string iconPath, string title)
        {
            InstanceID = instanceID;
            IconPath = iconPath;
            Title = title;
        }

        /// <summary>
        /// Skips the write when IconPath is blank. Otherwise it stores the title, the icon and the
        /// id twice (as extra_app_id and stored_id) with save set to true, calling PreviewManager
        /// directly instead of going through ATPreviewManager.
        /// </summary>
        public void SetIconDataToPM()
        {
            AppsCommon.AppsCommonLogger.Debug(string.Empty);

            if (string.IsNullOrWhiteSpace(IconPath))
            {
                AppsCommon.AppsCommonLogger.Debug("IconPath data is empty!");
                return;
            }

            CoBA.Core.PreviewManager previewmanager = CoBA.Core.PreviewManager.GetInstance();

            JObject jsonObject = new JObject();
            jsonObject["title"] = Title;
            jsonObject["extra_app_id"] = InstanceID;
            jsonObject["focused_icon"] = IconPath;
            jsonObject["stored_id"] = InstanceID;


            previewmanager.Set(InstanceID, jsonObject.ToString(Formatting.None), true);
        }
    }
}
