/*
 * Gathers static helpers for the app launch plugin: device checks that read system settings and
 * system info, conversions of locale, launch type and birth date strings, and a shared popup root
 * layout with focus tracking. The device checks each catch their own exceptions and fall back to
 * false or an empty string, so callers such as IsNeedSkipSSO never see a settings failure.
 * CreatePopupRootLaylout builds the root layout on first use; GetPopupParent and
 * GetTextHeightForWidth call it first, so they work without any set-up call. GetCloudGame fills
 * the shared cloudGameList dictionary, which other code then reads.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Information;
using Tizen.TV.System.Config;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class LaunchPluginCommonUtils
    {
        /// <summary>
        /// Created lazily by CreatePopupRootLaylout and kept for the process, so every popup and
        /// text measurement shares one layout.
        /// </summary>
        private static RootLayout popupRootLayout = null;
        /// <summary>
        /// Holds the last non-null view passed to SetLastFocusWgt; it stays null until the first
        /// such call.
        /// </summary>
        private static View lastFocusWgt;

        /// <summary>
        /// Maps cloud game app_id to app_name; GetCloudGame clears and refills it, so its contents
        /// reflect only the last call.
        /// </summary>
        public static Dictionary<string, string> cloudGameList = new Dictionary<string, string>();

        /// <summary>
        /// Returns true only when the token setting reads without an exception and is not exactly
        /// string.Empty; the log reports only whether the token is present, not its value.
        /// </summary>
        public static bool GetAtoken()
        {
            string aToken = string.Empty;
            try
            {
                Tizen.TV.System.Information.SystemSettings.GetValueString(SystemSettingsKey.InternetAccessToken, out aToken);
                LaunchPluginLogger.I(string.Format(" Atoken {0}", string.IsNullOrEmpty(aToken) ? "empty" : "present"));
                if (string.Empty == aToken)
                {
                    return false;
                }
            }
            catch
            {
                LaunchPluginLogger.E("get db/comss/atoken value error ");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes 1 to the terms status setting only when it currently reads 0; any other value is
        /// left as is, and a read failure returns before anything is written.
        /// </summary>
        public static void SetTerms()
        {
            int terms = 0;
            Tizen.TV.System.Information.SystemSettingsKey term_check_key = Tizen.TV.System.Information.SystemSettingsKey.UserTermsAndConditionsStatus;

            try
            {
                Tizen.TV.System.Information.SystemSettings.GetValueInt(term_check_key, out terms);
            }
            catch
            {
                LaunchPluginLogger.E(@"get db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree value error ");
                return;
            }

            LaunchPluginLogger.Log($"terms {terms}");
            if (terms == 0)
            {
                try
                {
                    Tizen.TV.System.Information.SystemSettings.SetValueInt(term_check_key, 1);
                }
                catch
                {
                    LaunchPluginLogger.E(@"set db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree  error ");
                    return;
                }
            }
            return;
        }

        /// <summary>
        /// Converts a Tizen locale to .NET form: any suffix from the first '.' is cut, a few codes
        /// are remapped, then every '_' becomes '-'. For example "en_US.UTF-8" becomes "en_US" and
        /// then "en-US", while "uz_UZ@cyrillic" maps to "uz-Cyrl-UZ". A null locale throws at
        /// Contains, as nothing here catches it.
        /// </summary>
        public static string TizenToDotnetLocale(string locale)
        {
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }

            switch (locale)
            {
                case "az_AZ":
                    locale = "az-Cyrl-AZ";
                    break;
                case "bs_BA":
                    locale = "bs";
                    break;
                case "ckb-I":
                case "ckb_I":
                    locale = "ckb_IQ";
                    break;
                case "kok_I":
                    locale = "kok_IN";
                    break;
                case "sr_RS":
                    locale = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ";
                    break;
                case "pa_PK":
                    locale = "pa-IN";
                    break;
                case "ha_NG":
                    locale = "ha-Latn-NG";
                    break;
                case "ku_TR":
                    locale = "ku";
                    break;
                case "mni_I":
                    locale = "mni_IN";
                    break;
                case "ks_IN":
                    locale = "ks";
                    break;
                case "sat_I":
                    locale = "sat_IN";
                    break;
                case "mai_I":
                    locale = "mai_IN";
                    break;
                default:
                    break;
            }
            // Runs after the switch, so remapped values such as "ckb_IQ" also end up with hyphens,
            // giving "ckb-IQ".
            return locale.Replace('_', '-');
        }

        /// <summary>
        /// Returns the first screen type setting as a string; on an exception it logs and returns
        /// whatever the local holds, which starts as empty.
        /// </summary>
        public static string GetEdenAppName()
        {
            LaunchPluginLogger.Log("");

            string edenAppName = string.Empty;
            try
            {
                Tizen.TV.System.Information.SystemSettings.GetValueString(SystemSettingsKey.FirstScreenType, out edenAppName);
                LaunchPluginLogger.I("edenAppName :" + edenAppName);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.E("get SYSTEM_SETTINGS_KEY_FIRST_SCREEN_TYPE exception, e :" + e.ToString());
            }

            return edenAppName;
        }

        /// <summary>
        /// The checks short-circuit left to right, so later ones are not read once one is true.
        /// Every helper returns false on its own exception, so a failing check never causes a skip
        /// by itself.
        /// </summary>
        public static bool IsNeedSkipSSO()
        {
            bool bSkip = false;

            // The country check compares the exact upper-case two-letter code; an empty code from
            // a failed read does not match.
            if (IsHotelMode() || (GetCountryCode() == "CN") || IsB2BSupport() || IsSDKEmulator() || IsLFDModel())
            {
                bSkip = true;
            }

            LaunchPluginLogger.Log("bSkip: " + bSkip.ToString());
            return bSkip;
        }

        /// <summary>
        /// Returns the two-letter country setting, or the initial empty string when the read throws
        /// before setting it.
        /// </summary>
        public static string GetCountryCode()
        {
            String countryCode = string.Empty;
            try
            {
                Tizen.TV.System.Information.SystemSettings.GetValueString(SystemSettingsKey.LocationCountryIso3166Alpha2, out countryCode);
                LaunchPluginLogger.Log("countryCode: " + countryCode);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("GetCountryCode error: " + e.ToString());
            }

            return countryCode;
        }

        /// <summary>
        /// Any non-zero value counts as hotel mode, not just 1; a read failure is logged and
        /// treated as false.
        /// </summary>
        public static bool IsHotelMode()
        {
            try
            {
                int hotelMode = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.HasHotelMode);
                LaunchPluginLogger.Log("IsHotelMode: " + hotelMode.ToString());
                if (hotelMode == 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads a custom boolean feature key; an exception, for example on a device without the
        /// key, yields false.
        /// </summary>
        public static bool IsB2BSupport()
        {
            try
            {
                bool b2bSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
                LaunchPluginLogger.Log("IsB2BSupport: " + b2bSupport.ToString());
                return b2bSupport;
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Only the exact value 1 counts as emulator; any other integer or a read failure gives
        /// false.
        /// </summary>
        public static bool IsSDKEmulator()
        {
            try
            {
                int SDK_EMULATOR = 0;
                Tizen.TV.System.Information.SystemSettings.GetValueInt(Tizen.TV.System.Information.SystemSettingsKey.EmulationMode, out SDK_EMULATOR);
                LaunchPluginLogger.Log("Is SDKEmulator = " + SDK_EMULATOR.ToString());
                if (SDK_EMULATOR == 1)
                {
                    LaunchPluginLogger.Log("Is SDKEmulator.");
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true for product type 4 whether or not the flip flag is set; the flag is only
        /// read here to log which variant it is. Any other type, or an exception, gives false.
        /// </summary>
        public static bool IsLFDModel()
        {
            LaunchPluginLogger.Log("");
            try
            {
                LaunchPluginLogger.Log("Check whether this is LFD Model Signage product or Flip product.");
                int nProductType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                LaunchPluginLogger.Log("ProductType = " + nProductType.ToString());
                if (nProductType == 4)
                {
                    bool bIsFlip = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    LaunchPluginLogger.Log("IsFlip = " + bIsFlip.ToString());
                    if (bIsFlip == true)
                    {
                        LaunchPluginLogger.Log("This is Flip product.");
                    }
                    else
                    {
                        LaunchPluginLogger.Log("This is Signage product.");
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Needs both product type 4 and a true flip flag, so any device for which this returns
        /// true also makes IsLFDModel return true.
        /// </summary>
        public static bool IsFlipProduct()
        {
            try
            {
                LaunchPluginLogger.Log("Check whether this is LFD Model Flip product.");
                int nProductType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                LaunchPluginLogger.Log("ProductType = " + nProductType.ToString());
                if (nProductType == 4)
                {
                    bool bIsFlip = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    LaunchPluginLogger.Log("IsFlip = " + bIsFlip.ToString());
                    if (bIsFlip == true)
                    {
                        LaunchPluginLogger.Log("This is Flip product.");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Matching is case-insensitive through ToLowerInvariant, so "ForceLaunch" and "force" both
        /// give eForce. Any unknown string, including an empty one, yields eEmpty rather than the
        /// initial eNormal, which every path overwrites. A null argument throws at
        /// ToLowerInvariant.
        /// </summary>
        public static LaunchPluginDefines.LaunchType GetLaunchType(string launchType)
        {
            string userType = launchType.ToLowerInvariant();
            LaunchPluginLogger.Log("launchType =" + launchType + ",userType = " + userType);
            LaunchPluginDefines.LaunchType type = LaunchPluginDefines.LaunchType.eNormal;
            switch (userType)
            {
                case "deeplink":
                    type = LaunchPluginDefines.LaunchType.eDeeplink;
                    break;
                case "force":
                case "forcelaunch":
                    type = LaunchPluginDefines.LaunchType.eForce;
                    break;
                case "native":
                    type = LaunchPluginDefines.LaunchType.eNative;
                    break;
                case "preload":
                    type = LaunchPluginDefines.LaunchType.ePreload;
                    break;
                case "background":
                    type = LaunchPluginDefines.LaunchType.eBackground;
                    break;
                case "backgroundanddeeplink":
                    type = LaunchPluginDefines.LaunchType.eBackgroundAndDeeplink;
                    break;
                default:
                    type = LaunchPluginDefines.LaunchType.eEmpty;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Expects a "yyyyMMdd" string, so "19900215" gives year 1990, month 2, day 15. Each part
        /// that fails to parse is set to 0 by TryParse. A string shorter than 8 characters makes
        /// Substring throw; the catch keeps the parts already parsed and leaves the rest at 0, and
        /// a null string leaves all three at 0.
        /// </summary>
        public static void FormatBirthday(string birth, out int year, out int month, out int day)
        {
            year = month = day = 0;
            try
            {
                int.TryParse(birth.Substring(0, 4), global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture, out year);
                int.TryParse(birth.Substring(4, 2), global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture, out month);
                int.TryParse(birth.Substring(6, 2), global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture, out day);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("FormatBirthday: " + e.ToString());
            }
        }

        /// <summary>
        /// Computes age in UTC from today's month and day: if this year's birthday has not come
        /// yet, the birth year is pushed up by one before subtracting. For example, with birth
        /// month 3 day 15, checked on month 3 day 10 in a year 40 after the birth year, the
        /// birthday has not come, so the result is 39; from day 15 onward it is 40.
        /// </summary>
        public static int GetAge(int birthYear, int birthMonth, int birthDay)
        {
            int birthday = 0;
            DateTime utcNow = DateTime.UtcNow;
            LaunchPluginLogger.Log("utcNow: " + utcNow.ToString());

            if (utcNow.Month > birthMonth || (utcNow.Month == birthMonth && utcNow.Day >= birthDay))
            {
                birthday = birthYear;
            }
            else
            {
                birthday = birthYear + 1;
            }
            birthday = utcNow.Year - birthday;

            LaunchPluginLogger.Log("age: " + birthday.ToString());
            return birthday;
        }

        /// <summary>
        /// Creates the shared root on the default window layer only once; later calls do nothing.
        /// The layout's unit size is copied into the OSD width and height values at creation, so
        /// those values are set only after the first call.
        /// </summary>
        public static void CreatePopupRootLaylout()
        {
            if (popupRootLayout == null)
            {
                popupRootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.AbsoluteLayout);

                popupRootLayout.BackgroundColor = Color.Transparent;
                popupRootLayout.Name = "pluginPopupRoot";
                // Raising the root to the top keeps popups added to it above other content on the
                // default layer.
                popupRootLayout.RaiseToTop();
                popupRootLayout.Focusable = true;

                LaunchPluginLogger.Log("popupRootLayout UnitSize W:" + popupRootLayout.UnitSize.Width.ToString() + ",H:" + popupRootLayout.UnitSize.Height.ToString());
                LaunchPluginOSDDefines.Multi_SCREEN_W = popupRootLayout.UnitSize.Width;
                LaunchPluginOSDDefines.Multi_SCREEN_H = popupRootLayout.UnitSize.Height;
            }
        }

        /// <summary>
        /// Ensures the root exists before returning it, so callers never get null unless creation
        /// throws.
        /// </summary>
        public static Layout GetPopupParent()
        {
            CreatePopupRootLaylout();
            return popupRootLayout;
        }

        /// <summary>
        /// Measures text by adding a temporary multi-line text box of the given width and point
        /// size to the shared root and reading its height. The box is removed and disposed right
        /// after the read, so nothing stays on screen. The -1 start value is always overwritten by
        /// the measured height.
        /// </summary>
        public static int GetTextHeightForWidth(string text, int width, int fontSize = 32)
        {
            LaunchPluginLogger.Log("");
            CreatePopupRootLaylout();
            int textHeight = -1;
            //calculate text height.
            var tb = new TextBox(@"C_TextBoxMultiLine_01");
            tb.UnitSizeWidth = width;
            tb.Text = text;
            tb.PointSize = fontSize;
            tb.OverflowOption = 3;
            popupRootLayout.Add(tb);
            textHeight = tb.UnitSize.Height;
            popupRootLayout.Remove(tb);
            tb.Dispose();

            LaunchPluginLogger.Log("textHeight :" + textHeight.ToString());
            return textHeight;
        }

        /// <summary>
        /// Detaches a view from its parent before disposing, then calls its public Dispose found by
        /// reflection, so it accepts any object type. Every exception, such as from a Dispose
        /// method that needs arguments, is logged and swallowed, and null input does nothing.
        /// </summary>
        public static void ComponentDispose(object mObj)
        {
            try
            {
                LaunchPluginLogger.I("");
                if (mObj != null)
                {
                    View v = mObj as View;
                    if (null != v)
                    {
                        if (null != v.GetParent())
                        {
                            v.GetParent()?.Remove(v);
                        }
                    }
                    var methodinfo = mObj.GetType().GetMethod("Dispose");
                    if (null != methodinfo)
                    {
                        methodinfo.Invoke(mObj, null);
                    }
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.I("ComponentDispose ex = " + ex.Message);
            }
        }

        /// <summary>
        /// A null argument is ignored, so the previously stored view is kept rather than cleared.
        /// </summary>
        public static void SetLastFocusWgt(View focusedWgt)
        {
            if (focusedWgt != null)
            {
                lastFocusWgt = focusedWgt;
            }
        }

        public static View GetLastFocusWgt()
        {
            return lastFocusWgt;
        }

        /// <summary>
        /// Parses JSON of the form {"cloudgamelist":[{"app_id":..,"app_name":..}]} from a config
        /// string into cloudGameList. An empty or missing string leaves the list empty.
        /// </summary>
        public static void GetCloudGame()
        {
            LaunchPluginLogger.Log("");
            cloudGameList.Clear();
            try
            {
                string GameJson = VconfWrapper.GetString(LaunchPluginDefines.DB_GAMINGHUB_SUPPORTED_CLOUDGAMES);
                if (string.IsNullOrEmpty(GameJson))
                {
                    LaunchPluginLogger.Log("vconf string is null, just return.");
                    return;
                }
                // A JSON value whose top level is not an object fails this cast; the outer catch
                // logs it and leaves the list empty.
                Newtonsoft.Json.Linq.JObject jsonObject = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(GameJson);
                if (jsonObject != null && jsonObject["cloudgamelist"] != null)
                {
                    Newtonsoft.Json.Linq.JArray list = (Newtonsoft.Json.Linq.JArray)jsonObject["cloudgamelist"];
                    LaunchPluginLogger.Log("list = " + list.GetType()?.ToString() + ",list.Count = " + list.Count.ToString());
                    foreach (Newtonsoft.Json.Linq.JToken items in list)
                    {
                        string app_id = null;
                        string app_name = null;
                        // A missing app_name is stored as null. A missing app_id gives a null key
                        // and a repeated app_id gives a duplicate key; both make Add throw, which
                        // ends the loop in the outer catch and keeps only the entries added before
                        // it.
                        if (items["app_id"] != null)
                        {
                            app_id = items["app_id"].ToString();
                        }
                        if (items["app_name"] != null)
                        {
                            app_name = items["app_name"].ToString();
                        }
                        cloudGameList.Add(app_id, app_name);
                    }
                    LaunchPluginLogger.Log("cloudGameList.Count = " + cloudGameList.Count.ToString());
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("exception = " + ex.ToString());
            }
        }
    }
}
