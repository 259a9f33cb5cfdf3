/*
 * Builds a horizontal recommendation row on the main page from the base class's collection and
 * writes a KPI event before passing an activated item to the common app-item action.
 * RenderListView creates the list, fills it with the group built by CreateDataList, binds the
 * recommendation-row cache collection and attaches the key and click handlers. A Return key
 * release and an "Execute" click both reach DoClickAction, which reads the model through the list
 * bridge.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.UIComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /** \addtogroup CAT_STORE_MODULE
     * @{
     */
    /// <summary>
    /// Recommendation row view of the main page.
    /// </summary>
    internal class MainRecommendationRowView : MainListBaseView
    {
        public MainRecommendationRowView(Layout parent, string listname)
        {
            AppsLogger.Log("RecommendationRow ListName = " + listname);

            ListName = listname;
            parentLayout = parent;
        }

        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("list title : " + title);

            listHView = new ListHEx(CommonDefines.LinearType.eLinearMainRecommendationRow, "P_ListH_02");
            listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Absolute;
            listHView.UnitSizeHeight = OSDDefines.MAIN_RECOMMENDATION_ROW_LIST_H;
            listHView.Name = ListName;

            // The initial data is set before CreateBridge, and the list is then bound to the
            // recommendation-row cache collection.
            listHView.DataList = CreateDataList(collection);
            listHView.CreateBridge(title, listIndex, ListName);
            listHView.BindCollection(RecommendationRowDataManager.Instance.RecommendationRowCacheDataCollection);
            listHView.KeyEvent += OnKeyPressed;
            listHView.ItemClickEvent += OnListItemClickEvent;

            parentLayout.Add(listHView);

            listHView.UpdateLayout();

            AppsLogger.Log("end");
        }

        /// <summary>
        /// Copies every item into one new inner list and appends it as a group to dataList, so any
        /// groups already there remain. It returns null for an empty collection, and each element
        /// must be a ListItemModel, otherwise the foreach cast throws.
        /// </summary>
        private List<List<object>> CreateDataList(List<object> collection)
        {
            AppsLogger.Log("collection.Count = " + collection.Count);

            if (collection.Count > 0)
            {
                var tempList = new List<object>();

                foreach (ListItemModel item in collection)
                {
                    tempList.Add(item);
                }
                dataList.Add(tempList);

                return dataList;
            }

            return null;
        }

        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs e)
        {
            try
            {
                AppsLogger.Log("OnListItemClickEvent type : " + e.Type);

                // Only the "Execute" click type acts; exceptions are logged and not rethrown.
                if (e.Type == "Execute")
                {
                    AppsLogger.Log("GroupIndex: " + e.GroupIndex + ",ItemIndex: " + e.ItemIndex);
                    DoClickAction(e.GroupIndex, e.ItemIndex);
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception : " + ex.ToString());
            }
        }

        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            bool isValid = false;
            AppsLogger.Log("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            // Returns true only for the release of Return, marking it as handled; every other key
            // and state returns false.
            if ((Key.StateType.Up == e.Key.State) && ("Return" == e.Key.KeyPressedName))
            {
                OnListItemPressed(source);
                isValid = true;
            }

            return isValid;
        }

        private void OnListItemPressed(object sender)
        {
            try
            {
                AppsLogger.Log("");

                listHView.GetFocusedItemIndex(out int recommFocusedGIndex, out int recommFocusedIndex);
                AppsLogger.Log("Focused Index = " + recommFocusedIndex);
                // An item index of -1 means no item has focus, so nothing happens.
                if (-1 == recommFocusedIndex)
                {
                    AppsLogger.Log("Focused Index == -1");
                    return;
                }

                DoClickAction(recommFocusedGIndex, recommFocusedIndex);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

        /*********** start of recommendation list function ***********/
        /// <summary>
        /// Handle click event on main Featured and Recommended page
        /// </summary>
        /// <param name="recommGroupindex">Current Group Id</param>
        /// <param name="recommItemindex">Current Item id</param>
        private void DoClickAction(int recommGroupindex, int recommItemindex)
        {
            AppsLogger.Log("recommGroupindex: " + recommGroupindex + ",recommItemindex:" + recommItemindex);
            // Negative indices end the action before the bridge is read.
            if (recommGroupindex < 0 || recommItemindex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }

            var listHBridge = listHView.GetBridge() as ListHBridge;
            var model = listHBridge?.GetData(recommGroupindex, recommItemindex) as ListItemModel;
            if (model == null)
            {
                AppsLogger.Log("model data is null, just return.");
                return;
            }

            AppsLogger.Log("popular list");
            JsonData eventData = new JsonData();
            eventData["appid"] = model.Id;
            // appposition is 1-based, so item index 0 is logged as "1".
            eventData["appposition"] = (recommItemindex + 1).ToString();
            eventData["categoryname"] = categoryItem.title;
            // categoryposition is offset by one only while the recommended-apps collection holds
            // data: with listIndex 2 it is "3" when that collection is non-empty and "2" when it
            // is empty.
            if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
            {
                eventData["categoryposition"] = (listIndex + 1).ToString();
            }
            else
            {
                eventData["categoryposition"] = listIndex.ToString();
            }
            // "APPLISTCLICK" represents that user clicks to enter recommendation row item to launch app detail(KPI)
            AppsKPILogger.AddEventLog("APPLISTCLICK", eventData);
            // The KPI event is logged before the common item action runs.
            CommonOperation.ClickMyAppsItem(listHView, model, recommGroupindex, recommItemindex);
        }
        /*********** end of recommendation list function ***********/
    }
    /** @} */
}
