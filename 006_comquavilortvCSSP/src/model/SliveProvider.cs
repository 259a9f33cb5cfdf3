/*
 * Keeps the last chosen provider details and activity in memory in a single instance. Each setter
 * updates that copy and then rewrites the whole JSON object {"config":{...}} under
 * db/mw/mso_config. UpdateCachMsoConfig runs the other way, reading the stored object back into
 * CommonData.primarySettingViewInfo. SetFixedMsoData is the main path: it takes a row of the
 * filter result and pushes it into the config, the cache, the set-up settings and the MBR name, in
 * that order.
 */
using System;
using System.Collections.Generic;
using CSServiceProvider.CommonUtil;
using Newtonsoft.Json.Linq;
using Types = Tizen.TV.Broadcast.Hybridcast.Types;

namespace CSServiceProvider
{
    /// <summary>
    /// Writes the chosen provider and line-up into the TV's live-content configuration
    /// (the middleware's MSO config, vconf db/mw/mso_config).
    /// </summary>
    public class SliveProvider
    {
        private const string Vconf_Key_Mso_Config = "db/mw/mso_config";

        /// <summary>
        /// The private constructor leaves this as the only instance.
        /// </summary>
        public static SliveProvider Instance { get; } = new SliveProvider();

        /// <summary>
        /// WriteMsoConfig serializes only this object and activityID, so fields kept elsewhere are
        /// not written.
        /// </summary>
        private LiveMSOAdditionInfor msoInfor = new LiveMSOAdditionInfor();
        private Types.LiveContentActivity activityID = Types.LiveContentActivity.None;

        private SliveProvider()
        {
        }

        public void Init()
        {
            Log.Start();
            // Init fills the primary cache from storage but leaves msoInfor empty until a setter
            // runs.
            UpdateCachMsoConfig();
        }

        public void SetMsoConfig(SettingViewInfo info, Types.LiveContentActivity eActivity)
        {
            Log.Err($"activity: {eActivity}, provider: {info.strProviderName}, source: {info.eTvSource}");
            activityID = eActivity;
            // The whole object is replaced, so fields that SettingViewInfo lacks, or leaves unset,
            // become null and are written as empty strings.
            msoInfor = new LiveMSOAdditionInfor
            {
                eTvSource = info.eTvSource,
                eTvSourceType = info.eTvSourceType,
                strCityName = info.strCityName,
                strDeviceType = info.strDeviceType,
                strHeadendId = info.strHeadEnd,
                strHeadendCity = info.strHeadEndCity,
                strLineUpID = info.strLineUpID,
                strMbrName = info.strMbrName,
                strMsoId = info.strMsoId,
                strMsoName = info.strMsoName,
                strMsoType = info.strMsoType,
                strProviderName = info.strProviderName,
                strTvSource = info.strTvSource,
            };
            WriteMsoConfig();
        }

        /// <summary>Fills the line-up of the filtered list's row into the setting and applies it.</summary>
        public void SetFixedMsoData(ref SettingViewInfo info, int index)
        {
            List<LineupInfo> lineupList = Filter.Filter.Instance.GetFilterResult();
            // An out-of-range index or a missing filter result changes nothing.
            if (lineupList == null || index < 0 || index >= lineupList.Count)
            {
                Log.Err($"invalid index {index}");
                return;
            }
            LineupInfo lineup = lineupList[index];
            info.strHeadEnd = lineup.headendID;
            info.strHeadEndCity = lineup.headendCity;
            info.strProviderName = lineup.deviceDisplayName;
            info.strMbrName = lineup.msoMbrName;
            info.strDeviceType = lineup.deviceType;
            info.strLineUpID = lineup.lineupID;
            info.strMsoName = lineup.msoName;
            info.strMsoId = lineup.msoID;
            info.strMsoType = lineup.msoServiceType;
            // Kept false so that SetVconfsConfig stores the zip code instead of clearing it.
            info.bClrZipCode = false;

            SetMsoConfig(info, Types.LiveContentActivity.None);
            CommonData.SetCacheMsoConfig(info);
            CCommonUtil.SetVconfsConfig(info, CommonData.primarySettingViewInfo);
            MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, info);
        }

