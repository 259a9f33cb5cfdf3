namespace Tizen.TV.Service.CommonStore
{
    using global::System.Collections.Generic;

    /// <summary>Contains all apps model.</summary>
    public static class AppModelContainer
    {
        /// <summary>
        /// One cached model per appId, shared process-wide and kept until Reset clears the whole
        /// dictionary.
        /// </summary>
        private static Dictionary<string, AppModel> modelList = new Dictionary<string, AppModel>();

        public static void Initialize()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public static void Reset()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            modelList.Clear();
        }

        /// <summary>Retrives the app model from container, first time, if model is not exist, it will be constructed.</summary>
        /// <param name="appId">A parameter used to construct the appModel and the key in container.</param>
        /// <returns>App model stored in container, its type is AppModel.</returns>
        public static AppModel GetAppModel(string appId)
        {
            AppModel model = null;
            try
            {
                AppsLogger.I("appId = " + appId);
                // A null appId makes ContainsKey throw, which the catch turns into a null return.
                // An empty appId is never cached and also yields null.
                if (modelList.ContainsKey(appId))
                {
                    AppsLogger.I("Model already exist!");
                    model = modelList[appId];
                }
                else
                {
                    AppsLogger.Log("Model is not exist, new it!", AppsLogger.LogLevel.LOG_ERROR);
                    if(!string.IsNullOrEmpty(appId))
                    {
                        model = new AppModel(appId);
                        // The model is added only after Init returns, so a model whose Init throws
                        // is not cached and the next call builds it again.
                        model.Init();
                        modelList.Add(appId, model);
                    }
                }
            }
            catch (global::System.Exception e)
            {
                AppsLogger.Log("GetAppModel exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return model;
        }

        /// <summary>
        /// Only models already cached are reset, in place, so callers holding them see the change.
        /// Ids not cached are skipped, and no model is created here.
        /// </summary>
        public static void UpdateAppModel(List<ChangeItem> changeItemList)
        {
            AppsLogger.Log("UpdateAppModel", AppsLogger.LogLevel.LOG_ERROR);

            foreach (var change in changeItemList)
            {
                AppsLogger.Log("change.appId:" + change.appId, AppsLogger.LogLevel.LOG_ERROR);
                if (modelList.ContainsKey(change.appId))
                {
                    modelList[change.appId].Reset();
                }
            }
        }
    }
}
