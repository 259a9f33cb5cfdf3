/*
 * Looks up localized strings by identifier and checks whether a setup mode name is one of a fixed
 * set of wizard modes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Tizen.Applications;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using TextResources;
using Tizen.TV.Service.Sso;

namespace NudgeService.Common
{
    /// <summary>
    /// resource util
    /// </summary>
    public class ResourceText
    {
        public static string R(string sid, CultureInfo cultureParam = null)
        {
            if (cultureParam == null)
            {
                cultureParam = TextResources.TextResources.Resources.Culture;
            }

            // Falls back to the identifier itself when there is no resource manager or no entry,
            // so an unknown sid comes back unchanged instead of null.
            return TextResources.TextResources.Resources.ResourceManager?.GetString(sid, cultureParam) ?? sid;
        }
    }

    /// <summary>
    /// Wizard Mode list
    /// </summary>

    public static class WizardTypeMode
    {
        public static readonly string[] types = { 
            "PNP_SETUP",
			"INITIAL_SETUP",
			"MOBILE_INITIAL_SETUP",
			"SMARTHUB_SETUP",
			"TV_SETUP",
			"TERMS_SETUP",
			"HOTPLUG_SETUP",
			"FULL_SSO_SETUP"
		};

        /// <summary>
        /// Exact, case-sensitive match against types; any other key returns false.
        /// </summary>
        public static bool IsBelong(string key)
        {
            Logger.Info(key);
            if (types.Contains<string>(key))
            {
                return true;
            }

            return false;
        }
    }
}
