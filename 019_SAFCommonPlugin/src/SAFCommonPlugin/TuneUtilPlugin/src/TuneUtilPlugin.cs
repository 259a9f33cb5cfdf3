/*
 * Exposes channel tuning and channel lookups as a utility plug-in. A tune request stores the
 * channel number and source ID in fields, reads the current channel type (RF, IP or MBR) and
 * dispatches to the matching Tune method. List and ID queries forward to ChannelList and
 * CommonFunctions, choosing by the same channel type where it matters.
 */
using Tizen.TV.Service.SAFSdk;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.SAFCommonPluginLog;

namespace Tizen.TV.Service.TuneUtilPlugin
{
    public class TuneUtilPlugin : UtilityPlugIn
    {
        /// <summary>
        /// Set by SetTune and SetTuneWithAOVChecking before ChannelTune reads them. They keep the
        /// last requested values between calls.
        /// </summary>
        string channelNum = string.Empty;
        string sourceId = string.Empty;
        string deviceType = string.Empty;
        string lineupID = string.Empty;
        public TuneUtilPlugin()
        {
            PluginLogger.I("SAFCommonPlugin version: 4.23.12130");
        }

        /// <summary>
        /// RF and MBR pass the type through to ChannelList, while IP uses the MVPD list. Any other
        /// type returns the empty list created here.
        /// </summary>
        public List<string> GetChannelNumberList()
        {
            PluginLogger.I("IN GetChannelNumberList");
            string channelType = CommonFunctions.GetChannelType();
            List<string> list = new List<string>();

            switch (channelType)
            {
                case "RF":
                    list = ChannelList.GetChannelNumberList(channelType);
                    break;
                case "MBR":
                    list = ChannelList.GetChannelNumberList(channelType);
                    break;
                case "IP":
                    list = ChannelList.GetMVPDChannelNumberList();
                    break;
            }
            return list;
        }

        /// <summary>
        /// Source IDs are fetched only for RF and MBR. IP and unknown types return the empty list.
        /// </summary>
        public List<string> GetSourceIdList()
        {
            PluginLogger.I("IN GetSourceIdList");
            string channelType = CommonFunctions.GetChannelType();
            List<string> list = new List<string>();

            switch (channelType)
            {
                case "RF":
                case "MBR":
                    list = ChannelList.GetSourceIdList();
                    break;
                case "IP":
                    PluginLogger.I("Not support MVPD case to get SourceID");
                    break;
            }
            return list;
        }

        /// <summary>
        /// The channel type is read at call time, so the same inputs can take a different tune path
        /// if the configured type changes between calls.
        /// </summary>
        public void SetTune(string strChannelNum, string strSourceId)
        {
            PluginLogger.I("strChannelNum = " + strChannelNum + ",strSourceId = " + strSourceId);
            channelNum = strChannelNum;
            sourceId = strSourceId;
            string channelType = CommonFunctions.GetChannelType();
            ChannelTune(channelType);
            PluginLogger.I("End");
        }

        /// <summary>
        /// In AOV mode the values go to LaunchAOVMode and no tune is done. Otherwise the call falls
        /// through to SetTune, which stores the same values again and dispatches the tune.
        /// </summary>
        public void SetTuneWithAOVChecking(string strChannelNum, string strSourceId)
        {
            PluginLogger.I("strChannelNum = " + strChannelNum + ",strSourceId = " + strSourceId);
            channelNum = strChannelNum;
            sourceId = strSourceId;
            string channelType = CommonFunctions.GetChannelType();

            if(CommonFunctions.IsAOVMode())
            {
                CommonFunctions.LaunchAOVMode(channelType, channelNum, sourceId);
            }
            else
            {
                SetTune(strChannelNum, strSourceId);
            }
            PluginLogger.I("End");
        }

        /// <summary>
        /// Reports every channel as tunable without looking at its arguments.
        /// </summary>
        public bool CheckTunable(string strChannelNum, string strSourceId)
        {
            return true;
        }

        public bool SetTVPlusChannel(string tcServiceId = null, string providerId = null, string serviceId = null,
            string linkType = null, string programId = null, string title = null)
        {
            PluginLogger.I("SetTVPlus linkType = " + linkType + " serviceId = " + serviceId + " providerId = " + providerId +
                " tcServiceId = " + tcServiceId);
            bool ret = Tune.TuneTVPlusChannel(tcServiceId, providerId, serviceId, linkType, programId, title);
            PluginLogger.I("SetTVPlus ret = " + ret);
            return ret;
        }

        /// <summary>
        /// An unrecognised type logs the MsoConfig value and tunes nothing. The IP branch starts an
        /// async tune and may return before that tune completes.
        /// </summary>
        void ChannelTune(string channelType)
        {
            switch (channelType)
            {
                case "RF":
                    PluginLogger.I("tune RF!");
                    Tune.TuneRFAntennaChannel(channelNum, sourceId);
                    break;
                case "IP":
                    PluginLogger.I("tune IP! it contains RVU");
                    Tune.TuneIPChannel(channelNum);
                    break;
                case "MBR":
                    PluginLogger.I("tune MBR!");
                    Tune.TuneMBRChannel(channelNum);
                    break;
                default:
                    PluginLogger.E("TUNE FAILED!!!, MsoConfig:" + CommonFunctions.MsoConfig);
                    break;
            }
        }

        public ulong GetServiceIDBYProgramSourceID(string sourceID)
        {
            ulong serviceID = 0;
            CommonFunctions.GetTCServiceIdByProgramSourceID(sourceID, out serviceID);
            return serviceID;
        }
        /// <summary>
        /// Packs the two numbers from GetMajorAndMinor under the keys major and minor.
        /// </summary>
        public Dictionary<string, int> GetMajorAndMinorBYServiceID(string serviceID)
        {
            int major = -1;
            int minor = -1;
            CommonFunctions.GetMajorAndMinor(serviceID, out major, out minor);
            return new Dictionary<string, int>{ { "major", major }, { "minor", minor } };
        }

        /// <summary>
        /// ulong.Parse with the invariant culture throws if the derived ID is null or not a plain
        /// unsigned number. The helper takes the provider ID first and the service ID second, the
        /// reverse of this method's parameters.
        /// </summary>
        public ulong GetTVPLUSServiceID(string serviceID, string providerID)
        {
            return ulong.Parse(CommonFunctions.GetTCServiceIdFromProviderIDAndServiceID(providerID, serviceID), CultureInfo.InvariantCulture);
        }

        public bool IsSliveActive()
        {
            return ChannelList.IsSliveActivated;
        }

        public string GetChannelNumber(string tcServiceId)
        {
            return CommonFunctions.GetChannelNumber(tcServiceId);
        }
    }
}
