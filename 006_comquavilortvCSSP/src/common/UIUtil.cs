/*
 * Static, stateless helpers for the UI layer. They convert a Tizen menu locale into a .NET culture
 * name, report landscape orientation, and detect right-to-left menu languages. They also swap Left
 * and Right key names for those languages, build text boxes from a TextBoxInfor, look up the
 * focused app, and build shared resource paths. IsReverseOSD falls back to the menu language read
 * through VconfUtil.GetString, and ReverseKey calls it only when the key is Left or Right.
 */
using System;
using System.Globalization;
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Information;
using Tizen.TV.UIFW.UIConfig;
namespace CSServiceProvider
{
    internal class UIUtil
    {
        public static string TizenToDotnetLocale(string locale)
        {
            Log.Info("menu language : " + locale);
            // Drops any codeset suffix after the first dot, for example "ko_KR.UTF-8" becomes
            // "ko_KR". A null locale throws on Contains, so callers must pass a string.
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }

            Log.Info("locale before change : " + locale);
            // Some language_region codes collapse to the bare language, and both uz forms map to
            // the Cyrillic Uzbek culture. The five-character forms such as "ckb_I" get their full
            // region back. Any other value passes through to the separator change below.
            switch (locale)
            {
                case "az_AZ":
                    locale = "az";
                    break;
                case "bs_BA":
                    locale = "bs";
                    break;
                case "ha_NG":
                    locale = "ha";
                    break;
                case "ks_IN":
                    locale = "ks";
                    break;
                case "ku_TR":
                    locale = "ku";
                    break;
                case "pa_PK":
                case "pa_IN":
                    locale = "pa";
                    break;
                case "sr_RS":
                    locale = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ";
                    break;

                case "ckb_I":
                    locale = "ckb_IQ";
                    break;
                case "kok_I":
                    locale = "kok_IN";
                    break;
                case "mai_I":
                    locale = "mai_IN";
                    break;
                case "mni_I":
                    locale = "mni_IN";
                    break;
                case "sat_I":
                    locale = "sat_IN";
                    break;
                default:
                    break;
            }

            // Turns the POSIX separator into the .NET one, so "en_US" becomes "en-US" and "ckb_IQ"
            // becomes "ckb-IQ"; "uz-Cyrl-UZ" has no underscore and is unchanged.
            locale = locale.Replace('_', '-');

            Log.Err("locale after change : " + locale);
            return locale;
        }

        /// <summary>
        /// Removes the component from the named template part and disposes it. Nothing happens when
        /// template or component is null or partName is empty.
        /// </summary>
        [System.Obsolete]
        public static void RemoveTemplateItem(ref Template template, string partName, ComponentBase component)
        {
            Log.Start();
            if (template != null && component != null && partName != string.Empty)
            {
                Log.Err("remove item.");
                template.RemoveItem(partName, component);
                component.Dispose();
                component = null;
            }

        }

        public static bool IsLandScapeViewMode()
        {
            Log.Start();
            bool isLandScape = true;

            // Get viewmode.
            Window.WindowOrientation viewmode = Window.Instance.GetCurrentOrientation();
            Log.Err(viewmode.ToString());
            // Both landscape orientations count as landscape; any other orientation returns false.
            isLandScape = viewmode == Window.WindowOrientation.Landscape ||
                viewmode == Window.WindowOrientation.LandscapeInverse;
            Log.End($"IsLandScape: {isLandScape}");
            return isLandScape;
        }

        public static bool IsReverseOSD(string inputLanguage = "")
        {
            try
            {
                string languageCode = inputLanguage;
                // A null or empty argument means the current menu language from vconf is checked.
                // VconfUtil.GetString yields an empty string if that read fails, which ends in
                // false.
                if (string.IsNullOrEmpty(languageCode))
                {
                    languageCode = VconfUtil.GetString("db/menu_widget/language");
                }

                // Prefix match is case-sensitive, so "ar_AE" or "ckb_IQ" gives true while "AR_AE"
                // or "en_US" gives false.
                if (languageCode != null
                    && (languageCode.StartsWith("ur_", false, CultureInfo.InvariantCulture)
                        || languageCode.StartsWith("fa_", false, CultureInfo.InvariantCulture)
                        || languageCode.StartsWith("ar_", false, CultureInfo.InvariantCulture)
                        || languageCode.StartsWith("he_", false, CultureInfo.InvariantCulture)
                        || languageCode.StartsWith("ckb_", false, CultureInfo.InvariantCulture)))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                // Any exception while reading or comparing is logged and the method treats the
                // layout as left-to-right.
                Log.All(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// For right-to-left menu languages, Left and Right are swapped, so "Left" under "he_IL"
        /// returns "Right". Each Left or Right call reads the language again, and every other key
        /// name is returned unchanged.
        /// </summary>
        public static string ReverseKey(string keyName)
        {
            Log.Err("KeyName : " + keyName);
            if (keyName == "Left" && IsReverseOSD())
            {
                return "Right";
            }
            else if (keyName == "Right" && IsReverseOSD())
            {
                return "Left";
            }

            return keyName;
        }

        /// <summary>
        /// Builds a text box from the given preset and copies size limits, text style, text and
        /// both resize policies from textBoxInfor, which must not be null. The caller owns the
        /// returned box.
        /// </summary>
        public static TextBox CreateTextBox(TextBoxInfor textBoxInfor, string preset = "C_TextBoxSingleLine_01")
        {
            TextBox textBox = new TextBox(preset);
            textBox.UnitSize = textBoxInfor.UnitSize;
            textBox.MinimumUnitSize = textBoxInfor.MinimumUnitSize;
            textBox.MaximumUnitSize = textBoxInfor.MaximumUnitSize;

            textBox.TextWeight = textBoxInfor.TextWeight;
            textBox.ThemeTextColorChip = textBoxInfor.ThemeTextColorChip;
            textBox.PointSize = textBoxInfor.PointSize;
            textBox.Text = textBoxInfor.Text;

            textBox.LayoutParam.WidthResizePolicy = textBoxInfor.WidthResizePolicy;
            textBox.LayoutParam.HeightResizePolicy = textBoxInfor.HeightResizePolicy;

            return textBox;
        }

        [System.Obsolete]
        public static void SetButtonText(ref ButtonBasicText btn, string text)
        {
            Log.Err("text: " + text);
            if (btn != null)
            {
                btn.Text = text;
            }
        }

        /// <summary>
        /// A null text box is skipped after logging; otherwise only its Text changes.
        /// </summary>
        public static void SetTextBoxText(ref TextBox textBox, string text)
        {
            Log.Err("text: " + text);
            if (textBox != null)
            {
                textBox.Text = text;
            }
        }

        /// <summary>
        /// Returns whatever AppManagerExtension reports, or an empty string when that call throws,
        /// so an empty result covers the failure case.
        /// </summary>
        public static string GetFocusedAppId()
        {
            string appId;
            try
            {
                string curFocusedApp = AppManagerExtension.GetFocusedAppId();
                Log.Err("[curFocusedApp] " + curFocusedApp);
                appId = curFocusedApp;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
                appId = string.Empty;
            }

            return appId;
        }

        public static string GetImageResourceURL(string filename)
        {
            // Only concatenates, with no existence check: "icon.png" becomes PKG_PATH followed by
            // "/shared/res/icon.png".
            string fullPath = CommonData.PKG_PATH + "/shared/res/" + filename;
            Log.Info("fullPath：" + fullPath);
            return fullPath;
        }

    }
}
