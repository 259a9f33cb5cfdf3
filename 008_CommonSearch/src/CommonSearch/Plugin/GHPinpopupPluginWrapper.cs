/*
 * Exposes one eagerly created pin popup plugin wrapper instance whose only own behavior is setting
 * the inherited plugin name in its private constructor.
 */
namespace Tizen.TV.Service.CommonSearch
{
    class GHPinpopupPluginWrapper : PinPopupPluginWrapperBase
    {
        private GHPinpopupPluginWrapper()
        {
            pluginName = "GHRatingLockPinPopupPlugin";
        }

        public static GHPinpopupPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }
        private static GHPinpopupPluginWrapper instance = new GHPinpopupPluginWrapper();
    }
}
