using System.Runtime.CompilerServices;
using Tizen;

/// <summary>
/// Logger of the Store app (tag "APPS#"). It stands in the global namespace, as its callers name it.
/// </summary>
public static class AppsLogger
{
    public enum LogLevel
    {
        LOG_ERROR,
        LOG_WARN,
        LOG_INFO,
        LOG_DEBUG,
    }

    private const string TAG = "APPS#";

    /// <summary>
    /// A null message logs as an empty string. Any level not matched above, including LOG_DEBUG,
    /// logs as debug.
    /// </summary>
    public static void Log(object message = null, LogLevel level = LogLevel.LOG_DEBUG, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
    {
        string text = message?.ToString() ?? "";
        switch (level)
        {
            case LogLevel.LOG_ERROR:
                InternalLog.Error(TAG, text, file, member, line);
                break;
            case LogLevel.LOG_WARN:
                InternalLog.Warn(TAG, text, file, member, line);
                break;
            case LogLevel.LOG_INFO:
                InternalLog.Info(TAG, text, file, member, line);
                break;
            default:
                InternalLog.Debug(TAG, text, file, member, line);
                break;
        }
    }

    public static void Error(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
    {
        InternalLog.Error(TAG, text, file, member, line);
    }

    /// <summary>
    /// Same output as Error; both write at error level.
    /// </summary>
    public static void E(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
    {
        InternalLog.Error(TAG, text, file, member, line);
    }

    public static void I(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
    {
        InternalLog.Info(TAG, text, file, member, line);
    }
}
