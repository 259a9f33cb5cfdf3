/*
 * Singleton PIN popup that leaves pluginName null, so the base class creates the default
 * SAFPinPopupPlugin on first show.
 */
using LitJson;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    public class PinPopupPluginWrapper:PinPopupPluginWrapperBase
    {
        private static readonly PinPopupPluginWrapper instance = new PinPopupPluginWrapper();
        public static PinPopupPluginWrapper Instance => instance;

        private PinPopupPluginWrapper() { }
    }
}
