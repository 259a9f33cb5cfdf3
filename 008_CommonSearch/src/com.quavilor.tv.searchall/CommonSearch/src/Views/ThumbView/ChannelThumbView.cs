/*
 * Adds a live progress bar to channel tiles. On binding, the item's start and end strings are
 * parsed into UTC values. If the current time lies strictly between them, a ProgressBarStack is
 * placed near the tile's bottom and a one-minute NUI timer keeps its value current. A tick removes
 * the bar once the current time leaves that window. Rebinding to an item outside the window also
 * stops the timer, and so does disposal.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using L4 = Tizen.TV.Service.Flux.SAF;
using NUITimer = Tizen.NUI.Timer;

namespace Tizen.TV.Service.CommonSearch
{
    internal class ChannelThumbView : ThumbBaseView
    {
        public ChannelThumbView() : base("C_ImageTileBasic_01")
        {
            SearchLogger.Log("------");
        }
        public override void BindItemView(BaseModel model)
        {
            SearchLogger.Log("------");
            base.BindItemView(model);
            // Both times must parse to a positive value. Otherwise any bar and timer left from an
            // earlier binding of this view are removed.
            if (TimeMgr.ConvertStringToUTCTime(itemData.startTime) > 0 && TimeMgr.ConvertStringToUTCTime(itemData.endTime) > 0)
            {
                endTime = TimeMgr.ConvertStringToUTCTime(itemData.endTime);
                startTime = TimeMgr.ConvertStringToUTCTime(itemData.startTime);
                // The current time is formatted as a UTC string and parsed back through the same
                // converter, so all three values are compared on one scale.
                curTime = TimeMgr.ConvertStringToUTCTime(TimeMgr.GetCurUtcTimeStr("%Y-%m-%dT%H:%M:%SZ"));
                // The window is open at both ends: at exactly startTime or endTime no bar is
                // shown.
                if (curTime > startTime && curTime < endTime)
                {
                    SetProgressBar();
                }
                else
                {
                    RemoveProgressBar();
                }
            }
            else
            {
                RemoveProgressBar();
            }
        }

        private void RemoveProgressBar()
        {
            // The timer is disposed first so no further ticks run. The bar is then unparented and
            // disposed, and the field is cleared so SetProgressBar can build a new one.
            DisposeProgressTimer();
            if (progressBarStack != null)
            {
                progressBarStack.Unparent();
                progressBarStack.Dispose();
                progressBarStack = null;
            }
        }

        public override void DisposeImageItem()
        {
            SearchLogger.Log("------");
            // Only the timer is released here. The progressBarStack field is not cleared.
            DisposeProgressTimer();
            base.DisposeImageItem();
        }

        protected override string GetMainImagePath()
        {
            return itemData.GetImageForLock(itemData);
        }

        private void SetProgressBar()
        {
            if (this != null)
            {
                // The bar width is the unit width for the thumbnail ratio minus 2, which with
                // UnitPositionX of 1 leaves one unit free on each side. Unknown ratios get the
                // 16:9 width.
                int unitSizeWidth = CommonDefine.RESULT_ITEM_UNIT_16_9_W - 2;
                switch (itemData.thumbnailRatioType)
                {
                    case Types.ImageRatio.TYPE_1_1:
                        unitSizeWidth = CommonDefine.RESULT_ITEM_UNIT_1_1_W - 2;
                        break;
                    case Types.ImageRatio.TYPE_2_3:
                        unitSizeWidth = CommonDefine.RESULT_ITEM_UNIT_2_3_W - 2;
                        break;
                    case Types.ImageRatio.TYPE_16_9:
                    default:
                        unitSizeWidth = CommonDefine.RESULT_ITEM_UNIT_16_9_W - 2;
                        break;
                }
                SearchLogger.I("----- progressBarStack.UnitSizeWidth should be =====[" + unitSizeWidth + "], TITLE=[" + itemData.title + "]");

                // An existing bar is reused unless its width differs, for example after rebinding
                // from a 16:9 item to a 1:1 item. In that case the old bar and timer are dropped
                // and a new bar is built.
                if (progressBarStack == null)
                {
                    CreateProgressBar(unitSizeWidth);
                }
                else if (progressBarStack.UnitSizeWidth != unitSizeWidth)
                {
                    DisposeProgressTimer();
                    progressBarStack.Unparent();
                    progressBarStack.Dispose();
                    progressBarStack = null;
                    CreateProgressBar(unitSizeWidth);
                }

                // Both differences are positive here because curTime lies strictly inside the
                // window. Each is divided by 60000: a difference of 5400000 gives MaxValue 90, and
                // 1800000 gives CurrentValue 30.
                progressBarStack.MaxValue = ((int)Convert.ToUInt32(endTime - startTime) / 60000);
                progressBarStack.CurrentValue = ((int)Convert.ToUInt32(curTime - startTime) / 60000);

                if (progressTimer == null)
                {
                    // NUI timer intervals are in milliseconds, so this ticks once a minute.
                    progressTimer = new NUITimer(60000);
                }
                // Removing the handler before adding it keeps a single handler when SetProgressBar
                // runs again on the same timer. Stop then Start restarts the interval from now.
                progressTimer.Tick -= ProgressTimer_Tick;
                progressTimer.Tick += ProgressTimer_Tick;
                progressTimer.Stop();
                progressTimer.Start();
            }
        }
        private void DisposeProgressTimer()
        {
            if (progressTimer != null)
            {
                if (progressTimer.IsRunning())
                {
                    progressTimer.Stop();
                }
                progressTimer.Tick -= ProgressTimer_Tick;
                progressTimer.Dispose();
                progressTimer = null;
            }
        }
        /// <summary>
        /// Returning true keeps the timer repeating.
        /// </summary>
        private bool ProgressTimer_Tick(object source, NUITimer.TickEventArgs e)
        {
            if (this == null)
            {
                SearchLogger.Log("-----ProgressTimer is null , return !!!");
                return false;
            }
            SearchLogger.I("+++++ TITLE : " + itemData.title);
            SearchLogger.I("+++++sta time : " + TimeMgr.ConvertUTCTimeToLocalStr(startTime, "%Y-%m-%dT%H:%M:%SZ"));
            SearchLogger.I("+++++cur time : " + TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ"));
            SearchLogger.I("+++++end time : " + TimeMgr.ConvertUTCTimeToLocalStr(endTime, "%Y-%m-%dT%H:%M:%SZ"));

            try
            {
                // The bar is updated only while both the AdditionalInfo3 element and the bar
                // exist.
                if (GetElement("AdditionalInfo3") != null && progressBarStack != null)
                {
                    curTime = TimeMgr.ConvertStringToUTCTime(TimeMgr.GetCurUtcTimeStr("%Y-%m-%dT%H:%M:%SZ"));
                    SearchLogger.I("-----startTime[" + startTime + "], endTime[" + endTime + "], curTime[" + curTime + "]");
                    if (curTime > startTime && curTime < endTime)
                    {
                        progressBarStack.CurrentValue = ((int)Convert.ToUInt32(curTime - startTime) / 60000);
                    }
                    else
                    {
                        // Once the window has passed, the bar and this timer are disposed from
                        // within the tick itself.
                        RemoveProgressBar();
                    }
                }
            }
            catch (Exception e2)
            {
                // Errors are logged and the tick still returns true.
                SearchLogger.Log("----- errormsg = " + e2);
            }
            return true;
        }

        private void CreateProgressBar(int width)
        {
            // The bar is one unit high, sits two units above the tile's bottom and one unit in
            // from the left. SetProgressBar supplies MaxValue and CurrentValue after creation.
            progressBarStack = new ProgressBarStack("C_ProgressBarStack_01")
            {
                UnitPositionY = UnitSizeHeight - 2,
                UnitPositionX = 1,
                UnitSizeWidth = width,
                UnitSizeHeight = 1
            };
            progressBarStack.UpdateLayout();
            progressBarStack.MinValue = 0;
            Add(progressBarStack);
        }
    }
}
