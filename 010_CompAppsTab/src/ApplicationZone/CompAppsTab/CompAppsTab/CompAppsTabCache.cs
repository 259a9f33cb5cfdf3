/*
 * Tells the component framework what preview cache exists for the apps tab. GetItems fetches the
 * children stored under CompAppsTab.CLASS_ID from PreviewManager, logs each one, and records in
 * AppsDeviceInfo.bAppsTabCacheExist whether the cache is present. It returns true whatever
 * PreviewManager returns.
 */
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;


namespace Tizen.Tv.App.CoBA.Components
{
    public class CompAppsTabCache : ComponentCache
    {
        private Component parent;
        public string InstanceID { get; set; }

        public CompAppsTabCache(Component component, string instanceId) : base(component)
        {
            AppsCommonLogger.Debug("CompAppsTabCache BEGIN");
            AppsCommonLogger.Debug("instanceId: " + instanceId);

            InstanceID = instanceId;

            parent = component;

            AppsCommonLogger.Debug("CompAppsTabCache END");
        }

        public override bool GetItems(out string[] items)
        {
            AppsCommonLogger.Debug("CompAppsTabCache::GetItems BEGIN");

            // PreviewManager cache
            items = PreviewManager.GetInstance().Childs(CompAppsTab.CLASS_ID);

            AppsCommonLogger.Debug("item count = " + items?.Length);

            for (int i = 0; i < items?.Length; i++)
            {
                AppsCommonLogger.Debug("item = " + items[i]);
            }

            // An empty array sets the flag to false; one or more items set it to true.
            if (items?.Length == 0)
            {
                AppsCommonLogger.Debug("There is no cache data in PreviewManager.");

                AppsDeviceInfo.Instance.bAppsTabCacheExist = false;
            }
            else
            {
                AppsCommonLogger.Debug("Already contain Apps Tab cache.");

                AppsDeviceInfo.Instance.bAppsTabCacheExist = true;
            }

            AppsCommonLogger.Debug("CompAppsTabCache::GetItems End");

            return true;
        }
    }
}
