// Replacement for the platform plug-in GHRatingLockPinPopupPlugin (Gaming Hub rating lock), written from its caller here (008 GHPinpopupPluginWrapper).
namespace Stubs.Plugins
{
    /// <summary>
    /// The Gaming Hub's PIN popup for rated games: the same popup, PIN check and event_pin_popup_* events
    /// as SAFPinPopupPlugin (its caller shares PinPopupPluginWrapperBase with the SAF one).
    /// </summary>
    public class GHRatingLockPinPopupPlugin : SAFPinPopupPlugin
    {
        public GHRatingLockPinPopupPlugin()
        {
            popupName = "GHRatingLockPinPopup";
        }
    }
}
