/*
 * Wraps Tizen's internal log with one delegate per level, each writing under the QuickLaunchApp
 * tag by default. The caller-info defaults on the delegate's parameters let the compiler fill in
 * file, member and line at each call site.
 */
using System;
using System.Runtime.CompilerServices;

namespace QuickLaunch
{
    public class Log
    {
        private const string LOG_TAG = "QuickLaunchApp";

        public delegate void ContentLog(
            Object errText = null,
            string tag = LOG_TAG,
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0
            );

        /// <summary>
        /// The message is cast to string, so a non-string object fails the cast, while null passes
        /// through.
        /// </summary>
        public static ContentLog I = (str, tag, file, func, line) =>
        {
            Tizen.InternalLog.Info(tag, (string)str, file, func, line);
        };

        public static ContentLog W = (str, tag, file, func, line) =>
        {
            Tizen.InternalLog.Warn(tag, (string)str, file, func, line);
        };

        public static ContentLog D = (str, tag, file, func, line) =>
        {
            Tizen.InternalLog.Debug(tag, (string)str, file, func, line);
        };

        public static ContentLog E = (str, tag, file, func, line) =>
        {
            Tizen.InternalLog.Error(tag, (string)str, file, func, line);
        };
    }
}
