/*
 * Reads product feature flags from system_info custom keys, one key per method, and logs most of
 * the results. GetProductType combines several of these reads into one ProductType, so its result
 * depends on the order in which the flags are tested.
 */
using Tizen.TV.Logger;
using Tizen.TV.System.Config;

namespace CSServiceProvider
{
    /// <summary>
    /// FMS Util for SI device
    /// </summary>
    public static class FmsUtil
    {
        /// <summary>
        ///    Get EWBS_FMS value 
        /// </summary>
        public static int GetEwbsFMSValue()
        {
            Log.Err("");
            return system_info.GetCustomInt("com.quavilor/featureconf/ewbs_support");
        }

        /// <summary>
        /// GetResolutionHeight and GetDeviceSID return the stored value as read, with no logging or
        /// validation.
        /// </summary>
        public static int GetResolutionHeight()
        {
            return system_info.GetCustomInt("com.quavilor/featureconf/product.osd_resolution_height");
        }

        public static string GetDeviceSID()
        {
            return system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
        }

        public static bool CheckIfSupportTuner()
        {
            bool bSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.connectivity.rf_tuner_support");
            Log.Err($"rf_tuner_support:{bSupport}");

            return bSupport;
        }

        public static bool CheckIfSupportMBR()
        {
            bool bSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/mbr_support");
            Log.Err($"bSupport:{bSupport}");

            return bSupport;
        }

        public static bool CheckIfProjector()
        {
            bool bSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
            Log.Err($"rf_tuner_support:{bSupport}");

            return bSupport;
        }

        public static bool CheckIfSmartMonitor()
        {
            bool bSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            Log.Err($"rf_tuner_support:{bSupport}");

            return bSupport;
        }

        public static bool CheckIfFlip()
        {
            bool bSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            Log.Err($"rf_tuner_support:{bSupport}");

            return bSupport;
        }

        public static bool CheckIfKiosk()
        {
            bool bSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.kiosk_feature_support");
            Log.Err($"rf_tuner_support:{bSupport}");

            return bSupport;
        }

        /// <summary>
        /// Signage means product type 4 with pensee_support off. For the same flag values
        /// CheckIfFlip is true only when pensee_support is on, so the two checks never both return
        /// true.
        /// </summary>
        public static bool CheckIfSignage()
        {
            int nProductType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
            bool bIsPensee = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            Log.Err($"nProductType: {nProductType}, bIsPensee: {bIsPensee}");

            if ((4 == nProductType) && (false == bIsPensee))
            {
                return true;
            }

            return false;
        }

        public static bool IsSupportAutoDetection()
        {
            bool bSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/autodetection.mvpd_support");
            Log.Err($"rf_tuner_support:{bSupport}");

            return bSupport;
        }

        /// <summary>
        /// Picks the first match in a fixed precedence: wall version 1 or 2, then projector, smart
        /// monitor, flip, kiosk and signage, and TV when nothing matches.
        /// </summary>
        public static ProductType GetProductType()
        {
            // The wall version is tested first, so a value of 2 returns ProductTypeOscarp even on
            // a device whose projector flag is also set.
            int nWallVersion = system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
            Log.Err($"nWallVersion:{nWallVersion}");

            if (1 == nWallVersion)
            {
                return ProductType.ProductTypeTheWall;
            }
            else if (2 == nWallVersion)
            {
                return ProductType.ProductTypeOscarp;
            }

            // Each later flag is read only when all earlier ones are false, so a device reporting
            // both smart monitor and kiosk support comes back as a smart monitor.
            if (CheckIfProjector())
            {
                return ProductType.ProductTypeProjector;
            }
            else if (CheckIfSmartMonitor())
            {
                return ProductType.ProductTypeSmartMonitor;
            }
            else if (CheckIfFlip())
            {
                return ProductType.ProductTypeFlip;
            }
            else if (CheckIfKiosk())
            {
                return ProductType.ProductTypeQuavilorKiosk;
            }
            else if (CheckIfSignage())
            {
                return ProductType.ProductTypeSignage;
            }
            return ProductType.ProductTypeTV;
        }
    }
}
