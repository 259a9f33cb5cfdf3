/*
 * Keeps the apps tab preview in step with the home data model. It reads rows from
 * ATHomeViewModel.ContentList, pushes their tiles, sections and categories into ATPreviewManager,
 * and then asks ATCommonFunction to redraw the tab. Init must run first: it subscribes to
 * device-info, home-data, downloaded-list and recommended-list events and starts a timer, and
 * OnExit detaches those handlers. Event callbacks queue their work to the main thread, where it
 * becomes either a full rebuild through UpdateAppsTabData or an update of a single category. The
 * disclaimer and B2B flags decide whether only the live TV banner is loaded, and the lock status
 * and the ShowFullList and BRLockStatusChanged flags, shared with BrazilLockManager, decide
 * between every row and the setting row alone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Event = Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// One shared instance comes through the Singleton base. IsOverTwoHours is also written from
    /// the timer's Elapsed callback, which System.Timers.Timer raises on a thread-pool thread.
    /// </summary>
    public class AppsTabDataManager : Singleton<AppsTabDataManager>
    {
        /// <summary>
        /// Guards Init so that repeated calls do nothing. OnExit resets it to false, which lets a
        /// later Init subscribe and start the timer again.
        /// </summary>
        private bool bInit = false;
        /// <summary>
        /// Created by CreateTimer; null until Init runs and again after StopTimer disposes it.
        /// </summary>
        private global::System.Timers.Timer timer;
        /// <summary>
        /// Set by TimerTick when the interval elapses and cleared by
        /// RefreshAppsHomeDataEvery2Hours, the only place that acts on it; the elapse itself
        /// fetches nothing.
        /// </summary>
        private bool IsOverTwoHours = false;
        /// <summary>
        /// One-shot flag that stays true until the first OnChangedToAppsTab has started app sync
        /// and storage setup.
        /// </summary>
        private bool bChangedToAppsTabFirstTime = true;

        /// <summary>
        /// Private, so code elsewhere cannot create a second instance with new.
        /// </summary>
        private AppsTabDataManager() {
            AppsCommonLogger.Debug("AppsTabDataUtil Constructor");
        }

        public void ClearData()
        {
        }

        /// <summary>
        /// The bInit guard keeps a second call from adding duplicate handlers; a duplicate would
        /// make each subscribed event run its handler twice.
        /// </summary>
        public void Init()
        {
            if (bInit)
            {
                return;
            }
            AppsCommonLogger.Debug("Init");
            AppsCommonLogger.Debug("========================================");
            AppsDeviceInfo.Instance.Init();
            // Language resources are reloaded only when the language has changed.
            if (AppsCommonFunction.IsLanguageChanged() == true)
            {
                AppsLanguageResources.LoadAppsLanguageResource();
            }
            AppsTabKPILogger.Init();
            // A device-info change leads to a full refetch through ForceRefreshAppsData.
            AppsDeviceInfo.Instance.OnChangedEvent += new AppsDeviceInfo.AppsDeviceInfoDelegate(ForceRefreshAppsData);

            // Without a default disclaimer agreement on a non-B2B device, only the live TV banner
            // is loaded into the preview now. The same test in UpdateAppsTabData later skips the
            // normal rows.
            if (Disclaimer.GetInstance().IsDisclaimerAgreeDefault() == false && FSSystemProperty.IsB2BSupport == false) {
                AppsCommonLogger.Debug("User has not agreed the terms.");
                UpdateLiveTVBanner();
            }
            // The lock status read here becomes the baseline OnResume compares against. For
            // example, a stored "1" followed by "0" on resume marks the status as changed.
            BrazilLockManager.Instance.CurrentLockStatus = BrazilLockManager.Instance.GetAppsLockStatus();
            AppsCommonLogger.Debug("Init CurrentLockStatus: " + BrazilLockManager.Instance.CurrentLockStatus);

            //get data
            AppsHomeDataManager.Instance.OnHomeDataReadyEvent += new AppsHomeDataManager.AppsCommonDelegate(OnHomeDataReady);
            // These handlers, and the home-data one above, are attached before FetchData is
            // called, so any event raised from the fetch onward reaches this class.
            WASAppListManager.Instance.OnDownloadedListChangedEvent += new WASAppListManager.AppsDownloadedDelegate(OnUpdateDownloadedList);
            RecommendedListManager.Instance.OnRecommendedDataChangedEvent += new RecommendedListManager.AppsRecommendedDelegate(OnRecommendedDataChange);
            // FetchData starts loading home data. The tab is filled later, when OnHomeDataReady
            // runs on the main thread, not by this call.
            ATHomeViewModel.GetInstance().FetchData();
            bInit = true;
            AppsCommonLogger.Debug("========================================");
            // The timer starts only after bInit is set. CreateTimer stops any earlier timer first,
            // so repeated Init and OnExit cycles keep at most one timer running.
            CreateTimer();
        }

        /// <summary>
        /// Clears bInit and detaches the four handlers added by Init. Removing with a new delegate
        /// instance works because delegate equality compares target and method.
        /// </summary>
        public void OnExit()
        {
            try
            {
                bInit = false;

                AppsCommonLogger.Debug("OnExit");
                AppsDeviceInfo.Instance.OnChangedEvent -= new AppsDeviceInfo.AppsDeviceInfoDelegate(ForceRefreshAppsData);
                AppsHomeDataManager.Instance.OnHomeDataReadyEvent -= new AppsHomeDataManager.AppsCommonDelegate(OnHomeDataReady);
                WASAppListManager.Instance.OnDownloadedListChangedEvent -= new WASAppListManager.AppsDownloadedDelegate(OnUpdateDownloadedList);
                RecommendedListManager.Instance.OnRecommendedDataChangedEvent -= new RecommendedListManager.AppsRecommendedDelegate(OnRecommendedDataChange);
            }
            catch(global::System.Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
            
        }

        /// <summary>
        /// The rebuild is queued to the main thread at MidHigh priority rather than run in the
        /// context that raised the event.
        /// </summary>
        private void OnHomeDataReady()
        {
            AppsCommonLogger.Debug("OnHomeDataReady");
            ATThreadManager.GetInstance().SendTaskToMainThread<Event.Object>(delegate (Event.Object s)
            {
                AppsCommonLogger.Debug("Send to Main Thread.");
                UpdateAppsTabData();
                return;
            }, null, true, Event.Priority.MidHigh);
        }

        /// <summary>
        /// Replaces any existing timer with a new one whose interval, in milliseconds, is
        /// AppsCommonDefine.TimeOfRefreshAppsTab. System.Timers.Timer repeats by default, so
        /// Elapsed fires once per interval until the timer is stopped.
        /// </summary>
        private void CreateTimer()
        {
            StopTimer();
            AppsCommonLogger.Debug("CreateTimer! ");
            timer = new global::System.Timers.Timer(AppsCommonDefine.TimeOfRefreshAppsTab);
            timer.Elapsed += new ElapsedEventHandler(TimerTick);
            timer.Start();
        }

        /// <summary>
        /// Stops, unhooks and disposes the current timer; the null check makes it do nothing when
        /// no timer exists.
        /// </summary>
        private void StopTimer()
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
        /// Only flags that the interval has passed. The refetch waits for the next OnResume or
        /// OnChangedToAppsTab, so nothing is fetched while the tab is idle.
        /// </summary>
        private void TimerTick(object source, global::System.EventArgs e)
        {
            IsOverTwoHours = true;
        }

        /// <summary>
        /// Entry point for a full rebuild. When the disclaimer is not agreed on a non-B2B device,
        /// it changes nothing and leaves the banner view in place. Otherwise
        /// BrazilLockManager.isNeedUpdateTabData chooses the setting row alone (true) or every row
        /// (false). Exceptions are logged and not rethrown to the event callers.
        /// </summary>
        public void UpdateAppsTabData()
        {
            try
            {
                if (Disclaimer.GetInstance().IsDisclaimerAgreeDefault() == false && FSSystemProperty.IsB2BSupport == false)
                {
                    AppsCommonLogger.Debug("User has not agreed the terms.");
                }
                else
                {
                    AppsCommonLogger.Debug("UpdateAppsTabData 0 ATHomeViewModel.GetInstance().ContentList.Count = " + ATHomeViewModel.GetInstance().ContentList.Count.ToString());
                    if (BrazilLockManager.Instance.isNeedUpdateTabData())
                    {
                        OnlyDisplaySettingTile();
                    }
                    else
                    {
                        DisplayFullList();
                    }
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Empties the preview content ids, then pushes the child list and redraws the tab, in the
        /// same order the rebuild methods use.
        /// </summary>
        public void ClearContentChildWhileTermsNotReady()
        {
            AppsCommonLogger.Debug("Begin");

            ATPreviewManager.GetInstance().ClearContentIdList();
            ATPreviewManager.GetInstance().UpdateChildList();
            ATCommonFunction.UpdateCompAppsTab();

            AppsCommonLogger.Debug("end.");
        }

        /// <summary>
        /// Rebuilds the preview from every row in ContentList after PrepareAppsTabData has prepared
        /// it. Content ids are cleared before any row is pushed, the same order every rebuild
        /// method here uses.
        /// </summary>
        public void DisplayFullList()
        {
            AppsCommonLogger.Debug("display full list");

            ATPreviewManager.GetInstance().ClearContentIdList();
            ATHomeViewModel.GetInstance().PrepareAppsTabData();

            foreach (KeyValuePair<string, ATContentRowViewModel> keyValuePair in ATHomeViewModel.GetInstance().ContentList)
            {
                ATContentRowViewModel cateRowViewModel = keyValuePair.Value;

                // A section is pushed only when TileDataDic has an entry under its InstanceID. A
                // section without an entry is skipped here but is still passed in SectionDataList
                // to SetCategoryDataToPM below.
                foreach (SectionData sectionData in cateRowViewModel.SectionDataList)
                {
                    if (cateRowViewModel.TileDataDic.ContainsKey(sectionData.InstanceID))
                    {
                        List<TileData> tileList = cateRowViewModel.TileDataDic[sectionData.InstanceID];

                        // The tiles go in before the section that refers to them, and the section
                        // receives the same list.
                        ATPreviewManager.GetInstance().SetModelDataToPM(tileList, true);
                        ATPreviewManager.GetInstance().SetModelDataToPM(sectionData, true, tileList);
                    }
                }

                ATPreviewManager.GetInstance().SetCategoryDataToPM(cateRowViewModel.CategoryData, cateRowViewModel.SectionDataList);
                // Notify runs once per category after its data is set, while UpdateChildList and
                // UpdateCompAppsTab run once after the loop.
                ATPreviewManager.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);
            }

            AppsCommonLogger.Debug("UpdateChildList ");
            ATPreviewManager.GetInstance().UpdateChildList();
            ATCommonFunction.UpdateCompAppsTab();
            AppsCommonLogger.Debug("UpdateAppsTabData end.");

            // Recording the full view lets OnResume decide what to do on a later lock change;
            // clearing BRLockStatusChanged marks the change as handled.
            BrazilLockManager.Instance.ShowFullList = true;
            BrazilLockManager.Instance.BRLockStatusChanged = false;
        }

        /// <summary>
        /// Builds the same way as DisplayFullList, but for the SETTING row only. ContentList must
        /// hold that key; otherwise the null row throws on first use, and the catch logs it after
        /// the id list has already been cleared.
        /// </summary>
        public void OnlyDisplaySettingTile()
        {
            AppsCommonLogger.Debug("");
            try
            {
                AppsCommonLogger.Debug("only display setting list");

                ATPreviewManager.GetInstance().ClearContentIdList();
                ATHomeViewModel.GetInstance().PrepareAppsTabData();

                ATContentRowViewModel cateRowViewModel = null;
                ATHomeViewModel.GetInstance().ContentList.TryGetValue("SETTING", out cateRowViewModel);

                foreach (SectionData sectionData in cateRowViewModel.SectionDataList)
                {
                    if (cateRowViewModel.TileDataDic.ContainsKey(sectionData.InstanceID))
                    {
                        List<TileData> tileList = cateRowViewModel.TileDataDic[sectionData.InstanceID];

                        ATPreviewManager.GetInstance().SetModelDataToPM(tileList, true);
                        ATPreviewManager.GetInstance().SetModelDataToPM(sectionData, true, tileList);
                    }
                }

                ATPreviewManager.GetInstance().SetCategoryDataToPM(cateRowViewModel.CategoryData, cateRowViewModel.SectionDataList);
                ATPreviewManager.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);

                AppsCommonLogger.Debug("UpdateChildList ");
                ATPreviewManager.GetInstance().UpdateChildList();
                ATCommonFunction.UpdateCompAppsTab();
                AppsCommonLogger.Debug("UpdateAppsTabData end.");
                // ShowFullList false records that only the setting row is on screen, which
                // OnResume reads.
                BrazilLockManager.Instance.BRLockStatusChanged = false;
                BrazilLockManager.Instance.ShowFullList = false;
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Debug("Exception e :" + e.ToString());
            }
        }

        /// <summary>
        /// Runs any pending timed refetch, then compares the current lock status with the stored
        /// one and switches views only when the status has changed.
        /// </summary>
        public void OnResume()
        {
            AppsCommonLogger.Debug("OnResume");
            try
            {
                RefreshAppsHomeDataEvery2Hours();
		string lockStatus = BrazilLockManager.Instance.GetAppsLockStatus();
                AppsCommonLogger.Debug("old LockStatus & lockStatus :" + BrazilLockManager.Instance.CurrentLockStatus + " & " + lockStatus);
                // Example: stored "1" and current "0" give BRLockStatusChanged true. The stored
                // value becomes "0", and with ShowFullList false the first branch below rebuilds
                // the full list.
                if (lockStatus != BrazilLockManager.Instance.CurrentLockStatus)
                {
                    BrazilLockManager.Instance.BRLockStatusChanged = true;
                }
                else
                {
                    BrazilLockManager.Instance.BRLockStatusChanged = false;
                }
                // Stored before the branches, so a second OnResume with no further change sees
                // equal values and does nothing.
                BrazilLockManager.Instance.CurrentLockStatus = lockStatus;
                if (BrazilLockManager.Instance.BRLockStatusChanged)
                {
                    // Each branch also checks ShowFullList, so a change is acted on only when the
                    // screen shows the other view. A status other than "0" or "1" matches neither
                    // branch.
                    if (BrazilLockManager.Instance.GetAppsLockStatus() == "0" &&
                            BrazilLockManager.Instance.ShowFullList == false)
                    {
                        AppsCommonLogger.Debug("enter setting ->lock change from on to off->back tab,show full list");
                        DisplayFullList();
                    }

                    if (BrazilLockManager.Instance.GetAppsLockStatus() == "1" &&
                            BrazilLockManager.Instance.ShowFullList == true)
                    {
                        AppsCommonLogger.Debug("enter setting ->lock change from off to on->back tab,show one list");
                        OnlyDisplaySettingTile();
                    }
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Debug("exception: " + e.Message);
            }
        }

        /// <summary>
        /// The tab is rebuilt first when BrazilLockManager asks for it; the timed refetch and the
        /// one-time sync start follow in either case.
        /// </summary>
        public void OnChangedToAppsTab()
        {
            AppsCommonLogger.Debug("OnChangedToAppsTab");
            try
            {
                if (BrazilLockManager.Instance.isNeedUpdateTabData())
                {
                    UpdateAppsTabData();
                }
                RefreshAppsHomeDataEvery2Hours();
                IsFirstTimeEnterAppsTab();
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Debug("exception: " + e.Message);
            }
        }

        /// <summary>
        /// Returns nothing. On the first call only, it initialises and starts AppSyncManager and
        /// initialises StorageWrapper, then clears the flag.
        /// </summary>
        private void IsFirstTimeEnterAppsTab()
        {
            try
            {
                if (bChangedToAppsTabFirstTime == true)
                {
                    AppsCommonLogger.Debug("It's FirstTimeEnterAppsTab");
                    AppSyncManager.Init();
                    AppSyncManager.StartSync();
                    StorageWrapper.Instance.Init();
                    // The flag is cleared only after all three calls return. If one throws, the
                    // catch logs it and the next tab change tries all three again.
                    bChangedToAppsTabFirstTime = false;
                }
            }
            catch(global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Refetches only when TimerTick has set the flag since the last refetch, and clears the
        /// flag first. Any number of elapsed intervals therefore yields a single FetchData on the
        /// next call.
        /// </summary>
        public void RefreshAppsHomeDataEvery2Hours()
        {
            try
            {
                AppsCommonLogger.Debug("UpdateAppsHomeDataByTimeStamp");
                if (IsOverTwoHours)
                {
                    IsOverTwoHours = false;
                    ATHomeViewModel.GetInstance().FetchData();
                }
            }
            catch(global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Handles device-info changes. When the disclaimer is not agreed on a non-B2B device, it
        /// first queues the banner tile refresh. Then, in both cases, it resets the stored ETag,
        /// rebuilds the HTTP parameters and refetches home data.
        /// </summary>
        private void ForceRefreshAppsData()
        {
            AppsCommonLogger.Debug("ForceRefreshAppsData");
            try
            {
                if (Disclaimer.GetInstance().IsDisclaimerAgreeDefault() == false && FSSystemProperty.IsB2BSupport == false)
                {
                    AppsCommonLogger.Debug("User has not agreed the terms.");
                    OnUpdateATPreviewGuide();
                }
                AppsCommonServerAPI.GetInstance().EtagValue = "";
                AppsCommonServerAPI.GetInstance().SetHttpParm();
                ATHomeViewModel.GetInstance().FetchData();
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Fills the preview from the rows that LoadLiveTVBanner places in ContentList, using the
        /// same per-section push as DisplayFullList; Init calls it when the disclaimer has not been
        /// agreed.
        /// </summary>
        private void UpdateLiveTVBanner()
        {
            AppsCommonLogger.Debug("");
            try
            {
                ATPreviewManager.GetInstance().ClearContentIdList();
                ATHomeViewModel.GetInstance().LoadLiveTVBanner();

                foreach (KeyValuePair<string, ATContentRowViewModel> keyValuePair in ATHomeViewModel.GetInstance().ContentList)
                {
                    AppsCommonLogger.Debug(" keyValuePair.Key : " + keyValuePair.Key);
                    ATContentRowViewModel cateRowViewModel = keyValuePair.Value;

                    foreach (SectionData sectionData in cateRowViewModel.SectionDataList)
                    {
                        AppsCommonLogger.Debug("sectionData.InstanceID : " + sectionData.InstanceID);
                        if (cateRowViewModel.TileDataDic.ContainsKey(sectionData.InstanceID))
                        {
                            List<TileData> tileList = cateRowViewModel.TileDataDic[sectionData.InstanceID];

                            ATPreviewManager.GetInstance().SetModelDataToPM(tileList, true);
                            ATPreviewManager.GetInstance().SetModelDataToPM(sectionData, true, tileList);
                        }
                    }

                    ATPreviewManager.GetInstance().SetCategoryDataToPM(cateRowViewModel.CategoryData, cateRowViewModel.SectionDataList);
                    ATPreviewManager.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);
                }

                AppsCommonLogger.Debug("UpdateChildList ");
                ATPreviewManager.GetInstance().UpdateChildList();
                ATCommonFunction.UpdateCompAppsTab();
                // Marks the banner view as not the full list, which is the state OnResume reads.
                BrazilLockManager.Instance.BRLockStatusChanged = false;
                BrazilLockManager.Instance.ShowFullList = false;
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Debug("Exception : " + e.ToString());
            }
            AppsCommonLogger.Debug("end");
        }

        /// <summary>
        /// Queues work to the main thread that replaces the tiles of section ATLIVETVBANNER-0 with
        /// the single tile from GetTVBannerTileData, then pushes the ATLIVETVBANNER row again. The
        /// try covers only the queueing; code inside the delegate runs later, outside it.
        /// </summary>
        private void OnUpdateATPreviewGuide()
        {
            AppsCommonLogger.Debug("");
            try
            {
                ATThreadManager.GetInstance().SendTaskToMainThread<Event.Object>(delegate (Event.Object s)
                {
                    ATContentRowViewModel cateRowViewModel = null;
                    ATHomeViewModel.GetInstance().ContentList.TryGetValue("ATLIVETVBANNER", out cateRowViewModel);
                    AppsCommonLogger.Debug("cateRowViewModel : " + cateRowViewModel);
                    if (cateRowViewModel != null)
                    {
                        SectionData ret = cateRowViewModel.SectionDataList.Find((SectionData section)
                        => { return section.InstanceID == "ATLIVETVBANNER-0"; });
                        AppsCommonLogger.Debug("ret : " + ret);

                        if (ret != null)
                        {
                            AppsCommonLogger.Debug("ret.InstanceID : " + ret.InstanceID);
                            // Clear and Add change this list in place rather than storing a new
                            // one, so every holder of the same list object sees the single banner
                            // tile.
                            List<TileData> tileList = cateRowViewModel.TileDataDic[ret.InstanceID];
                            if (tileList != null)
                            {
                                tileList.Clear();
                                TileData tileData = ATHomeViewModel.GetInstance().GetTVBannerTileData();
                                tileList.Add(tileData);
                            }
                        }
                    }
                    // Runs even when the row or the section is missing; UpdateAppsTabCategory then
                    // does nothing if ATLIVETVBANNER is absent.
                    UpdateAppsTabCategory("ATLIVETVBANNER");
                }, null, true, Event.Priority.MidHigh);
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// The decision to add or remove the DOWNLOADED row is queued to run on the main thread.
        /// </summary>
        private void OnUpdateDownloadedList()
        {
            AppsCommonLogger.Debug("OnUpdateDownloadedList");

            ATThreadManager.GetInstance().SendTaskToMainThread<Event.Object>(delegate (Event.Object s)
            {
                AppsCommonLogger.Debug("update Downloaded list");
                UpdateDownloadCategroy("DOWNLOADED");
                AppsCommonLogger.Debug("update Downloaded list end.");
                return;
            }, null, true, Event.Priority.MidHigh);
        }

        /// <summary>
        /// The decision to add or remove the RECOMMENDED row is queued to run on the main thread at
        /// the same priority as the other handlers.
        /// </summary>
        private void OnRecommendedDataChange()
        {
            AppsCommonLogger.Debug("");
            ATThreadManager.GetInstance().SendTaskToMainThread<Event.Object>(delegate (Event.Object s)
            {
                AppsCommonLogger.Debug("update Recommended list");
                UpdateRecommendedCategory("RECOMMENDED");
                AppsCommonLogger.Debug("update Recommended list end.");
                return;
            }, null, true, Event.Priority.MidHigh);
        }

        /// <summary>
        /// Removes the row when both recommended sections are empty and adds or updates it
        /// otherwise. Example: sectionData0 with 3 tiles and an empty sectionData1 lead to
        /// AddCategory, which on an existing row keeps or adds RECOMMENDED-0 and drops
        /// RECOMMENDED-1.
        /// </summary>
        private void UpdateRecommendedCategory(string categoryId)
        {
            if(RecommendedListManager.Instance.recommendedCategory.sectionData0.Count == 0 &&
                RecommendedListManager.Instance.recommendedCategory.sectionData1.Count == 0)
            {
                RemoveCategory(categoryId);
            }
            else
            {
                AddCategory(categoryId);
            }
        }

        /// <summary>
        /// Brings an existing row's sections in line with the two recommended lists; section ids
        /// are categoryId followed by "-0" or "-1". Section 0 is handled before section 1 so that,
        /// when both lists have data, the Insert at index 1 in AddSection finds section 0 already
        /// in place.
        /// </summary>
        private void UpdateCategoryWhileVMExists(string categoryId)
        {
            AppsCommonLogger.Debug("");
            try
            {
                ATContentRowViewModel cateRowViewModel = null;
                ATHomeViewModel.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);
                AppsCommonLogger.Debug("cateRowViewModel : " + cateRowViewModel);
                if (cateRowViewModel != null)
                {
                    AppsCommonLogger.Debug("cateRowViewModel.SectionDataList.Count : " + cateRowViewModel.SectionDataList.Count);
                    if (RecommendedListManager.Instance.recommendedCategory.sectionData0.Count == 0)
                    {
                        AppsCommonLogger.Debug("remove RECOMMENDED-0");
                        RemoveSection(0, categoryId, cateRowViewModel);
                    }
                    else
                    {
                        AddSection(0, categoryId, cateRowViewModel);
                    }

                    if (RecommendedListManager.Instance.recommendedCategory.sectionData1.Count == 0)
                    {
                        AppsCommonLogger.Debug("remove RECOMMENDED-1");
                        RemoveSection(1, categoryId, cateRowViewModel);
                    }
                    else
                    {
                        AddSection(1, categoryId, cateRowViewModel);
                    }

                    AppsCommonLogger.Debug("cateRowViewModel.SectionDataList.Count : " + cateRowViewModel.SectionDataList.Count);

                    // After the sections change, the whole row is pushed to the preview again.
                    UpdateAppsTabCategory(categoryId);
                    AppsCommonLogger.Debug("end");
                }
            }
            catch(global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Finds the section whose InstanceID is categoryId, a dash and the index (RECOMMENDED with
        /// 1 gives RECOMMENDED-1) and removes it from both SectionDataList and TileDataDic. Nothing
        /// happens if the section is absent.
        /// </summary>
        private void RemoveSection(int index, string categoryId, ATContentRowViewModel cateRowViewModel)
        {
            try
            {
                AppsCommonLogger.Debug("");
                if (cateRowViewModel == null)
                {
                    AppsCommonLogger.Debug("cateRowViewModel is null, just return.");
                    return;
                }
                SectionData ret = cateRowViewModel.SectionDataList.Find((SectionData section)
                    => { return section.InstanceID == categoryId + "-" + index.ToString(); });
                AppsCommonLogger.Debug("ret : " + ret);

                if (ret != null)
                {
                    cateRowViewModel.SectionDataList.Remove(ret);
                    cateRowViewModel.TileDataDic.Remove(ret.InstanceID);
                }
            }
            catch(global::System.Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Adds the section only when it is missing, so repeated calls do not duplicate it. The new
        /// section goes in at position index, and List.Insert accepts an index only up to the
        /// current Count.
        /// </summary>
        private void AddSection(int index, string categoryId, ATContentRowViewModel cateRowViewModel)
        {
            try
            {
                AppsCommonLogger.Debug("");
                if (cateRowViewModel == null)
                {
                    AppsCommonLogger.Debug("cateRowViewModel is null, just return.");
                    return;
                }
                SectionData ret = cateRowViewModel.SectionDataList.Find((SectionData section)
                    => { return section.InstanceID == categoryId + "-" + index.ToString(); });
                AppsCommonLogger.Debug("ret : " + ret);

                if (ret == null)
                {
                    AppsCommonLogger.Debug("add RECOMMENDED-" + index.ToString());
                    ret = new SectionData();
                    // Section 0 takes a localised title from the language resources; section 1
                    // takes the title supplied with the recommended data.
                    ret.title = (index == 0) ? AppsLanguageResources.GetText("TV_SID_RECOMMENDED_ABBR_W9") :
                        RecommendedListManager.Instance.recommendedCategory.sectionTitle1;
                    ret.InstanceID = categoryId + "-" + index.ToString();
                    cateRowViewModel.SectionDataList.Insert(index, ret);

                    // The stored tile list is the RecommendedListManager list itself, so later
                    // changes to that list show through TileDataDic. An index other than 0 or 1
                    // adds a section with no tile entry.
                    switch (index)
                    {
                        case 0:
                            cateRowViewModel.TileDataDic.Add(ret.InstanceID, RecommendedListManager.Instance.recommendedCategory.sectionData0);
                            break;
                        case 1:
                            cateRowViewModel.TileDataDic.Add(ret.InstanceID, RecommendedListManager.Instance.recommendedCategory.sectionData1);
                            break;
                    }
                    AppsCommonLogger.Debug("cateRowViewModel.TileDataDic.Count = " + cateRowViewModel.TileDataDic.Count);
                }
            }
            catch(global::System.Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Pushes one row's sections, tiles and category to the preview manager and notifies it,
        /// without clearing ids or calling UpdateChildList. An absent row is ignored, and null tile
        /// lists are skipped.
        /// </summary>
        private void UpdateAppsTabCategory(string categoryId)
        {
            try
            {
                AppsCommonLogger.Debug("UpdateAppsTabCategory: " + categoryId);
                ATContentRowViewModel cateRowViewModel = null;
                ATHomeViewModel.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);
                AppsCommonLogger.Debug("cateRowViewModel: " + cateRowViewModel);
                if (cateRowViewModel != null)
                {
                    foreach (SectionData sectionData in cateRowViewModel.SectionDataList)
                    {
                        if (cateRowViewModel.TileDataDic.ContainsKey(sectionData.InstanceID))
                        {
                            List<TileData> tileList = cateRowViewModel.TileDataDic[sectionData.InstanceID];
                            AppsCommonLogger.Debug("tileList.Count : " + tileList?.Count);
                            if (tileList != null)
                            {
                                ATPreviewManager.GetInstance().SetModelDataToPM(tileList);
                                ATPreviewManager.GetInstance().SetModelDataToPM(sectionData, true, tileList);
                            }
                        }
                    }
                    ATPreviewManager.GetInstance().SetCategoryDataToPM(cateRowViewModel.CategoryData, cateRowViewModel.SectionDataList);
                    ATPreviewManager.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);
                }
            }
            catch(global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// The DOWNLOADED row is kept only while downloadedCategory.sectionData0 has tiles: with
        /// zero tiles the row is removed, otherwise it is added or refreshed.
        /// </summary>
        private void UpdateDownloadCategroy(string categoryId)
        {
            AppsCommonLogger.Debug("downloadedCategory.sectionData0.Count: " +
                WASAppListManager.Instance.downloadedCategory.sectionData0.Count.ToString());
            if (WASAppListManager.Instance.downloadedCategory.sectionData0.Count == 0)
            {
                AppsCommonLogger.Debug("download category has no data. need remove this category.");
                RemoveCategory("DOWNLOADED");
            }
            else
            {
                AddCategory("DOWNLOADED");
            }
        }

        /// <summary>
        /// Empties the row's sections and tiles, drops it from ContentList and from the preview
        /// manager, then notifies the manager and refreshes the child list and the tab. Nothing
        /// happens when ContentList has no such row.
        /// </summary>
        private void RemoveCategory(string categoryId)
        {
            try
            {
                AppsCommonLogger.Debug("RemoveCategory: " + categoryId);
                ATContentRowViewModel cateRowViewModel = null;
                ATHomeViewModel.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);
                AppsCommonLogger.Debug("cateRowViewModel: " + cateRowViewModel);
                if (cateRowViewModel != null)
                {
                    SectionData ret = cateRowViewModel.SectionDataList.Find((SectionData section)
                        => { return section.InstanceID == categoryId; });
                    AppsCommonLogger.Debug("ret : " + ret);

                    // The row object is emptied before removal, so anything still holding it sees
                    // no sections or tiles.
                    cateRowViewModel.SectionDataList.Clear();
                    cateRowViewModel.TileDataDic.Clear();
                    if (ATHomeViewModel.GetInstance().ContentList.ContainsKey(categoryId))
                    {
                        AppsCommonLogger.Debug("Remove from ContentList");
                        ATHomeViewModel.GetInstance().ContentList.Remove(categoryId);
                        ATPreviewManager.GetInstance().Remove(cateRowViewModel.CategoryData.InstanceID, false);
                    }
                    ATPreviewManager.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);
                    ATPreviewManager.GetInstance().RemoveChildList(cateRowViewModel.CategoryData.InstanceID);
                    ATPreviewManager.GetInstance().UpdateChildList();
                    ATCommonFunction.UpdateCompAppsTab();
                }
            }
            catch(global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// When ContentList has no row for categoryId, a full rebuild through UpdateAppsTabData
        /// recreates every row. An existing row is updated in place, and ids other than RECOMMENDED
        /// and DOWNLOADED change nothing.
        /// </summary>
        private void AddCategory(string categoryId)
        {
            try
            {
                AppsCommonLogger.Debug("AddCategory: " + categoryId);
                ATContentRowViewModel cateRowViewModel = null;
                ATHomeViewModel.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);
                AppsCommonLogger.Debug("cateRowViewModel: " + cateRowViewModel);
                if (cateRowViewModel == null)
                {
                    UpdateAppsTabData();    // recreate all categories and data.
                }
                else
                {
                    AppsCommonLogger.Debug(categoryId + " ViewModel exits, just update data.");
                    switch (categoryId)
                    {
                        case "RECOMMENDED":
                            UpdateCategoryWhileVMExists(categoryId);
                            break;
                        case "DOWNLOADED":
                            UpdateAppsTabCategory("DOWNLOADED");
                            break;
                    }
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }
    }
}
