/*
 * Wraps calls into the platform MBR service and logs and swallows any exception they throw. The
 * two getters return the default instance built before the call when the call throws, so callers
 * always get an object back. SetMbrNameToMbr filters by wizard entry mode and passes the head-end,
 * device type and MBR name from the setting info for six listed modes.
 */
using CSServiceProvider.CommonUtil;
using System;
using Tizen.TV.System.Mbr;

namespace CSServiceProvider
{
    public class MbrApi
    {
        /// <summary>
        /// Queries MBR for the activity record of the given source type; a thrown exception is
        /// logged and the default instance is returned instead.
        /// </summary>
        public static ActivityInfoUnit GetActivityInfoBySourceForStb(int sourceType)
        {
            ActivityInfoUnit activityInfo = new ActivityInfoUnit();

            try
            {
                Mbr.GetActivityInfoBySourceForStb(sourceType, out activityInfo);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return activityInfo;
        }

        public static ActivityInfo GetActivityInfo()
        {
            ActivityInfo activityInfo = new ActivityInfo();

            try
            {
                Mbr.GetActivityInfo(out activityInfo);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return activityInfo;
        }

        /// <summary>
        /// The six listed modes all map to from-type 4, and PROVIDER_SETUP_SETTING and every other
        /// mode, such as LIVE_TV_SETTING or UNKNOW_CASE, return without calling MBR.
        /// </summary>
        public static void SetMbrNameToMbr(SettingActiveData eActivateType, SettingViewInfo settingInfo)
        {
            Log.Err($"eActivateType:{eActivateType}");
            if(eActivateType == SettingActiveData.PROVIDER_SETUP_SETTING)
            {
                return;
            }
            // -1 never reaches MBR, because every path past the switch has replaced it with 4.
            int nFromType = -1;
            switch (eActivateType)
            {
                case SettingActiveData.ONTV_SETTING:
                case SettingActiveData.PNP_SETTING:
                case SettingActiveData.MBR_SETTING:
                case SettingActiveData.HOT_PLUG_SETTING:
                case SettingActiveData.TV_SETUP_SETTING:
                case SettingActiveData.PROVIDER_RECOMMEND_SETUP:
                    nFromType = 4;
                    break;
                default:
                    return;
            }
            SetMbrActivateData(nFromType, settingInfo);
        }

        /// <summary>
        /// A throw here, including one caused by a null settingInfo, is logged and dropped.
        /// </summary>
        private static void SetMbrActivateData(int nFromType, SettingViewInfo settingInfo)
        {
            try
            {
                Tizen.TV.System.Mbr.Mbr.SetMbrActivateData(nFromType, settingInfo.strHeadEnd, settingInfo.strDeviceType, settingInfo.strMbrName);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

    }
}
