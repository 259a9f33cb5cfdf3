namespace TextResources {
    public class TextResources {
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
                    resourceMan = new global::System.Resources.ResourceManager("TextResources.TextResources.Resources", typeof(Resources).Assembly);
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

        public static string TV_SID_CHECKBOX_ACC {
            get {
                return ResourceManager.GetString("TV_SID_CHECKBOX_ACC", resourceCulture);
            }
        }

        public static string TV_SID_CHECKED {
            get {
                return ResourceManager.GetString("TV_SID_CHECKED", resourceCulture);
            }
        }

        public static string TV_SID_UNCHECKED_KR_UN {
            get {
                return ResourceManager.GetString("TV_SID_UNCHECKED_KR_UN", resourceCulture);
            }
        }
    }
    }
}
