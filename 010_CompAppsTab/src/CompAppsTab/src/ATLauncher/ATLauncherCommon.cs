/*
 * Builds and refreshes the context menu of the focused app tile. AttachMenu reads extra_app_id
 * from the element's UIJson, creates the menu items and sets each item's Enable flag. UpdateMenu
 * later recomputes those flags on the existing items and calls Update on each. Both go through
 * IsVisible, which maps a menu slot to one option check. LFD models leave out the Lock item, so
 * slot positions are shifted to keep the checks aligned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;
using App = Tizen.Applications.Application;

namespace Tizen.TV.Service.AppsTab
{
    public class ATLauncherCommon
    {
        /// <summary>
        /// Returns false when comp or its CurrentElement is null, and true otherwise, even when the
        /// resulting menu is empty.
        /// </summary>
        public static bool AttachMenu(Component comp)
        {
            if (comp == null)
                return false;

            AppsCommonLogger.Debug($"comp.InstanceID :{comp.InstanceID}");

            var element = comp.CurrentElement;
            if (element == null)
                return false;

            AppsCommonLogger.Debug($"element.Parent :{element.Parent}, element.ElementID :{element.ElementID}");
            AppsCommonLogger.Debug($"element.UIJson :{element.UIJson.ToString()}");
            // The element's UIJson is parsed, and only its "extra_app_id" field is read.
            JObject? Json = JObject.Parse(element?.UIJson);
            if (Json == null)
                return false;

            var appId = Json["extra_app_id"].ToString();
            AppsCommonLogger.Debug($"appId :{appId}");

            List<CoBA.BPI.MenuItem>? menu = new List<CoBA.BPI.MenuItem>();
            // An empty appId skips item creation, so the element gets an empty menu.
            if (appId != "")
            {
                menu.Add(new LauncherMenuAddToHome(comp));
                menu.Add(new LauncherMenuDelete(comp));

                // On LFD models the Lock item is left out, so the list holds four items instead of
                // five.
                if(!AppsCommonFunction.IsLFDModel()){
                    menu.Add(new LauncherMenuLock(comp));
                }
                
                menu.Add(new LauncherMenuReinstall(comp));
                menu.Add(new LauncherMenuViewDetail(comp));

                // Because || binds tighter than ?:, the test is (i < 2 || !LFD). On LFD, i=2
                // (Reinstall) maps to 3 and i=3 (View Detail) maps to 4, so each item reaches its
                // own case in IsVisible; on other models i is used unchanged.
                for (int i = 0; i < menu.Count; i++)
                    menu[i].Enable = IsVisible(i < 2 || !AppsCommonFunction.IsLFDModel() ? i : i + 1, appId);
            }

            // Each call replaces the whole menu rather than adding to it.
            element.Menu = menu;
            return true;
        }

        /// <summary>
        /// Maps a slot index to one option check; a null appId or an index outside the switch cases
        /// yields false.
        /// </summary>
        private static bool IsVisible(int menuIndex, string appId)
        {
            if (appId == null)
                return false;

            AppsCommonLogger.Debug($"appId : {appId}, menuIndex : {menuIndex.ToString()}");

            bool bAvailable = false;
            switch (menuIndex)
            {
                case 0: // Add to Home
                    bAvailable = AppsCommonFunction.CheckOptionAvailable((int)AppsCommonFunction.AVAILABLE_OPTION.ADD_TO_HOME, appId);
                    if (bAvailable == true)
                    {
                        var isInHome = false;
                        var isInEtcPanel = false;
                        // Add to Home is enabled only when the option check passes and isInHome
                        // comes back true; isInEtcPanel does not affect the result.
                        AppsCommonFunction.IsAvailableAddToHome(appId, out isInHome, out isInEtcPanel);
                        bAvailable = isInHome;
                    }
                    break;
                case 1: // Delete
                    bAvailable = AppsCommonFunction.CheckOptionAvailable((int)AppsCommonFunction.AVAILABLE_OPTION.DELETE, appId);
                    break;
                case 2: // Lock
                    bAvailable = AppsCommonFunction.CheckOptionAvailable((int)AppsCommonFunction.AVAILABLE_OPTION.LOCK, appId);
                    break;
                case 3: // Reinstall
                    bAvailable = AppsCommonFunction.CheckOptionAvailable((int)AppsCommonFunction.AVAILABLE_OPTION.REINSTALL, appId);
                    break;
                case 4: // View Detail
                    bAvailable = AppsCommonFunction.CheckOptionAvailable((int)AppsCommonFunction.AVAILABLE_OPTION.VIEW_DETAIL, appId);
                    break;
                case 5: // Open-in-browser
                    bAvailable = AppsCommonFunction.CheckOptionAvailable((int)AppsCommonFunction.AVAILABLE_OPTION.OPEN_WITH_BROWSER, appId);
                    break;
            }
            AppsCommonLogger.Debug($"bAvailable : {bAvailable.ToString()}");

            return bAvailable;
        }

        /// <summary>
        /// Expects element.Menu to have been built by AttachMenu, in the same item order and under
        /// the same LFD setting. Only Enable changes here, and each item is then told to refresh.
        /// </summary>
        public static void UpdateMenu(Component comp)
        {
            if (comp == null)
                return;

            AppsCommonLogger.Debug($"comp.InstanceID :{comp.InstanceID}");

            var element = comp.CurrentElement;
            if (element == null)
                return;

            JObject? Json = JObject.Parse(element?.UIJson);
            if (Json == null)
                return;

            var appId = Json["extra_app_id"].ToString();
            AppsCommonLogger.Debug($"appId :{appId}");

            List<CoBA.BPI.MenuItem>? menu = element.Menu;
            for (int i = 0; i < menu.Count; i++)
            {
                // Uses the same slot mapping as AttachMenu; if the two differ, items would be
                // enabled by another option's check.
                menu[i].Enable = IsVisible(i < 2 || !AppsCommonFunction.IsLFDModel() ? i : i + 1, appId);
                menu[i].Update();
            }
        }
    }
}
