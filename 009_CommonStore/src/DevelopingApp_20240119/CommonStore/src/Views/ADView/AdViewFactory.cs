/*
 * Creates an AdView by calling the external factory's static CreateAdView through reflection, and
 * builds a local image banner in the same parent layout only when that call yields null.
 */
using Tizen.TV.Service.CommonStore;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.AdViewBridge
{
    public class AdViewFactory
    {
        public static AdView CreateAdView(Layout parentLayout, string placementId, string defaultAdUrl)
        {
            AppsLogger.Log("CreateAdView in");

            ClassReflect reflect = new ClassReflect(AdViewInfo.AdViewFactoryClass);
            object[] vals = { parentLayout, placementId, defaultAdUrl};
            object adViewInstance = reflect?.Invoke(AdViewFactoryInterface.CreateAdViewFunc, null, vals);
            // The wrapper is returned either way. With a null instance its forwarded calls do
            // nothing, and the banner shows defaultAdUrl instead.
            AdBannerView defaultBanner = (adViewInstance == null ? new AdBannerView(parentLayout, placementId, defaultAdUrl) : null);
            return new AdView(adViewInstance, defaultBanner);
        }
    }
}
