/*
 * Builds the display description for the apps tab's single element. Update writes a JSON object
 * into UIJson with a localized title, the type "MultiTab" and the unfocused background icon path.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompAppsTabElement : Element
    {
        public CompAppsTabElement(Entity parent, string json = null) : base(parent, json)
        {
            AppsCommonLogger.Debug("CompAppsTabElement BEGIN");

            AppsCommonLogger.Debug("CompAppsTabElement END");
        }

        public override void Update()
        {
            AppsCommonLogger.Debug("CompAppsTabElement::Update BEGIN");

            JObject objTemp = new JObject();
            // The title text comes from the language resources that Factory.LoadDependencies loads
            // before the components are registered.
            objTemp.Add("title", AppsLanguageResources.GetText("COM_SID_APPSTORE_CDNOV_APPS"));
            objTemp.Add("type", "MultiTab");
            objTemp.Add("unfocused_bg_icon", AppsResourceManager.GetImagePath() + "home_i_bg_tab_selected.webp");

            JObject objJson = objTemp;
            base.UIJson = objJson.ToString();
            AppsCommonLogger.Debug("CompAppsTabElement::Update END. UIJson = " + base.UIJson);
        }
    }
}
