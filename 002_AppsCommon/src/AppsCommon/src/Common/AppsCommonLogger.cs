/*
 * Sends log messages under a fixed tag to InternalLog.Error, with the caller's file, member and
 * line filled in by the compiler attributes. Debug and Error both write at error level, and both
 * do nothing when the static switch is false.
 */
namespace Tizen.TV.Service.AppsCommon
{
    public class AppsCommonLogger
    {
        public AppsCommonLogger()
        {
        }

        private static string TAG = "APPS#";
        private static bool bUseAppsTAG = true;

        /// <summary>
        /// Concatenates text and value, and a null value adds nothing, so Debug("x") logs just "x"
        /// and Debug() logs an empty message.
        /// </summary>
        public static void Debug(string text = "", object value = null, [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string member = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            if (bUseAppsTAG)
                InternalLog.Error(TAG, text + value, file, member, line);
        }

        public static void Error(string text, [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string member = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            if (bUseAppsTAG)
                InternalLog.Error (TAG, text, file, member, line);
        }
    }
}
