/*
 * Describes the BR PIN popup for AppsTabWidget. It holds the command name used as the dictionary
 * key and for registration, a doxygen description, and OnShow and OnHide bound to the popup
 * singleton's Show and OnHide.
 */
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabBRPinPopupInfo : AppsTabWidgetInfo
    {
        #region [Constructor/Destructor]
        public static AppsTabBRPinPopupInfo GetInstance()
        {
            return instance;
        }

        public AppsTabBRPinPopupInfo()
        {
            Command = "AppsTabBRPinPopupInfo";
            Doxygen = "key: uiJson, value: {title, comp, number}";
            // AppsTabWidget calls OnShow with the command values and the reply callback, which
            // matches the parameters of Show.
            OnShow += AppsTabBRPinPopup.Instance.Show;
            OnHide += AppsTabBRPinPopup.Instance.OnHide;
        }
        #endregion

        #region [Attributes]
        /// <summary>
        /// Building this instance reads AppsTabBRPinPopup.Instance, which creates that singleton
        /// and loads its PIN.
        /// </summary>
        private static AppsTabBRPinPopupInfo instance = new AppsTabBRPinPopupInfo();
        #endregion
    }
}
