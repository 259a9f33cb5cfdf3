using System.Globalization;
using System.Resources;

namespace StoreTextResources.TVResources
{
    /// <summary>
    /// The store's text by string id (SID), in the culture set by SetCulture.
    /// </summary>
    public class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("StoreTextResources.TVResources.Resources", typeof(Resources).Assembly);
        private static CultureInfo culture;

        public static void SetCulture(CultureInfo cultureInfo)
        {
            culture = cultureInfo;
        }

        public static string GetStringValueFromSID(string sid, CultureInfo cultureInfo = null)
        {
            return resourceManager.GetString(sid, cultureInfo ?? culture);
        }
    }
}
