/*
 * Caches one view model per key and builds it on first request by matching the view name to a
 * concrete view model type. The cache is static, so every caller shares the same instances until
 * Reset clears them. The key joins the view name and an optional parameter, so one view can have
 * several cached models, one per parameter value.
 */
namespace Tizen.TV.Service.CommonStore
{
    using global::System.Collections.Generic;
    using Tizen.TV.Service.Flux.SAF;

    public static class ViewModelContainer
    {
        /// <summary>
        /// Entries stay until Reset, including null entries stored for view names that
        /// CreateViewModel does not recognize.
        /// </summary>
        private static Dictionary<string, ViewModelBase> viewModelList = new Dictionary<string, ViewModelBase>();

        public static void Initialize()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public static void Reset()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            viewModelList.Clear();
        }

        /// <summary>
        /// Example: viewName "DetailView" with param "42" gives key "DetailView42". The view
        /// argument is used only when the entry is first created; later calls for the same key
        /// return the cached model bound to the first view.
        /// </summary>
        public static ViewModelBase GetViewModel(string viewName, IBaseView view = null, string param = "")
        {
            string key = viewName + param;
            AppsLogger.Log("key = " + key, AppsLogger.LogLevel.LOG_ERROR);
            ViewModelBase viewModel = null;

            if (viewModelList.ContainsKey(key))
            {
                AppsLogger.Log("Model already exist!", AppsLogger.LogLevel.LOG_ERROR);
                viewModel = viewModelList[key];
            }
            else
            {
                AppsLogger.Log("Model is not exist, new it!", AppsLogger.LogLevel.LOG_ERROR);
                // When the name is unknown, CreateViewModel returns null and that null is cached,
                // so later calls with the key return null without another attempt.
                viewModel = CreateViewModel(viewName, view);
                viewModelList.Add(key, viewModel);
            }

            return viewModel;
        }

        private static ViewModelBase CreateViewModel(string viewName, IBaseView view = null)
        {
            ViewModelBase viewModel = null;

            // A name that matches no case leaves viewModel null.
            switch (viewName)
            {
                case "MainView":
                    viewModel = new MainViewModel(view);
                    break;
                case "SettingView":
                    viewModel = new SettingViewModel(view);
                    break;

                case "MainGroupView":
                    viewModel = new MainGroupViewModel(view);
                    break;
                case "DetailView":
                    viewModel = new DetailViewModel(view);
                    break;
                case "HotelGuestView":
                    viewModel = new HotelGuestViewModel(view);
                    break;
                case "DeleteAppPopupView":
                    viewModel = new DeleteAppsViewModel(view);
                    break;
                case "AutoUpdatePopupView":
                    // This type is built without the view, so any view passed for this name is
                    // ignored.
                    viewModel = new AutoUpdateViewModel();
                    break;
                case "UsbInstallPopupView":
                    viewModel = new UsbInstallViewModel(view);
                    break;
            }

            return viewModel;
        }
    }
}