        /// <summary>Reads the stored configuration back into the primary cache.</summary>
        public void UpdateCachMsoConfig()
        {
            // Returns with the cache unchanged if the key is missing or holds no "config" object.
            JObject config = VconfUtil.GetJObject(Vconf_Key_Mso_Config)?["config"] as JObject;
            if (config == null)
            {
                return;
            }
            SettingViewInfo primary = CommonData.primarySettingViewInfo;
            // Fields missing from the stored object overwrite the cache with empty strings; the
            // headend city and city name are not read back.
            primary.strProviderName = config["strProviderName"]?.ToString() ?? string.Empty;
            primary.strDeviceType = config["strDeviceType"]?.ToString() ?? string.Empty;
            primary.strLineUpID = config["strLineUpID"]?.ToString() ?? string.Empty;
            primary.strMsoId = config["strMsoId"]?.ToString() ?? string.Empty;
            primary.strMsoName = config["strMsoName"]?.ToString() ?? string.Empty;
            primary.strMbrName = config["strMbrName"]?.ToString() ?? string.Empty;
            primary.strHeadEnd = config["strHeadendId"]?.ToString() ?? string.Empty;
            primary.strTvSource = config["strTvSource"]?.ToString() ?? string.Empty;
            // The source is adopted only when it parses as an integer and a provider name is
            // stored; for example "source":"12" sets eTvSource to (Types.Source)12.
            if (int.TryParse(config["source"]?.ToString(), out int source) && config["strProviderName"] != null)
            {
                primary.eTvSource = (Types.Source)source;
            }
        }

        public void ClearVconfs()
        {
            Log.Start();
            SettingViewInfo empty = new SettingViewInfo();
            // Writes empty values through the normal path; the line-up key comes from the empty
            // info's source, or from the primary's as a fallback.
            CCommonUtil.SetVconfsConfig(empty, CommonData.primarySettingViewInfo);
        }

        public void ReSetRemoteContentEnv()
        {
            Log.Start();
            // Clears memory and both caches, then writes a config with empty fields and activity
            // None.
            msoInfor = new LiveMSOAdditionInfor();
            activityID = Types.LiveContentActivity.None;
            CommonData.primarySettingViewInfo.Reset();
            CommonData.curSettingViewInfo.Reset();
            WriteMsoConfig();
        }

        /// <summary>True when the stored provider's source is a connected HDMI input.</summary>
        public bool CheckMsoSourceConnection()
        {
            if (!CCommonUtil.CheciIfHdmiSource(msoInfor.eTvSource))
            {
                return false;
            }
            // Relies on HDMI1 to HDMI4 being consecutive in the enum: HDMI1 gives port 1 and HDMI3
            // gives port 3, read from "memory/sysman/hdmi3", where 1 means connected.
            int port = msoInfor.eTvSource - Types.Source.HDMI1 + 1;
            return VconfUtil.GetInt("memory/sysman/hdmi" + port) == 1;
        }

        /// <summary>The box's source (MBR event): the network channel of the stored provider follows it.</summary>
        public void SetMBRNetworkChannel()
        {
            // Only the source changes; the other stored fields are written again as they are.
            msoInfor.eTvSource = CommonData.curSettingViewInfo.eTvSource;
            WriteMsoConfig();
        }

        public void AppendSourceIDIntoActivityID()
        {
            // Only logs the current activity and source.
            Log.Err($"activity: {activityID}, source: {msoInfor.eTvSource}");
        }

        private void WriteMsoConfig()
        {
            JObject config = new JObject();
            config["strDeviceType"] = msoInfor.strDeviceType ?? string.Empty;
            // The source is written as an invariant-culture decimal string, the form
            // UpdateCachMsoConfig reads back with int.TryParse.
            config["source"] = ((int)msoInfor.eTvSource).ToString(System.Globalization.CultureInfo.InvariantCulture);
            config["strProviderName"] = msoInfor.strProviderName ?? string.Empty;
            config["strLineUpID"] = msoInfor.strLineUpID ?? string.Empty;
            config["strMsoId"] = msoInfor.strMsoId ?? string.Empty;
            config["strMsoName"] = msoInfor.strMsoName ?? string.Empty;
            config["strMbrName"] = msoInfor.strMbrName ?? string.Empty;
            config["strHeadendId"] = msoInfor.strHeadendId ?? string.Empty;
            config["strTvSource"] = msoInfor.strTvSource ?? string.Empty;
            config["strCityName"] = msoInfor.strCityName ?? string.Empty;
            // The activity is stored by its enum name, not its number.
            config["activity"] = activityID.ToString();
            JObject root = new JObject();
            root["config"] = config;
            VconfUtil.SetString(Vconf_Key_Mso_Config, root.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
