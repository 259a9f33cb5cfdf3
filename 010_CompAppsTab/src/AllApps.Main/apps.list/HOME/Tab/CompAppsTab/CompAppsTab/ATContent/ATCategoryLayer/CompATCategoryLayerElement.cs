/*
 * Holds one category layer's UI JSON. Update re-reads it from PreviewManager under the parent's
 * instance ID, the same key CompATCategoryLayer uses.
 */
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    internal class CompATCategoryLayerElement : Element
    {
        public CompATCategoryLayerElement(
            Entity parent,
            string json = null)
            : base(parent, json)
        {
        }

        public override void Update()
        {
            UIJson = PreviewManager.GetInstance().Data(Parent?.InstanceID);
            AppsCommonLogger.Debug("CompLPCategoryLayerElement UIJson: " + UIJson);
        }
    }
}
