/*
 * Wraps the shared CoBA.Core.PreviewManager instance so that Apps tab models can be written into
 * it. Each model's UIJson is stored under its InstanceID or ComponentID, and parent–child links
 * are stored as lists of child ids. Category writes also record the category's component id in
 * contentIdList, which keeps a fixed bottom entry in last place. UpdateChildList then publishes
 * that whole list as the children of "d/apps.tab". The expected order is ClearContentIdList, then
 * one SetCategoryDataToPM per category, then UpdateChildList, with Notify or Update called
 * separately as needed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// The constructor is private, so instances come only through the Singleton base, and callers
    /// that reach it that way share contentIdList.
    /// </summary>
    public class ATPreviewManager : CoBA.Common.Singleton<ATPreviewManager>
    {
        /// <summary>
        /// Ordered child ids of "d/apps.tab". ClearContentIdList seeds it with the bottom entry,
        /// and AddToContentIDList inserts in front of that entry, so the bottom entry stays last.
        /// </summary>
        private List<string> contentIdList = new List<string>();
        private ATPreviewManager()
        {
            AppsCommon.AppsCommonLogger.Debug("LPPreviewManager Constructor");
        }
        /// <summary>
        /// Every write and read in this class goes through this one PreviewManager instance.
        /// </summary>
        private CoBA.Core.PreviewManager pm = CoBA.Core.PreviewManager.GetInstance();
        /// <summary>
        /// Stores a single key/value for the id with save set to false. A null, empty or whitespace
        /// id is logged and dropped instead of being passed on.
        /// </summary>
        public void Set(string id, string key, string value)
        {
            AppsCommon.AppsCommonLogger.Debug("Set data to PM, id: " + id + ", key: " + key + " , value: " +  value);
            if (string.IsNullOrWhiteSpace(id))
            {
                AppsCommon.AppsCommonLogger.Debug("id IsNullOrWhiteSpace");
                return;
            }
            pm.Set(id, key, value, false);
        }
        /// <summary>
        /// Stores a whole JSON payload for the id with save set to false, and drops blank ids like
        /// the key/value overload. Every SetModelDataToPM overload writes its data through here.
        /// </summary>
        public void Set(string id, string values) 
        {
            AppsCommon.AppsCommonLogger.Debug("Set data to PM, id: " + id);
            if (string.IsNullOrWhiteSpace(id))
            {
                AppsCommon.AppsCommonLogger.Debug("id IsNullOrWhiteSpace");
                return;
            }
            pm.Set(id, values, false);
        }
        public void SetChilds(string id, List<string> childList)
        {
            AppsCommon.AppsCommonLogger.Debug("Set childlist : " + JsonConvert.SerializeObject(childList));
            if (string.IsNullOrWhiteSpace(id))
            {
                AppsCommon.AppsCommonLogger.Debug("id IsNullOrWhiteSpace");
                return;
            }
            // Unlike the data setters, child lists are written with save set to true.
            pm.SetChilds(id, childList, true);
         }
        public void Notify(string id)
        {
            AppsCommon.AppsCommonLogger.Debug("Notify, id : " + id);
            pm.Notify(id);
        }
        /// <summary>
        /// Writes the category's UIJson under its InstanceID and links any given child ids, then
        /// registers ComponentID(ClassID, InstanceID) in contentIdList. A null childList skips the
        /// link, but an empty one still sets an empty child list.
        /// </summary>
        public void SetCategoryDataToPM(AppsCommon.ATBaseModel categoryData, List<string> childList = null)
        {
            SetModelDataToPM(categoryData, true, childList);
            AddToContentIDList(CoBA.Core.Component.ComponentID(categoryData.ClassID, categoryData.InstanceID));
        }

        /// <summary>
        /// Works like the string overload but takes sections and uses their InstanceIDs as child
        /// ids, so sections "a" and "b" give children ["a", "b"]. A null or empty list leaves the
        /// category's children unset.
        /// </summary>
        public void SetCategoryDataToPM(AppsCommon.ATBaseModel categoryData, List<SectionData> childList)
        {
            AppsCommon.AppsCommonLogger.Debug("SetCategoryDataToPM, childList.Count = " + childList?.Count);

            if (childList != null && childList.Count > 0)
            {
                List<string> childStringList = childList.ConvertAll(x => x.InstanceID);
                SetModelDataToPM(categoryData, true, childStringList);
            }
            else
            {
                SetModelDataToPM(categoryData, true);
            }

            AddToContentIDList(CoBA.Core.Component.ComponentID(categoryData.ClassID, categoryData.InstanceID));
        }

        public void SetModelDataToPM(AppsCommon.ATBaseModel baseModel, bool bInstanceId = true, List<string> childList = null)
        {
            AppsCommon.AppsCommonLogger.Debug("Set data to PM , baseModel.InstanceID : " + baseModel.InstanceID);
            // bInstanceId only picks the data key. The child list below is always keyed by
            // InstanceID, even when the data went under ComponentID.
            Set(bInstanceId ? baseModel.InstanceID : baseModel.ComponentID, baseModel.UIJson);
            if (childList != null)
            {
                SetChilds(baseModel.InstanceID, childList);
            }
        }

        /// <summary>
        /// Section variant. Tiles are reduced to their InstanceIDs, and an empty tile list is
        /// treated like null, so no child list is written.
        /// </summary>
        public void SetModelDataToPM(SectionData baseModel, bool bInstanceId = true, List<AppsCommon.TileData> childList = null)
        {
            AppsCommon.AppsCommonLogger.Debug("Set data to PM , baseModel.InstanceID : " + baseModel.InstanceID);
            Set(bInstanceId ? baseModel.InstanceID : baseModel.ComponentID, baseModel.UIJson);
            if (childList != null && childList.Count > 0)
            {
                List<string> childStringList = childList.ConvertAll(x => x.InstanceID);
                SetChilds(baseModel.InstanceID, childStringList);
            }
        }

        /// <summary>
        /// This and the next two list overloads write data only: no child lists are set and nothing
        /// is added to contentIdList.
        /// </summary>
        public void SetModelDataToPM(List<AppsCommon.ATBaseModel> baseModelList, bool bInstanceId = true)
        {
            foreach(AppsCommon.ATBaseModel baseModel in baseModelList)
            {
                AppsCommon.AppsCommonLogger.Debug("Set data to PM , baseModel.InstanceID : " + baseModel.InstanceID);
                Set(bInstanceId ? baseModel.InstanceID : baseModel.ComponentID, baseModel.UIJson);
            }
        }

        public void SetModelDataToPM(List<SectionData> sectionDataList, bool bInstanceId = true)
        {
            foreach(SectionData sectionData in sectionDataList)
            {
                AppsCommon.AppsCommonLogger.Debug("Set data to PM , sectionData.InstanceID : " + sectionData.InstanceID);
                Set(bInstanceId ? sectionData.InstanceID : sectionData.ComponentID, sectionData.UIJson);
            }
        }

        public void SetModelDataToPM(List<AppsCommon.TileData> tileDataList, bool bInstanceId = true)
        {
            foreach(AppsCommon.TileData tileData in tileDataList)
            {
                AppsCommon.AppsCommonLogger.Debug("Set data to PM , tileData.InstanceID : " + tileData.InstanceID);
                Set(bInstanceId ? tileData.InstanceID : tileData.ComponentID, tileData.UIJson);
            }
        }

        /// <summary>
        /// Adds a component id only if it is not already present, so the list holds no duplicates.
        /// </summary>
        public void AddToContentIDList(string contentID)
        {
            AppsCommon.AppsCommonLogger.Debug("AddToContentIDList contentID : " + contentID + ", List Count : " + contentIdList?.Count);
            if (contentIdList != null && !contentIdList.Contains(contentID))
            {
                // Inserting before the last element keeps the bottom entry last. Starting from
                // [bottom], adding X gives [X, bottom], then adding Y gives [X, Y, bottom]. On an
                // empty list Count - 1 is -1, which Insert rejects with
                // ArgumentOutOfRangeException, so ClearContentIdList must run before the first
                // add.
                contentIdList.Insert(contentIdList.Count - 1, contentID);
            }
        }

        /// <summary>
        /// Resets the list to the single fixed bottom entry, which every later AddToContentIDList
        /// keeps at the end.
        /// </summary>
        public void ClearContentIdList()
        {
            AppsCommon.AppsCommonLogger.Debug(string.Empty);
            contentIdList.Clear();

            string terraBottomId = "s/terra.bottom@d/apps.tab";
            AppsCommon.AppsCommonLogger.Debug("terraBottomId = " + terraBottomId);

            contentIdList.Add(terraBottomId);
        }

        /// <summary>
        /// Changes contentIdList only. PreviewManager sees the removal only when UpdateChildList
        /// publishes the list again.
        /// </summary>
        public void RemoveChildList(string contentID)
        {
            AppsCommon.AppsCommonLogger.Debug(string.Empty);
            if (contentIdList != null && contentIdList.Contains(contentID))
            {
                contentIdList.Remove(contentID);
            }
        }

        public void UpdateChildList()
        {
            AppsCommon.AppsCommonLogger.Debug("UpdateChildList List Count : " + contentIdList.Count);
            // Publishes the current list, bottom entry last, as the children of "d/apps.tab" with
            // save set to true.
            SetChilds("d/apps.tab", contentIdList);
        }

        /// <summary>
        /// These overloads pass straight to PreviewManager with the caller's save flag and, unlike
        /// the two-argument setters, do not check for blank ids.
        /// </summary>
        public void Set(string id, string values, bool save)
        {
            pm.Set(id, values, save);
        }

        public void SetChilds(string id, List<string> childs, bool save) 
        {
            pm.SetChilds(id, childs, save);
        }

        public void Remove(string id, bool save)
        {
            pm.Remove(id, save);
        }

        public void Update(string id)
        {
            pm.Update(id);
        }

        public string[] Childs(string id)
        {
            return pm.Childs(id);
        }

        public string Data(string id)
        {
            return pm.Data(id);
        }
    }
}
