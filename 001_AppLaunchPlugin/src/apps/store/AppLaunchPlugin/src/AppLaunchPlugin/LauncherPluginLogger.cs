/*
 * Thin static wrapper that sends messages to InternalLog under one shared tag, with the caller's
 * file, member and line filled in at each call site through the caller-info attributes, so callers
 * pass only the text.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Class of launch plugin Logger
    /// </summary>
    internal class LaunchPluginLogger
    {

        /// <summary>
        /// Shared by every method here, so all plugin output is grouped under this one tag.
        /// </summary>
        private static string TAG = "LaunchPlugin#";

        /// <summary>
        /// Log debug
        /// </summary>
        public static void D(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Debug(TAG, text, file, member, line);
        }

        /// <summary>
        /// Log information
        /// </summary>
        public static void I(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }


        /// <summary>
        /// Log error
        /// </summary>
        public static void E(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        /// <summary>
        /// Log
        /// </summary>
        public static void Log(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            // Log writes at the error level, the same as E; its text defaults to empty, so a bare
            // call still records the caller's location.
            InternalLog.Error(TAG, text, file, member, line);
        }
    }
}
