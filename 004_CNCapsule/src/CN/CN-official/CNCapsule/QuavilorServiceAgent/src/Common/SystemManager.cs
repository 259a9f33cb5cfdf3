/*
 * Answers device feature questions by reading custom boolean keys from Tizen system info, and
 * decides whether a voice-command domain is blocked on this device. IsForbiddenDomain calls all
 * four feature checks on every call and builds a list of unsupported domain names from their
 * results. It then tests the given domain against a fixed Stock and LifeService rule first, and
 * against that list second.
 */
using System.Collections.Generic;
using tv_internal = Tizen.TV.System;

namespace Tizen.TV.Service.CNCapsule
{
    static class SystemManager
    {
        public static bool IsSupportAmbient()
        {
            return tv_internal.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient_screen_support");
        }

        public static bool IsSupportMultiView()
        {
            bool isMultiViewSupport = tv_internal.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/multiview.support");
            Logger.Log("isMultiViewSupport " + isMultiViewSupport);
            return isMultiViewSupport;
        }

        public static bool IsSmartMonitor()
        {
            bool isSmartMonitor = tv_internal.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            Logger.Log("isSmartMonitor " + isSmartMonitor);
            return isSmartMonitor;
        }

        public static bool IsSupportQuavilorConnect()
        {
            bool isClientSupport = tv_internal.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/digitalbutler.support");
            Logger.Log("isClientSupport " + isClientSupport);
            return isClientSupport;

        }


        /// <summary>
        /// Returns true when the domain is blocked. List matching is exact and case-sensitive,
        /// while LifeService matches as a substring. For example, on a smart monitor "Gallery" and
        /// "LifeServiceFood" both return true, but "gallery" returns false. A null domain fails the
        /// == test and then throws at Contains.
        /// </summary>
        public static bool IsForbiddenDomain(string domain)
        {
            // Rebuilt on each call, so a changed feature flag takes effect on the next check with
            // no cached state.
            List<string> nonSupportDomainList = new List<string>();


            //Check domain
            Logger.Log("########### check forbidden domain ##############");

            //Ambient
            if (!IsSupportAmbient())
            {
                Logger.Log("########### Not Support Ambient ##############");
                nonSupportDomainList.Add("Ambient");
            }

            //IsSupportQuavilorConnect
            if (!IsSupportQuavilorConnect())
            {
                Logger.Log("########### Not Support QuavilorConnect ##############");
                nonSupportDomainList.Add("IoT");
            }

            //Multiview: Off -> not support MultiView
            if (!IsSupportMultiView())
            {
                Logger.Log("########### Not Support MultiView ##############");
                nonSupportDomainList.Add("MultiView");
            }

            //SmartMonitor
            if (IsSmartMonitor())
            {
                Logger.Log("########### SmartMonitor Not Support Gallery, TVChannel, MusicPlayback ##############");
                nonSupportDomainList.Add("Gallery"); //Disable "Gallery"
                nonSupportDomainList.Add("TVChannel");
                nonSupportDomainList.Add("MusicPlayback");
            }

            Logger.Log("######################################" + domain);

            //Check other domain
            if (domain == "Stock" || domain.Contains("LifeService"))
            {
                Logger.Log("Not support Stock, LifeService");
                return true;
            }

            //Common check
            if (nonSupportDomainList.IndexOf(domain) >= 0)
            {
                return true;
            }

            return false;
        }
    }
}
