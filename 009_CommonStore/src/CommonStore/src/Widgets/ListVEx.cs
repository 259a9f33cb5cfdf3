/*
 * Provides a vertical list for popups whose rows come from a view model's List<object> property,
 * found by name through reflection. BindProperty records which property feeds the list, copies its
 * current value into DataList and subscribes to PropertyChanged. Each later change of a bound
 * property copies the list again and either creates the ListVBridge or resets its data.
 * ListVBridge serves the rows as a single group and picks the row view class from the ListType
 * given to ListVEx, while binding and unloading dispatch on each row view's actual type. The list
 * also remembers the last group and item position reported by its list events.
 */
using System.Collections.Generic;
using System.Reflection;

using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Class ListVEx: the vertical list of the popups (delete apps, auto update, USB install), bound to a view model like ListHEx.
    /// </summary>
    public class ListVEx : ListV
    {
        /// <summary>
        /// Set from every list event whose group and item indices (param[2] and param[3]) are both
        /// other than -1, so they keep the last real position; both start at 0.
        /// </summary>
        public int LastGroupIndex;
        public int LastItemIndex;

        /// <summary>
        /// The view model of the latest BindProperty call; UpdateProperty reads the bound property
        /// from it.
        /// </summary>
        ViewModelBase viewModel;

        CommonDefines.ListType listType;
        public enum BindPropertyType
        {
            Min = -1,

            DATA_LIST = 0,

            Max = 1
        }

        ListVBridge bridge;
        public ListVBridge Bridge { get => bridge; set => bridge = value; }

        List<object> dataList;
        public List<object> DataList { get => dataList; set => dataList = value; }

        /// <summary>
        /// Holds the view-model property names bound by BindProperty; OnVMPropertyChanged refreshes
        /// only for those names.
        /// </summary>
        private BindData bindData = new BindData();

        public ListVEx(CommonDefines.ListType type, string style) : base(style)
        {
            this.listType = type;
            ListEvent += OnListEvent;
        }

        /// <summary>
        /// Replaces any bridge with a new ListVBridge over the current dataList, so dataList should
        /// be filled first; a null list becomes an empty one inside the bridge.
        /// </summary>
        public void CreateBridge(string listName = "", int listIndex = 0)
        {
            AppsLogger.Log("listType = " + listType);
            bridge = new ListVBridge(dataList, listType, listName);
            SetBridge(bridge);
        }

        private void OnListEvent(object sender, ListEventArgs e)
        {
            int GroupIndex = e.param[2];
            int ItemIndex = e.param[3];
            if (GroupIndex != -1 && ItemIndex != -1)
            {
                LastGroupIndex = GroupIndex;
                LastItemIndex = ItemIndex;
            }
        }

        /// <summary>
        /// UpdateProperty runs at once so the list shows the property's current value. Removing the
        /// handler before adding it keeps one subscription on this view model even when several
        /// properties are bound.
        /// </summary>
        public void BindProperty(BindPropertyType _propertyType, ViewModelBase viewModelBase, string _VMPropertyName)
        {
            AppsLogger.Log("srcPropertyName = " + _propertyType.ToString() + ", binding VMPropertyName = " + _VMPropertyName);
            bindData.AddBindData((int)_propertyType, _VMPropertyName);
            viewModel = viewModelBase;
            UpdateProperty(_VMPropertyName);
            viewModel.PropertyChanged -= OnVMPropertyChanged;
            viewModel.PropertyChanged += OnVMPropertyChanged;
        }

        public void UnBindProperty(BindPropertyType _propertyType)
        {
            bindData.DelBindData((int)_propertyType);
        }

        private void OnVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to unbound properties are ignored, so an UnBindProperty call stops refreshes
            // for that name.
            if (bindData.IsBindProperty(e.PropertyName))
            {
                UpdateProperty(e.PropertyName);
            }
        }

        /// <summary>
        /// The property is found by name at run time, and only one declared exactly as
        /// List&lt;object&gt; is accepted; a List&lt;string&gt; is rejected because the type check
        /// is an exact match. The value is copied, so items added to the view model's list without
        /// a PropertyChanged event do not reach the list. A null value becomes an empty list. The
        /// first call creates the bridge, and later calls reset its data.
        /// </summary>
        private void UpdateProperty(string _VMPropertyName)
        {
            PropertyInfo propertyInfo = viewModel?.GetType().GetRuntimeProperty(_VMPropertyName);
            if (propertyInfo == null || !propertyInfo.PropertyType.Equals(typeof(List<object>)))
            {
                AppsLogger.Log(_VMPropertyName + " is not a list in the vm");
                return;
            }
            List<object> origin = (List<object>)propertyInfo.GetValue(viewModel);
            dataList = origin == null ? new List<object>() : new List<object>(origin);
            if (bridge == null)
            {
                CreateBridge();
            }
            else
            {
                bridge.ResetData(dataList);
            }
        }
    }

    /// <summary>
    /// Class ListVBridge: gives ListVEx the item view of its list type (one group).
    /// </summary>
    public class ListVBridge : Bridge
    {
        /// <summary>
        /// Never null, because both the constructor and ResetData replace null with an empty list.
        /// </summary>
        private List<object> mDatas;
        private CommonDefines.ListType mListType;
        private string mListName;

        public ListVBridge(List<object> datas, CommonDefines.ListType listType, string listName = "")
        {
            mDatas = datas ?? new List<object>();
            mListType = listType;
            mListName = listName;
        }

        public override int GetGroupCount()
        {
            // There is always exactly one group; groupIndex is not used by the item count or by
            // GetData.
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            return mDatas.Count;
        }

        public object GetData(int groupIndex, int itemIndex)
        {
            // An index outside the list gives null instead of throwing, and that null is passed on
            // to LoadItem.
            return (itemIndex >= 0 && itemIndex < mDatas.Count) ? mDatas[itemIndex] : null;
        }

        public override Component OnCreateItemView(string itemViewType)
        {
            // The row view depends only on the list type, not on itemViewType; any list type other
            // than the three named ones gets an AutoUpdatePopupView.ListItemView.
            switch (mListType)
            {
                case CommonDefines.ListType.eListDeleteApps:
                    return new DeleteAppsItemView();
                case CommonDefines.ListType.eListDeleteDropdown:
                    return new DropdownListItemView();
                case CommonDefines.ListType.eListUsbInstall:
                    return new UsbInstallPopupView.UsbListItemView();
                default:
                    return new AutoUpdatePopupView.ListItemView();
            }
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            object data = GetData(groupIndex, itemIndex);
            // The name is the list name and a comma, followed by the group and item indices joined
            // without a separator: group 0, item 12 gives "name,012".
            itemView.Name = mListName + "," + groupIndex.ToString() + itemIndex.ToString();
            // Dispatch uses the view's runtime type; a view of any other type gets its name but no
            // data.
            switch (itemView)
            {
                case DeleteAppsItemView deleteItem:
                    deleteItem.LoadItem(data);
                    break;
                case DropdownListItemView dropdownItem:
                    dropdownItem.LoadItem(data);
                    break;
                case UsbInstallPopupView.UsbListItemView usbItem:
                    usbItem.LoadItem(data);
                    break;
                case AutoUpdatePopupView.ListItemView updateItem:
                    updateItem.LoadItem(data);
                    break;
            }
        }

        public override void OnDestroyItemView(Component itemView)
        {
            switch (itemView)
            {
                case DeleteAppsItemView deleteItem:
                    deleteItem.UnloadItem();
                    break;
                case DropdownListItemView dropdownItem:
                    dropdownItem.UnloadItem();
                    break;
                case UsbInstallPopupView.UsbListItemView usbItem:
                    usbItem.UnloadItem();
                    break;
                case AutoUpdatePopupView.ListItemView updateItem:
                    updateItem.UnloadItem();
                    break;
            }
        }

        public void SetAppModel(DetailModel model)
        {
            AppModel = model;
        }

        public DetailModel AppModel { get; private set; }

        public void ResetData(List<object> datas)
        {
            // NotifyDataReset comes from the Bridge base class and tells the list that its rows
            // changed after the data is swapped.
            mDatas = datas ?? new List<object>();
            NotifyDataReset();
        }
    }
}
