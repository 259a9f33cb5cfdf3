/*
 * Holds a category's display data. Update loads the JSON stored for the parent's InstanceID and
 * parses it into type, title, colour and icon fields. CategoryTitle exposes the parsed title,
 * which stays null until Update has run.
 */
using System.Runtime.Serialization.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.AppsCommon;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components
{
    internal class CompATCategoryElement : Element
    {
        public CompATCategoryElement(Entity parent,string json)
            :base(parent, json)
        {
        }

        public override void Update()
        {
            this.UIJson = PreviewManager.GetInstance().Data(Parent?.InstanceID);
            AppsCommonLogger.Debug($"UIJson:{UIJson}");

            // Example: a blank entry for a parent whose ID is "X" gives a default object titled
            // "X", and its serialized form replaces UIJson, so UIJson is not left blank. Malformed
            // JSON is not caught here and propagates out of Update.
            if (!string.IsNullOrWhiteSpace(this.UIJson))
            {
                elementData = JsonConvert.DeserializeObject<ATCategoryElementData>(UIJson);
            }
            else
            {
                elementData = new ATCategoryElementData();
                elementData.title = Parent?.ID;
                this.UIJson = JsonConvert.SerializeObject(elementData);
            }
            AppsCommonLogger.Debug($"CompATCategoryElement UIJson: {UIJson}");
        }

        public string CategoryTitle()
        {
            return elementData?.title;
        }

        private class ATCategoryElementData
        {
            public string type;
            public string title;
            public string bg_color;
            public string focused_bg_icon;
            public string unfocused_bg_icon;
        }
        private ATCategoryElementData elementData;
    }
}
