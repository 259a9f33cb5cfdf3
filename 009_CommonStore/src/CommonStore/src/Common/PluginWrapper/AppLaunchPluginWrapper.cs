/*
 * Wraps a plug-in created by the name "AppLaunchPlugin" behind a single shared instance and
 * forwards launch, switcher and stop requests to it through CallAPI with positional object arrays.
 * LaunchApp and SetSwitchersAvailable call Init first, so the plug-in is created on first use.
 * Stop does not call Init, so it only reaches the plug-in after one of those methods has run.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFSdk;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CommonStore
{
    public class AppLaunchPluginWrapper
    {
        private static AppLaunchPluginWrapper instance = new AppLaunchPluginWrapper();
        /// <summary>
        /// Set only after the factory call returns. If creation throws, the next call retries; if
        /// it returns null, that null is kept and creation is never tried again.
        /// </summary>
        private bool bInit = false;

        private IUtilityPlugInBase plugin = null;

        public AppLaunchPluginWrapper()
        {

        }

        public static AppLaunchPluginWrapper Instance
        {
            get { return instance; }
        }

        private void Init()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                if (!bInit)
                {
                    plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("AppLaunchPlugin");
                    bInit = true;
                }
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                // Creation errors are logged and swallowed, leaving plugin null, so callers log
                // and skip the call.
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        public void LaunchApp(string launchType, string appId, string callerId, string contentId, string amazonType, string payload, string bundle, Action<JObject> cb, FluxView lastFocus) {
            Init();

            AppsLogger.Log("plugin :" + plugin, AppsLogger.LogLevel.LOG_ERROR);
            if (plugin != null)
            {
                // The array is positional: launch type, app id, the serialized bundle, the
                // callback and the last focused view must stay at indexes 0 to 4.
                object[] param = new object[5];
                param[0] = launchType;
                param[1] = appId;
                // The four ids are packed into one JSON object and passed as a string. relocateApp
                // is always present with a null value.
                JObject bundleObj = new JObject();
                bundleObj["callerId"] = callerId;
                bundleObj["contentId"] = contentId;
                bundleObj["amazonType"] = amazonType;
                bundleObj["payload"] = payload;
                bundleObj["relocateApp"] = null;
                param[2] = bundleObj.ToString();
                param[3] = cb;
                param[4] = lastFocus;
                plugin.CallAPI("LaunchApp", param);
            }
            else 
            {
                AppsLogger.Log("not init or plugin is null", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        public void SetSwitchersAvailable(bool noNeedReadTTS = false, bool noNeedCheckUpdate = false, bool noNeedCheckSSO = false, bool noNeedCheckAuth = false)
        {
            Init();

            AppsLogger.Log("plugin :" + plugin, AppsLogger.LogLevel.LOG_ERROR);
            if (plugin != null)
            {
                object[] param = new object[4];
                param[0] = noNeedReadTTS;
                param[1] = noNeedCheckUpdate;
                param[2] = noNeedCheckSSO;
                param[3] = noNeedCheckAuth;
                plugin.CallAPI("SetSwitchersAvailable", param);
            }
            else
            {
                AppsLogger.Log("not init or plugin is null", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        public void Stop()
        {
            AppsLogger.Log("bInit = " + bInit + " ,plugin = " + plugin, AppsLogger.LogLevel.LOG_ERROR);
            if (bInit == true && plugin != null)
            {
                // Stop passes null instead of an argument array.
                plugin.CallAPI("Stop", null);
            }
            else
            {
                AppsLogger.Log("not init or plugin is null", AppsLogger.LogLevel.LOG_ERROR);
            }
        }
    }
}
