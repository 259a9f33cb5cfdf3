/*
 * Wraps the platform InternalLog with a fixed tag and prefixes every message with the app version,
 * which is read once from the installed package manifest. The caller-info attributes let each call
 * record its own file, member and line without the caller passing them. Log and E both write at
 * error level; D, I, W and F map to debug, info, warning and fatal.
 */
using System;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CNCapsule
{
    public class Logger
    {
        private static string TAG = "CNCapsule";
        /// <summary>
        /// Initialized after TAG because static initializers run in declaration order, and
        /// GetAppVersion may already log through E.
        /// </summary>
        public static string version = GetAppVersion();
        public static void Log(string text = "", 
            [CallerFilePath]  string file = "",
            [CallerMemberName]  string member = "",
            [CallerLineNumber]  int line = 0)
        {
            InternalLog.Error(TAG, version + " | " + text, file, member, line);
        }

        public static void D(string text = "", 
            [CallerFilePath]  string file = "",
            [CallerMemberName]  string member = "",
            [CallerLineNumber]  int line = 0)
        {
            InternalLog.Debug(TAG, version + " | " + text, file, member, line);
        }

        public static void I(string text = "",
            [CallerFilePath]  string file = "",
            [CallerMemberName]  string member = "",
            [CallerLineNumber]  int line = 0)
        {
            InternalLog.Info(TAG, version + " | " + text, file, member, line);
        }

        public static void W(string text = "",
            [CallerFilePath]  string file = "",
            [CallerMemberName]  string member = "",
            [CallerLineNumber]  int line = 0)
        {
            InternalLog.Warn(TAG, version + " | " + text, file, member, line);
        }

        public static void E(string text = "",
            [CallerFilePath]  string file = "",
            [CallerMemberName]  string member = "",
            [CallerLineNumber]  int line = 0)
        {
            InternalLog.Error(TAG, version + " | " + text, file, member, line);
        }


        public static void F(string text = "",
            [CallerFilePath]  string file = "",
            [CallerMemberName]  string member = "",
            [CallerLineNumber]  int line = 0)
        {
            InternalLog.Fatal(TAG, version + " | " + text, file, member, line);
        }

        /// <summary>
        /// Reads the version attribute of the manifest's root element; a missing attribute or a
        /// load or parse failure yields an empty string. A failure is logged while version is still
        /// unassigned, so that one message carries an empty version prefix.
        /// </summary>
        private static string GetAppVersion()
        {
            string version = "";
            try
            {
                global::System.Xml.XmlDocument doc = new global::System.Xml.XmlDocument();
                doc.Load("/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/tizen-manifest.xml");
                global::System.Xml.XmlElement eleRoot = doc.DocumentElement;
                if (eleRoot.HasAttribute("version"))
                {
                    version = eleRoot.GetAttribute("version");
                }
            }
            catch (Exception e)
            {
                Logger.E(e.Message);
            }

            return $"{version}";
        }


    }

}
