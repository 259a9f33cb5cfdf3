/*
 * Provides a category layer's children. GetItems looks up the child IDs stored under InstanceID in
 * PreviewManager and rewrites each one into a tile component ID. The owning layer passes this list
 * to its ComponentControl.
 */
using Tizen.TV.Service.AppsCommon;

using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    class CompATCategoryLayerList : ComponentCache
    {
        private Component parent;
        /// <summary>
        /// This is the lookup key for GetItems, so it must be set before GetItems is called.
        /// </summary>
        public string InstanceID { get; set; }

        PreviewManager pm = PreviewManager.GetInstance();

        public CompATCategoryLayerList(
            Component parent)
        {
            this.parent = parent;
        }

        public CompATCategoryLayerList(
            Component parentComp,
            string instanceId)
        {
            parent = parentComp;
            InstanceID = instanceId;
        }

        private CompATCategoryLayerList()
        {

            AppsCommonLogger.Debug("CompLPCategoryLayerList Destructor " + InstanceID);
        }

        public void Dispose()
        {
        }

        public override bool GetItems(out string[] items)
        {
            AppsCommonLogger.Debug("parent:" + parent.Parent?.InstanceID + ", InstanceID: " + InstanceID);

            items = pm.Childs(InstanceID);

            // A null or empty child list returns false, with items left null or empty.
            if (items == null || items?.Length == 0)
            {
                AppsCommonLogger.Debug("item null");
                return false;
            }

            for (int i = 0; i < items.Length; i++)
            {

                // The returned array is rewritten in place, so for example child "A" becomes the
                // tile component ID built from "d/apps.tab.content.layer.tile" and "A".
                items[i] = Component.ComponentID("d/apps.tab.content.layer.tile", items[i]);
            }

            AppsCommonLogger.Debug("Instance ID : " + InstanceID + ", count : " + items.Length);

            return true;
        }
    }
}
