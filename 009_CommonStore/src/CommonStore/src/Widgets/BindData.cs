/*
 * Maps integer bind keys chosen by a widget to view-model property names, and turns view-model
 * property changes into calls to the widget's callback. The three-argument AddBindData subscribes
 * to the view model's PropertyChanged event and pushes the current value at once. Each change is
 * resolved back to its key through GetBindSrcProperty. The property is then looked up by
 * reflection on the view model's runtime type and handed to the callback. Only one view model is
 * followed at a time.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using System.Reflection;

namespace Tizen.TV.Service.CommonStore
{
    class BindData
    {
        /// <summary>
        /// Callback arguments: the bind key (-1 when the name is not bound), the reflected
        /// view-model property, and the view model to read it from.
        /// </summary>
        public delegate void PropertyChangeHdl(int propertyType, PropertyInfo propertyInfo, ViewModelBase _vm);

        /// <summary>
        /// Bind key to view-model property name; one name per key, while several keys may share a
        /// name.
        /// </summary>
        private Dictionary<int, string> bindListMap;
        private PropertyChangeHdl onPropertyChangeCB;
        /// <summary>
        /// The single view model whose PropertyChanged is subscribed; null until the first
        /// three-argument AddBindData.
        /// </summary>
        private ViewModelBase viewModel = null;
        public BindData()
        {
            bindListMap = new Dictionary<int, string>();
        }

        public BindData(PropertyChangeHdl propertyChangeCB)
        {
            bindListMap = new Dictionary<int, string>();
            onPropertyChangeCB = propertyChangeCB;
        }
        //add BindType into the bindData
        public void AddBindData(int propertyType, string _VMPropertyName)
        {
            AppsLogger.Log("[BindData.cs@addBindData] propertyType=" + propertyType.ToString() + " and _VMPropertyName=" + _VMPropertyName, AppsLogger.LogLevel.LOG_ERROR);
            // Remove-then-add lets a repeated key overwrite its name instead of making
            // Dictionary.Add throw.
            if (bindListMap.ContainsKey(propertyType))
            {
                bindListMap.Remove(propertyType);
            }
            bindListMap.Add(propertyType, _VMPropertyName);
        }
        public void AddBindData(int propertyType, ViewModelBase vm, string _VMPropertyName)
        {
            // vm must be non-null here. Switching to a different view model detaches the handler
            // from the old one first; bindings already in the map stay and now resolve against the
            // new view model.
            if (null == viewModel)
            {
                viewModel = vm;
                viewModel.PropertyChanged += onVMPropertyChanged;
            }
            else if (!viewModel.Equals(vm))
            {
                viewModel.PropertyChanged -= onVMPropertyChanged;
                viewModel = vm;
                viewModel.PropertyChanged += onVMPropertyChanged;
            }
            AppsLogger.Log("propertyType = " + propertyType.ToString() + ", _VMPropertyName = " + _VMPropertyName, AppsLogger.LogLevel.LOG_ERROR);
            if (bindListMap.ContainsKey(propertyType))
            {
                bindListMap.Remove(propertyType);
            }
            bindListMap.Add(propertyType, _VMPropertyName);

            // Sends the current value right away, so the widget is filled without waiting for a
            // change event.
            UpdatePropertyField(_VMPropertyName, viewModel);
        }

        private void onVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AppsLogger.Log("e.PropertyName = " + e.PropertyName, AppsLogger.LogLevel.LOG_ERROR);
            UpdatePropertyField(e.PropertyName, viewModel);
        }

        private void UpdatePropertyField(string VMPropertyName, ViewModelBase _viewModel)
        {
            int propertyType = -1; //this propertyType is bind source's property
            // An unbound name yields -1 but the callback still runs if the property exists;
            // GridViewEx.UpdateProperty reads -1 as Min and returns.
            propertyType = GetBindSrcProperty(VMPropertyName);
            AppsLogger.Log("binding, propertyType =" + propertyType.ToString() +", VMPropertyName =" + VMPropertyName, AppsLogger.LogLevel.LOG_ERROR);

            Type type = _viewModel.GetType();

            PropertyInfo propertyInfo = null;
            propertyInfo = type.GetRuntimeProperty(VMPropertyName);
            AppsLogger.Log("Invoke Callback that the widget set", AppsLogger.LogLevel.LOG_ERROR);
            // Nothing is sent when the view model's runtime type has no public property with that
            // name.
            if (propertyInfo != null)
            {
                onPropertyChangeCB?.Invoke(propertyType, propertyInfo, viewModel);
            }
        }

        //find this propertyType is registed into this class or not
        public bool IsBindType(int propertyType)
        {
            bool ret = false;

            if (bindListMap.ContainsKey(propertyType))
            {
                ret = true;
            }

            return ret;
        }

        //find this propertyName is registed into this class or not
        public bool IsBindProperty(string propertyName)
        {
            bool ret = false;

            if (bindListMap.ContainsValue(propertyName))
            {
                ret = true;
            }

            return ret;
        }

        //find the bind source property for the VM property name
        public int GetBindSrcProperty(string target)
        {
            int propertyType = -1;
            // Scans every entry; if several keys share the name, the key kept is the last match in
            // enumeration order, and -1 means none matched.
            foreach (KeyValuePair<int, string> keyValue in bindListMap)
            {
                AppsLogger.Log("[BindData.cs@getBindSrcProperty] key = " + keyValue.Key.ToString() + ", value =" + keyValue.Value, AppsLogger.LogLevel.LOG_ERROR);
                if (keyValue.Value.Equals(target))
                {
                    AppsLogger.Log("[BindData.cs@getBindSrcProperty] target = " + target + "'s key =" + keyValue.Key.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    propertyType = keyValue.Key;
                }
            }

            if (-1 == propertyType)
            {
                AppsLogger.Log("[BindData.cs@getBindSrcProperty] This value is not bind into this widget", AppsLogger.LogLevel.LOG_ERROR);
            }

            return propertyType;
        }

        public void DelBindData(int propertyType)
        {
            AppsLogger.Log("[BindData.cs@DelBindData] propertyType=" + propertyType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Deleting an unbound key does nothing, and the view-model subscription stays even
            // when the map becomes empty.
            if (bindListMap.ContainsKey(propertyType))
            {
                bindListMap.Remove(propertyType);
            }
        }

        private void ClearBindData()
        {
            bindListMap.Clear();
        }
    }
}
