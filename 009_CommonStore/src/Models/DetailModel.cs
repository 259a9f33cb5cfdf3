/*
 * Plain data holders for the detail view of one store app. DetailModel carries text fields,
 * screenshots, privileges, related apps and in-app purchase data. Privileges, RelatedApps and
 * IapItem are the element types of its lists. Nothing here checks or converts values; each string
 * keeps whatever text it was given.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonStore
{
    public class DetailModel : BaseModel
    {
        public DetailModel()
        {
        }

        /// <summary>
        /// Every string property starts as null, not empty, so a value that was never assigned
        /// reads as null.
        /// </summary>
        public string accelerator { get; set; } = null;
        public string category { get; set; } = null;
        public string contact { get; set; } = null;
        public string description { get; set; } = null;
        public string fileDension { get; set; } = null;
        public string fileDecompSize { get; set; } = null;
        public string fileExtension { get; set; } = null;
        public string fileSize { get; set; } = null;
        public string gesture { get; set; } = null;
        public string gradeAvg { get; set; } = null;
        public string homepage { get; set; } = null;
        public string icon_r { get; set; } = null;
        public string icon { get; set; } = null;
        public string id { get; set; } = null;
        public string multiScreen { get; set; } = null;
        public string pointer { get; set; } = null;
        public string rated { get; set; } = null;
        public string ratedIcon { get; set; } = null;
        public string requiredVersion { get; set; } = null;
        public string screenshot1 { get; set; } = null;
        public string screenshot2 { get; set; } = null;
        public string screenshot3 { get; set; } = null;
        public string screenshot4 { get; set; } = null;
        public string title { get; set; } = null;
        public string titleLang { get; set; } = null;
        public string titleLangDesc { get; set; } = null;
        public string updated { get; set; } = null;
        public string usbInstall { get; set; } = null;
        public string nativePrivilege { get; set; } = null;
        public string vendor { get; set; } = null;
        public string version { get; set; } = null;
        public string size { get; set; } = null;
        public string installedSize { get; set; } = null;
        public string uninstalledSize { get; set; } = null;
        public string userRating { get; set; } = null;
        /// <summary>
        /// Both lists stay null until they are assigned, unlike IapProductDetails.
        /// </summary>
        public IList<Privileges> privileges { get; set; } = null;
        public IList<RelatedApps> relatedApps { get; set; } = null;

        public string IapSupport { get; set; } = null;
        /// <summary>
        /// A field, not a property, created as an empty list so items can be added without a null
        /// check.
        /// </summary>
        public List<IapItem> IapProductDetails = new List<IapItem>();
        public string IapTotalCount { get; set; } = null;
        /// <summary>
        /// Also a plain field, false until a caller sets it.
        /// </summary>
        public bool IsTermsChecked = false;
    }

    /// <summary>
    /// One entry of privileges, holding only a name.
    /// </summary>
    public class Privileges
    {
		public string name { get; set; } = null;
    }

    /// <summary>
    /// One entry of relatedApps, reusing the id, title, icon and version names of DetailModel.
    /// </summary>
    public class RelatedApps
    {
		public string icon_r { get; set; } = null;
		public string icon { get; set; } = null;
		public string id { get; set; } = null;
		public string title { get; set; } = null;
		public string titleLang { get; set; } = null;
		public string version { get; set; } = null;
    }

    /// <summary>
    /// One in-app product, with its name, currency code and price all kept as strings.
    /// </summary>
    public class IapItem
    {
		public string productName { get; set; } = null;
		public string productCurrencyCode { get; set; } = null;
		public string productPrice { get; set; } = null;
    }
}
