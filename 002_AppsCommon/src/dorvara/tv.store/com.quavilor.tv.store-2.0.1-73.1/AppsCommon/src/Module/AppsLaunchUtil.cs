/*
 * Launches apps with retries. Each overload makes up to five attempts back to back with no delay.
 * When the caller passes no reply callback, a default one is used that only logs the result.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsLaunchUtil : Singleton<AppsLaunchUtil>
    {
        /// <summary>
        /// Upper bound on attempts per call.
        /// </summary>
        private readonly int MAX_TRY_NUM = 5;

        /// <summary>
        /// Returns true on the first accepted request, and false after five failures or for a null
        /// AppControl. Only rejected, failed and timeout exceptions lead to a retry; any other
        /// exception leaves the method.
        /// </summary>
        public bool LaunchApp(AppControl appControl, AppControlReplyCallback replyCB = null)
        {
            if (null == appControl)
            {
                AppsCommonLogger.Debug("app control instance is null");
                return false;
            }
            if (null == replyCB)
            {
                replyCB = ReplyCallback;
            }

            int tryNum = 0;
            AppsCommonLogger.Debug("Launch :", appControl.ApplicationId);
            while (tryNum < MAX_TRY_NUM)
            {
                try
                {
                    AppControl.SendLaunchRequest(appControl, replyCB);
                    return true;
                }
                catch (Exception e) when (e is LaunchRejectedException || e is LaunchFailedException || e is TimeoutException)
                {
                    AppsCommonLogger.Debug(e.Message);
                    tryNum++;
                    AppsCommonLogger.Debug("launch app failed, retry launch (retry num :)", tryNum.ToString());
                }
            }

            return false;
        }

        /// <summary>
        /// Retries while AppLauncher.LaunchAppWithResult returns false. Nothing is returned, so a
        /// caller can't tell whether any attempt succeeded.
        /// </summary>
        public void LaunchApp(string launchAppName, Dictionary<string, string> payLoad = null, AppControlReplyCallback replyCB = null)
        {
            if (null == replyCB)
            {
                replyCB = ReplyCallback;
            }

            int tryNum = 0;
            AppsCommonLogger.Debug("Launch ", launchAppName);
            while (tryNum < MAX_TRY_NUM)
            {
                if (AppLauncher.LaunchAppWithResult(launchAppName, payLoad, false, replyCB))
                {
                    break;
                }
                tryNum++;
                AppsCommonLogger.Debug("launch app failed, retry launch (retry num :)", tryNum.ToString());
            }
        }

        /// <summary>
        /// Default reply callback; it only logs the name of the result enum value.
        /// </summary>
        private void ReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
        {
            AppsCommonLogger.Debug("result of app control launch : ", FSLogger.GetEnumName(result));
        }
    }
}
