/*
 * Sequences loading of the apps home data by chaining requests through EventMediator completion
 * events: main categories, then the downloaded app list and recommended data, then editor choice,
 * then popular this week, and finally OnHomeDataReadyEvent. Retail and emulator modes skip the
 * chain and publish only the downloaded category. With no network, or when a retry event arrives,
 * a single timer requests main category data again after AppsCommonDefine.TimeOfRetryGetMainData
 * milliseconds. The private constructor registers every handler when the singleton is created.
 */
using System;
using System.Collections.Generic;
using System.Timers;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsHomeDataManager
    {
        public delegate void AppsCommonDelegate();

        private static AppsHomeDataManager instance = new AppsHomeDataManager();

        /// <summary>
        /// Holds at most one pending retry at a time; CreateTimer stops the previous timer first.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Raised from the retail or emulator path, after popular-this-week data completes, or when
        /// no main content exists, so listeners may see it more than once.
        /// </summary>
        public event AppsCommonDelegate OnHomeDataReadyEvent;

        public static AppsHomeDataManager Instance { get { return instance; } }

        private AppsHomeDataManager()
        {
            EventMediator.On ("EVENT_PARSE_MAIN_CATEGORY_DATA_COMPLETE", OnRequestMainDataComplete);
            EventMediator.On ("EVENT_PARSE_RECOMMEND_DATA_COMPLETE", OnRequestRecommendDataComplete);
            EventMediator.On ("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", OnRequestEditorChoiceDataComplete);
            EventMediator.On ("EVENT_UPDATE_DOWNLOADED_LIST", UpdateDownloadedList);
            EventMediator.On ("EVENT_RETRY_REQUEST_MAIN_DATA", RetryGetMainData);

            EventMediator.On ("EVENT_PARSE_RECOMMENDATION_ROW_DATA_COMPLETE", OnRequestPopularThisWeekDataComplete);

            // With no main content, the chain is skipped and the ready event is raised straight
            // away.
            EventMediator.On ("EVENT_NO_MAIN_CONTENT_DATA", OnHomeDataReady);
        }

        public void FetchAppsHomeData()
        {
            AppsCommonLogger.Error("FetchAppsHomeData AppsVersion = " + AppsCommonDefine.AppsVersion);
            AppsCommonLogger.Error("FetchAppsHomeData Start.");

            // AppsData is cleared and refilled with only the downloaded category, keyed by its
            // categoryId, and the ready event fires at once without waiting for any completion
            // event.
            if (AppsCommonFunction.Instance.IsRetailMode() || AppsCommonFunction.Instance.IsSDKEmulator())
            {
                AppsCommonLogger.Debug("Retail mode or Emulator mode, just need get installed apps.");
                RequestDownloadedAppData();
                AppsHomeData.Instance.AppsData.Clear();
                AppsHomeData.Instance.AppsData.Add(WASAppListManager.Instance.downloadedCategory.categoryId, WASAppListManager.Instance.downloadedCategory);
                OnHomeDataReadyEvent?.Invoke();
                return;
            }

            AppsCommonLogger.Debug("Normal mode,  Start request Main data.");
            if (AppsDeviceInfo.Instance.GetNetworkStatus())
            {
                MainCategoryManager.Instance.GetMainCategoryData();
            }
            else
            {
                AppsCommonLogger.Debug("No Network,  request data after 30 second.");
                RetryGetMainData();
            }
        }

        /// <summary>
        /// The downloaded list is requested alongside the recommended data; the next step waits for
        /// EVENT_PARSE_RECOMMEND_DATA_COMPLETE.
        /// </summary>
        private void OnRequestMainDataComplete(object obj = null)
        {
            AppsCommonLogger.Debug("OnRequestMainDataComplete.");
            AppsCommonLogger.Debug("Get WAS App List");
            RequestDownloadedAppData();

            AppsCommonLogger.Debug("Request Recommended data.");
            RecommendedListManager.Instance.GetRecommendedProvidebyQuavilorData();
        }

        private void RequestDownloadedAppData()
        {
            AppsCommonLogger.Debug("RequestDownloadedAppData.");
            WASAppListManager.Instance.GetWASAppList();
        }

        private void OnRequestRecommendDataComplete(object obj)
        {
            AppsCommonLogger.Debug("OnRequestRecommendDataComplete.");
            // should wait Recommended data ready because 5_x need depended on it.
            AppsCommonLogger.Debug("Start request EditorChoice data.");
            EditorChoiceDataManager.Instance.PrepareEditorChoiceData();
        }

        private void OnRequestEditorChoiceDataComplete(object para)
        {
            AppsCommonLogger.Debug("");
            // should wait EditorChoice data ready because 6_x need depended on it.
            PopularThisWeekDataManager.Instance.PreparePopularThisWeekData();
        }

        private void OnRequestPopularThisWeekDataComplete(object para)
        {
            AppsCommonLogger.Debug("");
            OnHomeDataReady();
        }

        private void OnHomeDataReady(object obj = null) // the final ready function
        {
            AppsCommonLogger.Debug("");
            OnHomeDataReadyEvent?.Invoke();
        }

        private void UpdateDownloadedList(object obj = null)
        {
            // Calls the callback-shaped method directly, passing zero pointers for both arguments.
            WASAppListManager.Instance.NeedUpdateDownloadedList(IntPtr.Zero, IntPtr.Zero);
        }

        private void RetryGetMainData(object obj = null)
        {
            AppsCommonLogger.Debug("RetryGetMainData! ");
            CreateTimer();
        }

        private void CreateTimer()
        {
            StopTimer();
            AppsCommonLogger.Debug("CreateTimer! ");
            // Same one-shot pattern as in AppsDeviceInfo: the timer repeats by default, so
            // TimerTick stops it, and Elapsed runs on a thread-pool thread.
            timer = new Timer(AppsCommonDefine.TimeOfRetryGetMainData); // delay 30 second to try request data again.
            timer.Elapsed += new ElapsedEventHandler(TimerTick);
            timer.Start();
        }

        private void StopTimer() // for stop
        {
            AppsCommonLogger.Debug("StopTimer! ");
            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= new ElapsedEventHandler(TimerTick);
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// The network is not checked again here. Another attempt comes only from
        /// EVENT_RETRY_REQUEST_MAIN_DATA or a new FetchAppsHomeData call.
        /// </summary>
        private void TimerTick(object source, EventArgs e)
        {
            StopTimer();
            AppsCommonLogger.Debug("RetryGetMainData after 30 second.");
            MainCategoryManager.Instance.GetMainCategoryData();
        }
    }
}
