namespace PluginTextResources.TextResources {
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
                    resourceMan = new global::System.Resources.ResourceManager("PluginTextResources.TextResources.Resources", typeof(Resources).Assembly);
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

        public static string COM_SID_CANCEL {
            get {
                return ResourceManager.GetString("COM_SID_CANCEL", resourceCulture);
            }
        }

        public static string COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE {
            get {
                return ResourceManager.GetString("COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE", resourceCulture);
            }
        }

        public static string COM_TV_SID_TROUBLESHOOT {
            get {
                return ResourceManager.GetString("COM_TV_SID_TROUBLESHOOT", resourceCulture);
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

        public static string TV_SID_FRAMETV_NETWORK_ERROR {
            get {
                return ResourceManager.GetString("TV_SID_FRAMETV_NETWORK_ERROR", resourceCulture);
            }
        }
    }
}
