/*
 * Listens for MBR background events while the wizard runs in MBR or provider-recommend mode, and
 * mirrors shared-data changes into the provider settings. Init registers HandleMbrEvent only in
 * those two modes, and DeInit unregisters under the same test, so both rely on
 * CCommonUtil.wizardEntryMode being unchanged in between. For a shared-data event whose OnTVValue
 * is 1, the handler either applies an HDMI source to the current setting info or clears its
 * line-up and source data. It then pushes the result to SliveProvider, vconf and MBR and makes a
 * backup. Any parse or apply failure is logged and the event is dropped.
 */
using System;
using System.Globalization;
using CSServiceProvider.CommonUtil;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.Hybridcast;
using Types = Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.System.Mbr;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.System.Mbr.Mbr;

namespace CSServiceProvider
{
    public class MbrEvent
    {
        public static void Init()
        {
            Log.Info();
            if (CCommonUtil.wizardEntryMode == SettingActiveData.MBR_SETTING || SettingActiveData.PROVIDER_RECOMMEND_SETUP == CCommonUtil.wizardEntryMode)
            {
                RegisterMbrEvent();
            }
        }

        public static void DeInit()
        {
            try
            {
                // Runs before the unregister and in every entry mode, and because both calls share
                // one try, an exception here skips the unregister.
                SliveProvider.Instance.AppendSourceIDIntoActivityID();

                if (CCommonUtil.wizardEntryMode == SettingActiveData.MBR_SETTING || SettingActiveData.PROVIDER_RECOMMEND_SETUP == CCommonUtil.wizardEntryMode)
                {
                    UnRegisterMbrEvent();
                }
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        public static void RegisterMbrEvent()
        {
            try
            {
                Log.Start();
                // Registers with a zero user-data pointer, the same method and pointer that
                // UnRegisterMbrEvent passes when it removes the callback.
                Tizen.TV.System.Mbr.Mbr.RegisterEventCallback(HandleMbrEvent, IntPtr.Zero, Tizen.TV.System.Mbr.ReceiveType.BackgroundType);
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        public static void UnRegisterMbrEvent()
        {
            try
            {
                Log.Start();
                Tizen.TV.System.Mbr.Mbr.UnregisterEventCallback(HandleMbrEvent, IntPtr.Zero);
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// The payload is a JSON object whose EventType holds an integer cast to MbrEventMessage,
        /// and only MbrEvent_SharedData is acted on.
        /// </summary>
        private static void HandleMbrEvent(IntPtr userData, string eventData)
        {
            if (String.IsNullOrEmpty(eventData))
            {
                Log.Err("paramter error.");
                return;
            }
            Log.Err("eventData = " + eventData);
            try
            {
                JObject json = JObject.Parse(eventData);

                // A missing EventType key makes the indexer return null, so ToString throws and
                // the catch below logs it.
                MbrEventMessage eventType = (MbrEventMessage)int.Parse((json["EventType"]).ToString(), CultureInfo.InvariantCulture);

                if(eventType == MbrEventMessage.MbrEvent_SharedData)
                {
                    // A missing OnTVValue gives int.Parse a null string, which throws and is
                    // caught, and any parsed value other than 1 leaves every setting untouched.
                    int onTVValue = int.Parse(json["OnTVValue"]?.ToString(), CultureInfo.InvariantCulture);

                    if (onTVValue == 1)
                    {
                        string sourceType = json["SourceType"]?.ToString();

                        SettingViewInfo settingInfo = CommonData.curSettingViewInfo;
                        var primaySettingViewInfo = CommonData.primarySettingViewInfo;

                        // The SourceType integer is cast to Types.Source with no range check, and
                        // non-numeric or missing text throws into the catch.
                        Types.Source eSource = (Types.Source)int.Parse(sourceType, CultureInfo.InvariantCulture);
                        if (CCommonUtil.CheciIfHdmiSource(eSource))
                        {
                            // The new source is recorded first so that the MSO, vconf and MBR
                            // calls that follow all see it.
                            settingInfo.eTvSource = eSource;
                            SliveProvider.Instance.SetMBRNetworkChannel();
                            SliveProvider.Instance.SetMsoConfig(settingInfo, Types.LiveContentActivity.ContentActivityNone);
                            CCommonUtil.SetVconfsConfig(settingInfo, primaySettingViewInfo);
                            MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, settingInfo);
                        }
                        else
                        {
                            Log.Err("not HDMI source,clear providervconf & sliveprovider");
                            // A blank SettingViewInfo serves as the source of empty line-up and
                            // source fields, which clears those parts of the current settings
                            // before they are written out.
                            SettingViewInfo clrEmptyInfo = new SettingViewInfo();
                            settingInfo.bClrZipCode = false;
                            settingInfo.SetLineUpInfo(clrEmptyInfo);
                            settingInfo.SetSourceInfo(clrEmptyInfo);
                            SliveProvider.Instance.SetMsoConfig(settingInfo, Types.LiveContentActivity.ContentActivityNone);
                            CCommonUtil.SetProviderVconf(settingInfo);
                            CCommonUtil.SetLineUpVconf(settingInfo, primaySettingViewInfo);
                            CCommonUtil.SetGuideActVconf(settingInfo);
                            MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, settingInfo);
                        }
                        // Backs up after either branch, but only for shared-data events with
                        // OnTVValue 1.
                        BnrUtil.Instance.Backup();
                    }
                }
                else
                {
                    Log.Err("dont need to handle.");
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
    }
}
