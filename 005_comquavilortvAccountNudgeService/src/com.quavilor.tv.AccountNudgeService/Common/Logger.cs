/*
 * Sends every message to the platform's internal log under one fixed tag. The caller-info
 * attributes fill in the calling file, member and line automatically, so call sites pass only the
 * text.
 */
using System.Runtime.CompilerServices;
using Tizen;

namespace NudgeService.Common
{
    public class Common_Log
    {
        public static readonly string LOG_TAG = "ACCOUNTNUDGE";
    }

    public class Logger
    {
        public static void Debug(string text, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            InternalLog.Debug(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Err(string text, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            InternalLog.Error(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Info(string text, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            InternalLog.Info(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Start(string text = "", [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            // Start and End markers go to the log at Error level, not Info, with a [Start] or
            // [End] prefix in front of the text.
            InternalLog.Error(Common_Log.LOG_TAG, "[Start]" + text, file, member, line);
        }

        public static void End(string text = "", [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            InternalLog.Error(Common_Log.LOG_TAG, "[End]" + text, file, member, line);
        }
    }
}
