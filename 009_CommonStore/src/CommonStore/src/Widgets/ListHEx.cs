/*
 * Extends a horizontal list widget so it can be filled from a view model and kept in step with it.
 * CreateBridge wraps the current DataList in a ListHBridge and installs it. BindProperty records
 * which view-model property feeds the list, copies its value into the bridge at once, and copies
 * it again on each PropertyChanged for that name. BindCollection forwards collection Add and
 * Remove notifications as single-item inserts and removals in group 0, while item-selection events
 * record the last focused group and item indexes. Dispose detaches the handlers from the bound
 * view model before disposing the base list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;

using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Class ListHEx
    /// </summary>
    public class ListHEx : ListH
    {
        /// <summary>
        /// Updated only by OnListEvent, on ItemSelected events whose group and item indexes are
        /// both not -1, so these keep the last concrete selection; they start at 0.
        /// </summary>
        public int LastGroupIndex;
        public int LastItemIndex;

        /// <summary>
        /// Set by BindProperty and null until then, which Dispose checks before detaching handlers;
        /// UpdateProperty reads its properties by reflection.
        /// </summary>
        ViewModelBase viewModel;

        CommonDefines.LinearType listType;
        /// <summary>
        /// UpdateProperty treats a lookup that yields Min or Max as not bound and does nothing;
        /// DATA_LIST is the only value that leads to a data update.
        /// </summary>
        public enum BindPropertyType
        {
            Min = -1,

            DATA_LIST = 0,

            Max = 1
        }

        ListHBridge bridge;
        public ListHBridge Bridge { get => bridge; set => bridge = value; }

        /// <summary>
        /// Must be assigned before CreateBridge, which passes this reference into the new bridge;
        /// reassigning the property afterwards only changes this field.
        /// </summary>
        List<List<object>> dataList;
        public List<List<object>> DataList { get => dataList; set => dataList = value; }
        public int MainListIndex { get => mainListIndex; set => mainListIndex = value; }
        public bool MoveTrigger { get => moveTrigger; set => moveTrigger = value; }

        int mainListIndex = 0;
        bool moveTrigger = false;
        /// <summary>
        /// Construct a new ListHEx object
        /// </summary>
        /// <param name="style"></param>
        /// <exception cref="global::System.Exception"></exception>
        public ListHEx(CommonDefines.LinearType type, string style) : base(style)
        {
            this.listType = type;
            // Subscribed here and removed in Dispose, so selection tracking lasts for the widget's
            // lifetime.
            ListEvent += OnListEvent;
        }

        public void CreateBridge(string title = null, int listIndex = 0, string listname = "")
        {
            AppsLogger.Log("");
            // The bridge is built from the current dataList and listType; later updates look it up
            // through GetBridge and are skipped when that does not return a ListHBridge.
            bridge = new ListHBridge(dataList, listType, title, listIndex, listname);
            SetBridge(bridge);
        }

        /// <summary>
        /// Item event
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An EventArgs that contains the event data</param>
        private void OnListEvent(object sender, ListEventArgs e)
        {
            // param[2] and param[3] are read as the group and item indexes; events with -1 in
            // either are ignored.
            int GroupIndex = e.param[2];
            int ItemIndex = e.param[3];
            if (e.EventType == ListEventType.ItemSelected && GroupIndex != -1 && ItemIndex != -1)
            {
                LastGroupIndex = GroupIndex;
                LastItemIndex = ItemIndex;
                AppsLogger.Log("Last focus item index is : (" + LastGroupIndex.ToString() + "," + LastItemIndex.ToString() + "),  list name is : " + this.Name);
            }
        }

        /// <summary>
        /// ListHEx Dispose
        /// </summary>
        /// <param name="type"></param>
        protected override void Dispose(DisposeTypes type)
        {
            // Guards against a second Dispose, which would otherwise detach the handlers again and
            // dispose the base twice.
            if (disposed)
            {
                return;
            }
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= OnVMPropertyChanged;
                // Collection handlers are detached by walking the view model's DataCollectionList.
                var dataCollectionList = viewModel.DataCollectionList;
                AppsLogger.Log("dataCollectionList.Count :" + dataCollectionList.Count.ToString());

                foreach (var item in dataCollectionList)
                {
                    item.CollectionChanged -= OnVMCollectionChanged;
                }
            }

            ListEvent -= OnListEvent;

            base.Dispose(type);
        }

        /// <summary>
        /// Maps each BindPropertyType, as an int, to the view-model property name that feeds it;
        /// filled by BindProperty, cleared per type by UnBindProperty, and checked on each
        /// PropertyChanged.
        /// </summary>
        private BindData bindData = new BindData();

        /// <summary>
        /// Bind property to list
        /// </summary>
        /// <param name="_propertyType"></param>
        /// <param name="viewModelBase"></param>
        /// <param name="_VMPropertyName"></param>
        public void BindProperty(BindPropertyType _propertyType, ViewModelBase viewModelBase, string _VMPropertyName)
        {
            AppsLogger.Log("srcPropertyName = " + _propertyType.ToString() + ",VM = " + viewModelBase + ", binding VMPropertyName = " + _VMPropertyName);
            bindData.AddBindData((int)_propertyType, _VMPropertyName);

            // Only one view model is kept: a later BindProperty call replaces this reference, and
            // Dispose detaches from whichever was bound last.
            viewModel = viewModelBase;
            // The current value is pushed once before subscribing, so the list shows existing data
            // without waiting for a change notification.
            UpdateProperty(_VMPropertyName);
            viewModel.PropertyChanged += OnVMPropertyChanged;
        }

        /// <summary>
        /// Bind collection to list
        /// </summary>
        /// <param name="collectionBase"></param>
        public void BindCollection(DataCollectionBase collectionBase)
        {
            AppsLogger.Log("BindCollection : " + collectionBase + ",collectionBase.DataList.Count: " + collectionBase.DataList.Count.ToString());
            // Only the handler is attached; the collection's present contents are not copied, so
            // the list receives just later Add and Remove changes.
            collectionBase.CollectionChanged += OnVMCollectionChanged;
        }

        /// <summary>
        /// Unbind the property with list
        /// </summary>
        /// <param name="_propertyType"></param>
        public void UnBindProperty(BindPropertyType _propertyType)
        {
            AppsLogger.Log("_propertyType = " + _propertyType.ToString());
            // Only the mapping in bindData is removed; the PropertyChanged subscription stays in
            // place.
            bindData.DelBindData((int)_propertyType);
        }

        /// <summary>
        /// Call event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnVMCollectionChanged(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            AppsLogger.Log("onVMCollectionChanged. sender: " + sender);
            InnerEventHandler(e);
        }

        private void UpdateProperty(string _VMPropertyName)
        {
            // The property name is mapped back to its BindPropertyType; for example, after
            // BindProperty(DATA_LIST, vm, "Items"), the name "Items" yields DATA_LIST, which is 0.
            BindPropertyType bindType = (BindPropertyType)bindData.GetBindSrcProperty(_VMPropertyName);
            AppsLogger.Log("binding, _propertyName =" + bindType.ToString() + ", _VMPropertyName =" + _VMPropertyName);
            if (bindType.Equals(BindPropertyType.Max) || bindType.Equals(BindPropertyType.Min))
            {
                return;
            }

            // A name with no matching property on the view model's runtime type gives null; it is
            // logged and the list is left unchanged.
            PropertyInfo propertyInfo = viewModel.GetType().GetRuntimeProperty(_VMPropertyName);
            if (propertyInfo == null)
            {
                AppsLogger.Log("propertyInfo is null, " + _VMPropertyName + " isnot find in the vm. Plz check in app side");
                return;
            }

            AppsLogger.Log("binding, propertyInfo.BindPropertyType = " + propertyInfo.PropertyType.ToString());
            AppsLogger.Log("binding, typeof(List<object>) = " + typeof(List<object>));
            if (bindType.Equals(BindPropertyType.DATA_LIST))
            {
                // Only the exact types List<object> and List<List<object>> are handled; any other
                // property type, including a differently typed list, is ignored.
                if (propertyInfo.PropertyType.Equals(typeof(List<object>)))
                {
                    List<object> origin = (List<object>)propertyInfo.GetValue(viewModel);
                    if (origin == null)
                    {
                        return;
                    }

                    // The items are copied into a new list, so the bridge does not get the view
                    // model's list object, though the items themselves are shared. An empty source
                    // still resets the bridge to no items.
                    List<object> list = new List<object>();
                    foreach (var item in origin)
                    {
                        list.Add(item);
                    }

                    ListHBridge _bridge = GetBridge() as ListHBridge;
                    if (_bridge != null)
                    {
                        _bridge.ResetData(list);
                    }
                }
                else if (propertyInfo.PropertyType.Equals(typeof(List<List<object>>)))
                {
                    // Unlike the flat case, a null value or an empty outer list leaves the
                    // bridge's data as it is. Only the outer list is copied, so each inner group
                    // list is the same object the view model holds.
                    List<List<object>> origin = (List<List<object>>)propertyInfo.GetValue(viewModel);
                    List<List<object>> list = new List<List<object>>();
                    if (origin != null)
                    {
                        foreach (var item in origin)
                        {
                            list.Add(item);
                        }
                        AppsLogger.Log("binding,List<List<object>> list.count = " + list.Count.ToString());
                        ListHBridge _bridge = GetBridge() as ListHBridge;
                        if (_bridge != null && list.Count > 0)
                        {
                            _bridge.ResetData(list);
                        }
                    }
                }
            }
        }

        private void OnVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var name = e.PropertyName;
            AppsLogger.Log("e.PropertyName = " + name);

            if (!bindData.IsBindProperty(name))
            {
                AppsLogger.Log("e.PropertyName:" + name + " is not bind into this instance");
                return;
            }

            // Bound names whose first part is dataListInner are skipped here, so they never
            // trigger a full ResetData.
            if (ParsePropertyName(name)[0].Equals("dataListInner"))
            {
                return;
            }

            UpdateProperty(e.PropertyName);
        }


        private void InnerEventHandler(NotifyCollectionChangedEventArgs e)
        {
            var action = e.Action;

            AppsLogger.Log("e.Action = " + e.Action.ToString());
            AppsLogger.Log("e.NewItems = " + e.NewItems);
            AppsLogger.Log("e.NewStartingIndex = " + e.NewStartingIndex);
            AppsLogger.Log("e.OldItems = " + e.OldItems);
            AppsLogger.Log("e.OldStartingIndex = " + e.OldStartingIndex);

            switch (action)
            {

                // Every change is applied to group 0, so the collection is treated as a single
                // flat group; Remove drops one item at OldStartingIndex even if the notification
                // removed several.
                case NotifyCollectionChangedAction.Remove:
                    {
                        InnerRemoveHandler(0, e.OldStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Add:
                    {
                        var newItem = e.NewItems;
                        // Only the first of NewItems is inserted, at NewStartingIndex, so a
                        // multi-item Add inserts just that one.
                        if (newItem != null && newItem[0] != null)
                        {
                            InnerInsertHandler(0, e.NewStartingIndex, newItem[0]);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Move:
                    {
                        var newItem = e.NewItems;
                        if (newItem != null && newItem[0] != null)
                        {
                            InnerMoveHandler(0, e.NewStartingIndex, e.OldStartingIndex, newItem[0]);
                        }
                    }
                    break;
                // Replace, Reset and any other action leave the list untouched.
                case NotifyCollectionChangedAction.Replace:
                default:
                    break;
            }
        }

        /// <summary>
        /// Remove the data from list
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="itemIndex"></param>
        /// <param name="ani"></param>
        private void InnerRemoveHandler(int groupIndex, int itemIndex, bool ani = false)
        {
            // Any exception from the bridge lookup or RemoveData is logged and swallowed, so it
            // does not propagate back to the code that raised CollectionChanged.
            try
            {
                AppsLogger.Log(" Remove the itemindex = " + itemIndex.ToString());
                ListHBridge _bridge = GetBridge() as ListHBridge;
                AppsLogger.Log(" bridge = " + _bridge);
                _bridge?.RemoveData(groupIndex, itemIndex, 1);
                AppsLogger.Log("InnerRemoveHandler end ");
            }
            catch (global::System.Exception ex)
            {
                AppsLogger.Log("InnerRemoveHandler error = " + ex.Message);
            }
        }

        private void InnerInsertHandler(int groupIndex, int itemIndex, object itemData)
        {
            // A null item is rejected before the bridge is looked up.
            if (itemData == null)
            {
                AppsLogger.Log(" itemData is null");
                return;
            }

            AppsLogger.Log("Insert to itemindex = " + itemIndex.ToString());

            ListHBridge _bridge = GetBridge() as ListHBridge;
            if (_bridge != null)
                _bridge.InsertData(groupIndex, itemData, itemIndex);
        }

        private void InnerMoveHandler(int groupIndex, int newIndex, int oldIndex, object itemData)
        {
            AppsLogger.Log(" Move newIndex = " + newIndex.ToString() + ", oldIndex = " + oldIndex.ToString());
        }

        /// <summary>
        /// Split returns at least one element, so index 0 is always valid; a name without a colon
        /// comes back as a single element, and dataListInner:[0]:Data gives three parts.
        /// </summary>
        private string[] ParsePropertyName(string propertyName)
        {
            // Example
            // dataListInner:[0]:Data:Same:Content
            return propertyName.Split(':');
        }
    }
}
