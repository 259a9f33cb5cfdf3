/*
 * Static helpers for the apps tab: refreshing a layout, re-reading the tab's main category on the
 * main thread, speaking text through TTS, moving focus to a tile found by component ID or by group
 * tag, reporting sidebar mode, and logging long strings in pieces. SetFocusToRowTag turns a group
 * tag into a component ID and passes it to SetFocusToTile. The only shared state is the cached
 * sidebar flag, which is filled on the first read of IsSidebarMode. Exceptions in the category
 * refresh and in focus setting are caught and logged, not thrown.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.Core;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.AppsTab
{
    public static class ATCommonFunction
    {
        /// <summary>
        /// Null until IsSidebarMode first runs; after that it holds the result of the file check
        /// for the rest of the process.
        /// </summary>
        private static bool? sidebarMode = null;

        /// <summary>
        /// layoutName only changes the log text. A null layout is logged and skipped without an
        /// exception.
        /// </summary>
        public static void UpdateLayout(FLUX.Component.Layout targetLayout, string layoutName = "")
        {
            if (targetLayout != null)
            {
                if (layoutName == "")
                {
                    AppsCommonLogger.Debug("UpdateLayout start, targetLayout.Name : " + targetLayout.Name);
                }
                else
                {
                    AppsCommonLogger.Debug("UpdateLayout start, targetLayout.Name :" + targetLayout.Name + " and Layout name parm  : " + layoutName);
                }
                targetLayout.UpdateLayout();
                AppsCommonLogger.Debug("UpdateLayout end");
            }
            else
            {
                AppsCommonLogger.Debug("targetLayout is null");
            }
        }

        public static void UpdateCompAppsTab()
        {
            AppsCommonLogger.Debug("");
            // The work is posted to the main thread, so this method returns before the category is
            // updated.
            Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread((FSEventManager.Object obj) =>
            {
                AppsCommonLogger.Debug("");
                try
                {
                    List<Component> list = new List<Component>();
                    AppListManager.GetInstance().GetComponents("d/apps.tab", ref list);
                    AppsCommonLogger.Debug("list.Count = " + list?.Count);

                    // The first component under the apps tab path is taken as the main category.
                    // An empty list makes the index throw, and the catch below logs that.
                    Component mainCategory = list?[0];
                    if (mainCategory != null)
                    {
                        AppsCommonLogger.Debug("category id = " + mainCategory.ID);
                        CategoryManager.UpdateChild(mainCategory);
                    }
                    else
                    {
                        AppsCommonLogger.Debug("fatal error, invalid category!!!");
                    }
                }
                catch (Exception ex)
                {
                    AppsCommonLogger.Debug(ex.Message);
                }
            }, null);
        }

        /// <summary>
        /// Does nothing when TTS is disabled. When TTS is enabled, the text is logged first, and
        /// null, empty or whitespace text is dropped without playing.
        /// </summary>
        public static void TtsPlay(string voiceText = "")
        {
            AppsCommonLogger.Debug("");
            if (TtsPlayer.FlagEnable())
            {
                AppsCommonLogger.Debug(voiceText);
                if(string.IsNullOrWhiteSpace(voiceText))
                {
                    return;
                }
                TtsPlayer.Play(voiceText);
            }
        }

        public static void SetFocusToRowTag(string groupTag)
        {
            PreviewManager previewManager = new PreviewManager();
            string componentID = "";
            // If the preview store has no ComponentID for the tag, componentID stays empty and
            // SetFocusToTile does nothing.
            previewManager.Get(groupTag, "ComponentID", ref componentID);

            SetFocusToTile(componentID);
        }

        public static void SetFocusToTile(string componentID)
        {
            try
            {
                AppsCommonLogger.Debug(componentID);
                if (!string.IsNullOrWhiteSpace(componentID))
                {
                    Tile targetTile = Tizen.TV.Service.ViewPlugin.Page.PageModel.GetInstance().GetTile(componentID);
                    // Focus is requested only when the tile exists in the page model and the
                    // window has focus; otherwise the request is dropped without any log.
                    if (targetTile != null && Tizen.TV.Service.ViewPlugin.Page.CurrentState.WindowFocused)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FROM_APP_SETFOCUS,
                            new ViewEventArgs(false, targetTile));
                    }
                }
            }
            catch (global::System.Exception ex)
            {
                AppsCommonLogger.Debug("SetFocusToTile ex = " + ex.Message);
            }
        }

        /// <summary>
        /// Sidebar mode is on when a SidebarMode file exists under the shared res folder. The file
        /// is checked once, and later reads return the cached value even if the file appears or
        /// disappears.
        /// </summary>
        public static bool IsSidebarMode
        {
            get
            {
                if (sidebarMode == null)
                {
                    string mode = DB.PATH_ROOT + "shared/res/SidebarMode";
                    sidebarMode = global::System.IO.File.Exists(mode);
                }

                string modeStr = (sidebarMode ?? false) ? "TRUE" : "FALSE";
                AppsCommonLogger.Debug("SidebarMode :" + modeStr);

                return (bool)sidebarMode;
            }
        }

        public static void PrintfWholeStr(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            // Logs the string in 150-character pieces. For 320 characters, pieces start at 0 and
            // 150; at 300 the size drops to the remaining 20, and i reaches 320, which ends the
            // loop. Null or empty input logs nothing.
            int bufSize = 150;
            for (int i = 0; i < str.Length;)
            {
                if (i + bufSize >= str.Length)
                {
                    bufSize = str.Length - i;
                }
                AppsCommonLogger.Debug(str.Substring(i, bufSize));
                i += bufSize;
            }
        }
    }
}
