// Stand-in for the platform's plug-in logger `Tizen.TV.Service.SAFCommonPluginLog` (SAF common plug-ins):
// every line goes to standard error with the caller's file, member and line.
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.SAFCommonPluginLog
{
    public static class PluginLogger
    {
        private const string TAG = "SAFCommonPlugin";

        public static void I(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Tizen.InternalLog.Info(TAG, msg, file, func, line);
        public static void E(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Tizen.InternalLog.Error(TAG, msg, file, func, line);
        public static void All(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Tizen.InternalLog.Info(TAG, msg, file, func, line);
        public static void Log(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Tizen.InternalLog.Info(TAG, msg, file, func, line);
    }
}
