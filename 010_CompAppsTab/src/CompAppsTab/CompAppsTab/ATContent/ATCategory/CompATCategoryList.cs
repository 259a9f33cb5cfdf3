/*
 * Supplies the child list of a category component from PreviewManager. GetItems turns each child
 * ID either into a component ID named in that child's data or into a layer component ID built from
 * the child ID. Children with no stored data are dropped.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.AppsCommon;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components
{
    internal class CompATCategoryList : ComponentCache
    {
        private Component parent;
        public string InstanceID { get; set; }

        public CompATCategoryList(Component component, string instanceId)
            : base(component)
        {
            InstanceID = instanceId;
            parent = component;
        }

        public override bool GetItems(out string[] items)
        {
            AppsCommonLogger.Debug("GetItems for " + InstanceID);
            items = PreviewManager.GetInstance().Childs(InstanceID);
            // With no child list, the method returns false and leaves items null.
            if (items == null)
            {
                return false;
            }
            else if (PreviewManager.GetInstance().Childs(InstanceID) == null)
            {
                items = new string[]{};
                return false;
            }
            else
            {
                List<string> childList = new List<string>();
                var count = items.Length;
                AppsCommonLogger.Debug("Count : " + count);
                for (int i = 0; i < count; i++)
                {
                    string component_json = PreviewManager.GetInstance().Data(items[i]);
                    // Children whose data is blank are skipped. The result can therefore be
                    // shorter than the child list, or even empty, and the method still returns
                    // true.
                    if (string.IsNullOrWhiteSpace(component_json))
                    {
                        AppsCommonLogger.Debug("Section " + items[i] + " doesn't have data at PreviewManager.. " +
                                                "Skip this as a child.");
                        continue;
                    }

                    var content = "";
                    // This is a plain substring test on the raw JSON text. Any occurrence of the
                    // text, not only a top-level property, sends the child through
                    // ParseAdditionalSection.
                    if (component_json.Contains("additional_section_id"))
                    {
                        content = ParseAdditionalSection(component_json);
                    }
                    else
                    {
                        // Example: a child "A" whose data lacks that key becomes the component ID
                        // built from "d/apps.tab.content.layer" and "A".
                        content = Component.ComponentID(CompATCategory.CLASS_ID + ".layer", items[i]);
                    }

                    childList.Add(content);
                }

                items = childList.ToArray();
            }
            return true;
        }

        private string ParseAdditionalSection(string json)
        {
            // Returns "" when the JSON fails to parse, and null when the property is absent from
            // the top-level object.
            var header = "";
            try
            {
                JObject jsonObj = JObject.Parse(json);
                header = jsonObj["additional_section_id"]?.ToString();
            }
            catch (System.Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }

            return header;
        }
    }
}
