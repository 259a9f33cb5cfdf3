/*
 * Plain data holder for one app's beta-test details: identifiers, target group tag, guide text,
 * activation code, two flags and the normal and beta version strings, all defaulting to empty or
 * false.
 */
using Tizen.TV.Service.Flux.SAF;
using Newtonsoft.Json;
using LitJson;
using Tizen.TV.Service.BaseClass;

namespace Tizen.TV.Service.CommonStore
{
    public class BetaTestAppInfo
    {
        public string appid = "";
        public bool NormalAppSupported = false;
        public bool IsBetaVersionInstalled = false;

        public string betaTargetGroupTag = "";
        public string betaAppGuide = "";
        public string builtinApp = "";
        public string packageName = "";
        public string activationcode = "";

        public string NormalAppVersion = "";
        public string BetaAppVersion = "";
    }
}
