/*
 * Thin static wrappers over Tizen.InternalLog that tag every message with "CSSP". Each passes
 * along the caller's file, member and line, which the compiler fills in through the Caller*
 * attributes at each call site. Only Debug writes at debug level; Info, Err, All, Start and End
 * all write through InternalLog.Error.
 */
using System;
using System.Runtime.CompilerServices;

namespace CSServiceProvider
{
    class Log
    {
        private static readonly string LOG_TAG = "CSSP"; 

        public static void Debug(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Debug(LOG_TAG, text, file, member, line);
        }

        public static void Err(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOG_TAG, text, file, member, line);
        }

        public static void Info(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOG_TAG, text, file, member, line);
        }

        public static void All(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            // Splits multi-line text such as exception dumps on "\n", so each line becomes its own
            // entry with the same caller location.
            foreach (var span in text.Split("\n"))
            {
                Tizen.InternalLog.Error(LOG_TAG, span, file, member, line);
            }
        }

        /// <summary>
        /// Start and End add "[Start]" and "[End]" prefixes, so paired calls bracket a method's
        /// output.
        /// </summary>
        public static void Start(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOG_TAG, "[Start]" + text, file, member, line);
        }

        public static void End(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOG_TAG, "[End]" + text, file, member, line);
        }
    }
}
