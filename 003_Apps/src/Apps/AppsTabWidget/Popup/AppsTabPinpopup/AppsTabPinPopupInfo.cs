/*
 * Registers the PIN popup under the command "AppsTabPinPopupInfo" and routes OnShow and OnHide to
 * the AppsTabPinPopup singleton; the eager static instance performs this wiring on first use of
 * the type.
 */
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabPinPopupInfo : AppsTabWidgetInfo
    {
        #region [Constructor/Destructor]
        public static AppsTabPinPopupInfo GetInstance()
        {
            return instance;
        }

        public AppsTabPinPopupInfo()
        {
            Command = "AppsTabPinPopupInfo";
            Doxygen = "key: appId, isLocked; reply: PIN_ACCEPTED";
            OnShow += AppsTabPinPopup.Instance.Show;
            OnHide += AppsTabPinPopup.Instance.OnHide;
        }
        #endregion

        #region [Attributes]
        private static AppsTabPinPopupInfo instance = new AppsTabPinPopupInfo();
        #endregion
    }
}
