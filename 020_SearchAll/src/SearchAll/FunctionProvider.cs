/*
 * Wraps the platform services the search host needs: timing markers, a device-mode check and
 * loading a search UI plugin from an assembly on disk. PerformanceCheck writes one marker to three
 * places in a fixed order: the log, then the native prctl binding and the tracer, then a
 * Streamline annotation channel. Failures in the native and trace calls are logged and do not
 * reach the caller. Callers reach the shared instance through Instance.
 */
using System;
using Tizen.TV.System.Config;
using System.Runtime.CompilerServices;
using System.Reflection;
using Tizen;

namespace Tizen.TV.Service.SearchAll
{
    public class FunctionProvider
    {
        /// <summary>
        /// Shared instance that every caller in the program goes through; the class holds no state
        /// of its own.
        /// </summary>
        public static readonly FunctionProvider Instance = new FunctionProvider();

        /// <summary>
        /// The caller's file, member and line are filled in by the caller-info attributes, so each
        /// marker logs where it was raised; the marker opens and then ends channel 1017 in one
        /// call.
        /// </summary>
        public void PerformanceCheck(string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error("SearchAll", "[PERFORMANCE CHECK] " + message, file, member, line);

            try{
                // Wraps the message in a bracketed prefix, so "MAIN" becomes "[SEARCHALL:MAIN]",
                // and passes the character count of that wrapped text as the size.
                string msg = "[SEARCHALL:" + message + "]";
                Interop.HWClockLog.prctl(666, msg, msg.Length);
                Tracer.TraceValue(TraceEvent.NUI_INFO, msg);
            }
            catch(Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

            // Stays outside the try because Streamline catches and logs its own exceptions.
            Streamline.Instance.AnnotateChannelColor(1017, Streamline.AnnotateColor.Blue, message);
            Streamline.Instance.AnnotateChannelEnd(1017);
        }

        public bool IsLiteMode(){
            // Only a value of exactly 1 counts as lite mode; any other value, including 0, returns
            // false.
            int platformSmartType = system_info.GetInt(SystemInfoKeye.OPEN_API_BASE);
            SearchLogger.Log("platformSmartType = " + platformSmartType);

            if(platformSmartType == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null instead of throwing on any failure, so callers can try another path by
        /// checking for null.
        /// </summary>
        public SAFSdk.UIPlugIn UnsafeCreateUIPlugin(string dllPath, string className)
        {
            SearchLogger.Log();
            try{
                // When dllPath is missing, only its file name is kept and looked up in the app's
                // base directory, so a missing "/a/b/Plugin.dll" becomes BaseDirectory plus
                // "Plugin.dll".
                var assembly = Assembly.LoadFrom(global::System.IO.File.Exists(dllPath) ? dllPath : global::System.IO.Path.Combine(AppContext.BaseDirectory, global::System.IO.Path.GetFileName(dllPath)));
                var type = assembly.GetType(className);

                // An unknown className makes GetType return null, and CreateInstance then throws
                // into the catch; a type that is not a UIPlugIn gives null through the "as" cast.
                var plugin = Activator.CreateInstance(type) as SAFSdk.UIPlugIn;
                return plugin;
            }catch(Exception e){
                SearchLogger.Log(e.ToString());
                return null;
            }
        }
    }
}
