/*
 * Gives the service one shared place to read TV settings and device traits from vconf keys and
 * Tizen system info. Creating the static Instance registers a vconf change callback on the default
 * assistant key, and that callback ends the program when the assistant changes to another app.
 * Several getters read their key on first use and keep the value in a field, using an empty
 * string, -1 or null as the not-yet-read mark; the rest read fresh on every call. IsNoScreenMode
 * combines two of these checks, and RestaurantViewPresenter uses it to choose a spoken response.
 */
using LitJson;
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace Tizen.TV.Service.CNCapsule
{
    class TVStatusGetter
    {
        public static readonly TVStatusGetter Instance = new TVStatusGetter();

        private bool? ttsSupport = null;
        public int highContrast = -1;
        private string menuLanguage = "";
        private string ipControl = "";
        private string mvpdType = "";
        private string psId = "";
        private string duId = "";
        private string infoLinkVersion = "";
        private string searchGpmurl = "";
        private string edenGpmurl = "";
        private Int32 enlarge = -1;
        private int keyboardLanguage = -1;

        public TVStatusGetter()
        {
            UpdateInfoFromVconf();
        }

        /// <summary>
        /// Registers OnChangeDefaultVa for the default assistant key. Because the constructor calls
        /// this, the watch starts as soon as Instance is created.
        /// </summary>
        public unsafe void UpdateInfoFromVconf()
        {
            Logger.I("start");

            //OnChangeDefaultVa
            Vconf.NotifyKeyChanged("db/multi-assistant/default_assistant_appid", OnChangeDefaultVa, IntPtr.Zero);

            Logger.I("end");
        }

        /// <summary>
        /// True only when both the always-on voice check and the LUXO feature flag are true.
        /// IsAOVAvailable runs first, and if it is false the feature flag is not read.
        /// </summary>
        public bool IsNoScreenMode()
        {
            return IsAOVAvailable() && IsLUXOModel();
        }

        public bool IsLUXOModel()
        {
            bool isLUXOModel = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/luxo.lighthome_support");
            Logger.Log("LUXO model: " + isLUXOModel);
            return isLUXOModel;
        }

        /// <summary>
        /// Parses the setter key as JSON and requires its voice-app entry to be exactly "on" and
        /// the normal-off flag to be true. For example, {"org.tizen.voice-app":"off"} gives false
        /// whatever the flag holds. Unparsable JSON or any other exception is logged and yields
        /// false.
        /// </summary>
        public bool IsAOVAvailable()
        {
            try
            {
                
                //{"org.tizen.voice-app":"on"}
                string aov_mode_setter = Vconf.GetString("db/multi-assistant/aov_mode_setter");

                JsonData aovOn = JsonMapper.ToObject(aov_mode_setter);
                // The null and ContainsKey checks let a missing voice-app entry, or a JSON null in
                // it, fall through to false instead of throwing.
                bool aovModeVoiceappOn = aovOn != null && aovOn.ContainsKey("org.tizen.voice-app") && aovOn["org.tizen.voice-app"] != null && "on" == aovOn["org.tizen.voice-app"].ToString();

                bool aov_normal_off = false; //false-On
                Vconf.GetBool("db/multi-assistant/aov_normal_off", out aov_normal_off);

                bool isAOVAvailable = aovModeVoiceappOn && aov_normal_off;
                return isAOVAvailable;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads the key only while the cached value is empty, so the first non-empty result is
        /// reused for the life of the process; an empty stored value is read again on each call.
        /// GetDuId and GetInfoLinkVersion follow the same pattern.
        /// </summary>
        public string GetPsId()
        {
            if (psId == "")
            {
                psId = Vconf.GetString("db/adagent/psid");
            }
            Logger.Log("value: " + psId);
            return psId;
        }

        public string GetDuId()
        {
            if (duId == "")
            {
                duId = Vconf.GetString("db/comss/duid");
            }
            Logger.Log("value: " + duId);
            return duId;
        }

        public string GetInfoLinkVersion()
        {
            if (infoLinkVersion == "")
            {
                infoLinkVersion = Vconf.GetString("db/comss/infolinkversion");
            }
            Logger.Log("value: " + infoLinkVersion);
            return infoLinkVersion;
        }

        /// <summary>
        /// Reads the platform build-date string fresh on every call and returns it unchanged.
        /// </summary>
        public string GetSWVersion()
        {
            string value = Config.system_info.GetString(Config.SystemInfoKeye.TIZEN_BUILD_DATE);
            Logger.Log("value: " + value);
            return value;
        }

        /// <summary>
        /// Only the QUANTUM_256 platform type returns true; every other value read from system info
        /// gives false.
        /// </summary>
        public bool IsSupportAnimation()
        {
            Config.SystemInfoPlatformTypeE smartType = (Config.SystemInfoPlatformTypeE)Config.system_info.GetInt(Config.SystemInfoKeye.TIZEN_PLATFORM_TYPE);
            Logger.Log("smartType: " + smartType);
            if (smartType == Config.SystemInfoPlatformTypeE.QUANTUM_256)
                return true;
            return false;
        }

        private void OnChangeIpControl(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode Node = Marshal.PtrToStructure<VconfKeyNode>(node);
            string name = Vconf.KeynodeGetName(ref Node);
            string value = Vconf.KeynodeGetStr(ref Node);
            Logger.Log("changed name : " + name);
            Logger.Log("changed value : " + value);
            ipControl = value;
        }

        private void OnChangeMvpdType(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode Node = Marshal.PtrToStructure<VconfKeyNode>(node);
            string name = Vconf.KeynodeGetName(ref Node);
            string value = Vconf.KeynodeGetStr(ref Node);
            Logger.Log("changed name : " + name);
            Logger.Log("changed value : " + value);
            mvpdType = value;
        }
        
        /// <summary>
        /// Returns the first-screen app id from vconf, or a fixed default id when the key cannot be
        /// read, is null or is empty. For example, a stored "abc" is returned as is, while ""
        /// becomes the default.
        /// </summary>
        public string GetEdenAppName()
        {
            string edenAppName = "";
            
            try
            {
                edenAppName = Vconf.GetString("db/first_screen/type");
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e);
            }
            if (edenAppName == null) edenAppName = "";
            Logger.Log("Get Vconf eden app name : " + edenAppName);
            if (edenAppName.Length > 0)
            {
                edenAppName = edenAppName ?? "";
            }
            else
            {
                edenAppName = "com.quavilor.tv.csfs";
            }
            Logger.Log("Eden app name : " + edenAppName);
            return edenAppName;
        }

            public string GetUBAppName()
            {
                return "com.quavilor.tv.UniversalBrowse";
            }

            public string GetStoreAppName()
            {
                return "com.quavilor.tv.store";
            }

            public string GetVoiceAppName()
            {
                return "org.tizen.voice-app";
            }

            public string GetSearchAllAppName()
            {
                return CommonDefine.APP_ID;
            }
    
            /// <summary>
            /// The nullable field lets a cached false be told apart from not-yet-read, so the key
            /// is read once and both true and false are reused afterwards.
            /// </summary>
            public bool GetTtsSupport()
            {
                if (!ttsSupport.HasValue)
                {
                    bool currentTts = false;
                    Vconf.GetBool("db/setting/accessibility/tts", out currentTts);
                    ttsSupport = currentTts;
                }
                Logger.Log("value: " + ttsSupport);
                return ttsSupport.Value;
            }
    
            /// <summary>
            /// Reads the key on every call, unlike the cached getters above.
            /// </summary>
            public string GetDefaultVaAppId()
            {
                return Vconf.GetString("db/multi-assistant/default_assistant_appid");
            }
    
            private void OnChangeTtsSupport(IntPtr node, IntPtr userData)
            {
                Logger.Log("change vconf");
                VconfKeyNode Node = Marshal.PtrToStructure<VconfKeyNode>(node);
                string name = Vconf.KeynodeGetName(ref Node);
                int value = Vconf.KeynodeGetBool(ref Node);
                Logger.Log("changed name : " + name);
                Logger.Log("changed value : " + value);
                ttsSupport = (value == 0) ? false : true;
                Logger.Log("ttsSupport : " + ttsSupport);
            }
    
            /// <summary>
            /// -1 marks not-yet-read. The first read overwrites it through the out parameter, and
            /// later calls return the stored value. GetHighContrast works the same way on its own
            /// key.
            /// </summary>
            public int GetEnlarge()
            {
                if (enlarge == -1)
                {
                //Get enlargement
                
                Vconf.GetInt("db/menu/system/accessibility/focuszoom", out enlarge);
                
                }
                Logger.Log("enlarge: " + enlarge);
                return enlarge;
            }
            
            public int GetHighContrast()
            {
                if (highContrast == -1)
                {
                    Vconf.GetInt("db/menu/system/accessibility/highcontrast", out highContrast);
                }
                Logger.Log("highContrast: " + highContrast);
                return highContrast;
            }
    
            private void OnChangeEnlarge(IntPtr node, IntPtr userData)
            {
                Logger.Log("change vconf");
                VconfKeyNode Node = Marshal.PtrToStructure<VconfKeyNode>(node);
                string name = Vconf.KeynodeGetName(ref Node);
                int value = Vconf.KeynodeGetInt(ref Node);
                Logger.Log("changed name : " + name);
                Logger.Log("changed value : " + value);
                enlarge = value;
            }
    
            private void OnChangeHighConstrast(IntPtr node, IntPtr userData)
            {
                Logger.Log("change vconf");
                VconfKeyNode Node = Marshal.PtrToStructure<VconfKeyNode>(node);
                string name = Vconf.KeynodeGetName(ref Node);
                int value = Vconf.KeynodeGetInt(ref Node);
                Logger.Log("changed name : " + name);
                Logger.Log("changed value : " + value);
                highContrast = value;
            }
    
            /// <summary>
            /// Native vconf callback that copies the key node from the pointer and reads its string
            /// value. Any value other than the expected assistant id constant in CommonDefine,
            /// including an empty one, exits the program.
            /// </summary>
            private void OnChangeDefaultVa(IntPtr node, IntPtr userData)
            {
                VconfKeyNode Node = Marshal.PtrToStructure<VconfKeyNode>(node);
                string name = Vconf.KeynodeGetName(ref Node);
                string value = Vconf.KeynodeGetStr(ref Node);
                Logger.Log("changed name : " + name);
                Logger.Log("changed value : " + value);
    
                if (value != CommonDefine.BIXBY_VA_APP_ID)
                {
                    Logger.Log("VA changed and its not Bixby, Exit.");
                    Program.ExitApp();
                }
            }

        /// <summary>
        /// Returns false only when the key holds exactly "OFF"; any other value, including "off",
        /// an empty string or null, gives true.
        /// </summary>
        public bool isCurTTS()
        {
            string curttsCode = Vconf.GetString("db/mybixby/bixby_voice_eng");
            Logger.Log("curttsCode : " + curttsCode);
            if (curttsCode == "OFF")
            {
                return false;
            }
            return true;
        }
    }
}
