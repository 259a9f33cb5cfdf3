namespace QuickLaunchAppTextResource {
    public class TextResource {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuickLaunchAppTextResource.TextResource.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string COM_SID_MIX_BUTTON {
            get {
                return ResourceManager.GetString("COM_SID_MIX_BUTTON", resourceCulture);
            }
        }

        public static string COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE {
            get {
                return ResourceManager.GetString("COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE", resourceCulture);
            }
        }

        public static string SID_CANCEL {
            get {
                return ResourceManager.GetString("SID_CANCEL", resourceCulture);
            }
        }

        public static string TV_SID_CBJAN_CONNECTING_WIFI_NW {
            get {
                return ResourceManager.GetString("TV_SID_CBJAN_CONNECTING_WIFI_NW", resourceCulture);
            }
        }

        public static string TV_SID_CBJAN_NO_WIFI_CONNECTION {
            get {
                return ResourceManager.GetString("TV_SID_CBJAN_NO_WIFI_CONNECTION", resourceCulture);
            }
        }

        public static string TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION {
            get {
                return ResourceManager.GetString("TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION", resourceCulture);
            }
        }

        public static string TV_SID_CONNECT {
            get {
                return ResourceManager.GetString("TV_SID_CONNECT", resourceCulture);
            }
        }

        public static string TV_SID_CONNECTED_POINT {
            get {
                return ResourceManager.GetString("TV_SID_CONNECTED_POINT", resourceCulture);
            }
        }

        public static string TV_SID_CONTROL_CBSEP_COLOR_PAD {
            get {
                return ResourceManager.GetString("TV_SID_CONTROL_CBSEP_COLOR_PAD", resourceCulture);
            }
        }

        public static string TV_SID_CONTROL_CBSEP_CONTROL_PAD {
            get {
                return ResourceManager.GetString("TV_SID_CONTROL_CBSEP_CONTROL_PAD", resourceCulture);
            }
        }

        public static string TV_SID_EDEN_QUICK_SETTINGS {
            get {
                return ResourceManager.GetString("TV_SID_EDEN_QUICK_SETTINGS", resourceCulture);
            }
        }

        public static string TV_SID_FRAMETV_NETWORK_ERROR {
            get {
                return ResourceManager.GetString("TV_SID_FRAMETV_NETWORK_ERROR", resourceCulture);
            }
        }

        public static string TV_SID_MIX_ITEMS_KR_ITEM {
            get {
                return ResourceManager.GetString("TV_SID_MIX_ITEMS_KR_ITEM", resourceCulture);
            }
        }

        public static string TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS {
            get {
                return ResourceManager.GetString("TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS", resourceCulture);
            }
        }

        public static string TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION {
            get {
                return ResourceManager.GetString("TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION", resourceCulture);
            }
        }

        public static string TV_SID_REMOTE_CBDEC_OPEN_SETTINGS_CONTROL_PADS {
            get {
                return ResourceManager.GetString("TV_SID_REMOTE_CBDEC_OPEN_SETTINGS_CONTROL_PADS", resourceCulture);
            }
        }

        public static string TV_SID_SMARTTHINGS {
            get {
                return ResourceManager.GetString("TV_SID_SMARTTHINGS", resourceCulture);
            }
        }

        public static string TV_SID_TROUBLESHOOT {
            get {
                return ResourceManager.GetString("TV_SID_TROUBLESHOOT", resourceCulture);
            }
        }
    }
    }
}
