/*
 * Stacks the guide message, AI hint panel and apps row vertically and moves key focus between the
 * apps row and the AI hint panel. appsFocused records which row holds focus, and each row's last
 * focused index is kept beside it; the apps index is also mirrored into the shared
 * QuickLaunchContext. The enable and disable helpers are guarded by appsFocused, so callers must
 * invoke them before or after flipping the flag, as the key handler does. Initialize sets default
 * focus, subscribes to child and key events and animates the top panels; Terminate unsubscribes,
 * and Destroy frees the children.
 */
using System;
using QuickLaunch.Animation;
using QuickLaunch.Apps.Model;
using QuickLaunch.AIHint.View;
using QuickLaunch.Apps.View;
using QuickLaunch.Common.System;
using QuickLaunch.Config;
using QuickLaunch.Source;
using QuickLaunch.System;
using QuickLaunch.TTS;
using QuickLaunch.View.AIHint.View;
using QuickLaunch.View.Apps.View;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.View
{
    class QuickLaunchLayout : Layout
    {
        public delegate void DelegateOnListEvent();
        /// <summary>
        /// The empty default handler lets this be raised with no subscribers. It fires on every
        /// apps or AI hint focus change and on some consumed keys.
        /// </summary>
        public event DelegateOnListEvent OnListEvent = () => { };

        private AppsListLayout appsListLayout;
        private AIHintLayout aiHintLayout;
        private GuideMessageLayout guideMessageLayout;

        private AnimationPlayer aiHintAnimation;
        private AnimationPlayer guideMessageAnimation;

        /// <summary>
        /// True while the apps row owns focus, false while the AI hint panel does; every activate
        /// or deactivate helper checks it.
        /// </summary>
        private bool appsFocused = true;
        /// <summary>
        /// Index of the focused apps button, updated from list focus events, default focus and
        /// UpdateIndex.
        /// </summary>
        private int appsLastIndex = 0;
        /// <summary>
        /// Last index reported by the AI hint list, used to restore focus there.
        /// </summary>
        private int aiHintLastIndex = 0;

        public QuickLaunchLayout() : base(LayoutTypes.Vertical)
        {
            Log.E("QuickLaunchLayout Create");
            this.UnitSize = new UnitSize(0, ViewConstants.EntireHeight);
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
            LayoutParam.ItemGap = 0;
            LayoutParam.Align = Aligns.Center;
            this.Focusable = true;
            CreateUI();
            CreateAnimationPlayer();
            UpdateLayout();
        }

        public void Initialize()
        {
            guideMessageLayout.Initialize();
            aiHintLayout.Initialize();
            // Only acts if appsFocused was left false by an earlier session. In that case it
            // disables the hint panel before ResetToDefaultFocus sets the flag back to true.
            DeactivateAIHint();
            ResetToDefaultFocus();
            KeyEvent += OnKeyEvent;
            appsListLayout.Initialize();
            appsListLayout.OnAppsListFocusChanged += OnAppsListFocusChanged;
            aiHintLayout.OnAIHintListEvent += OnAIHintListFocusChanged;
            // Fills the AI hint list for the focused button; the entrance speech then gets the
            // button count and that button's text.
            UpdateAIHintListView(appsLastIndex);
            Singleton<TTSManager>.GetInstance().PlayEntrance(appsListLayout.GetAppsBridge().GetItemCount(), appsListLayout.GetAppsBridge().GetTTSText(appsLastIndex));
            ShowAIHintAnimation();
        }

        public void Terminate()
        {
            ActivateAllApps();
            appsListLayout.Terminate();
            aiHintLayout.Terminate();
            guideMessageLayout.Terminate();
            KeyEvent -= OnKeyEvent;
            aiHintLayout.OnAIHintListEvent -= OnAIHintListFocusChanged;
            appsListLayout.OnAppsListFocusChanged -= OnAppsListFocusChanged;
            appsListLayout.Terminate();
        }

       /// <summary>
       /// Runs last in Initialize, after focus and hint content are set, animating the opacity of
       /// the AI hint and guide message panels.
       /// </summary>
       private void ShowAIHintAnimation()
        {
            if (aiHintAnimation != null)
            {
                aiHintAnimation.AnimateOpacityTo(aiHintLayout, 0f, 1.0f);
            }

            if (guideMessageAnimation != null)
            {
                guideMessageAnimation.AnimateOpacityTo(guideMessageLayout, 0f, 1.0f);
            }
        }

        public void UpdateHighContrast(bool isHighContrast)
        {
            appsListLayout.UpdateHighContrast(isHighContrast);
            aiHintLayout.UpdateHighContrast(isHighContrast);
        }

        /// <summary>
        /// Picks the default button for the current source, moves focus there and marks the apps
        /// row as focused.
        /// </summary>
        private void ResetToDefaultFocus()
        {
            appsListLayout.SetFocus(appsLastIndex);
            appsLastIndex = GetDefaultFocusIndex();
            appsListLayout.SetFocus(appsLastIndex);
            appsFocused = true;
        }

        /// <summary>
        /// Looks the default button up in the full apps list and falls back to 0, the first button,
        /// when it is absent.
        /// </summary>
        private int GetDefaultFocusIndex()
        {
            var defaultFocus = GetDefaultFocus();
            var index = appsListLayout.GetAppsItemList().FindIndex(item => item.ItemName == defaultFocus);
            if (index != -1)
            {
                Log.E($"There is {defaultFocus}. Index : {index}");
                return index;
            }
            else
            {
                Log.E($"There is no {defaultFocus}. Fail to find index");
                return 0;
            }
        }

        /// <summary>
        /// Non-live sources default to QuickSettings. On live TV the control pad is the default,
        /// except on separated-color-key devices that are not DTV type, where the color pad is.
        /// CreateUI adds the color pad on exactly those separated-color-key devices, so it can be
        /// found.
        /// </summary>
        private AppsItemName GetDefaultFocus()
        {
            if (Singleton<SourceCheckManager>.GetInstance().IsLiveTV())
            {
                if (SupportConfig.IsSeperatedColorKeyCase())
                {
                    if (EnvironmentConfig.IsDtvType())
                    {
                        return AppsItemName.ControlUI;
                    }
                    else
                    {
                        return AppsItemName.Color;
                    }
                }
                else
                {
                    return AppsItemName.ControlUI;
                }
            }
            else
            {
                return AppsItemName.QuickSettings;
            }
        }

        /// <summary>
        /// Each child's own Destroy runs first, then both animation players are destroyed, then the
        /// children are disposed.
        /// </summary>
        public void Destroy()
        {
            guideMessageLayout.Destroy();
            appsListLayout.Destroy();
            aiHintLayout.Destroy();
            aiHintAnimation.DestroyAnimation();
            guideMessageAnimation.DestroyAnimation();
            EraseUtil.DisposeAndErase(ref appsListLayout);
            EraseUtil.DisposeAndErase(ref aiHintLayout);
            EraseUtil.DisposeAndErase(ref guideMessageLayout);
        }

        /// <summary>
        /// Returns focus to the apps row and advances to the next button, wrapping at the end. The
        /// helpers run while appsFocused still holds its old value, so they act only when focus is
        /// leaving the AI hint panel.
        /// </summary>
        public void UpdateIndex()
        {
            ActivateAllApps();
            DeactivateAIHint();
            int nextFocusIndex = GetNextIndex();
            appsListLayout.SetFocus(nextFocusIndex);
            appsLastIndex = nextFocusIndex;
            appsFocused = true;
        }

        /// <summary>
        /// Restores focus to whichever row had it. That is the apps row at appsLastIndex, or the AI
        /// hint panel at aiHintLastIndex with only the current app left enabled.
        /// </summary>
        public void FocusToLastIndex()
        {
            if (appsFocused)
            {
                ActivateAllApps();
                DeactivateAIHint();
                appsListLayout.SetFocus(appsLastIndex);
            }
            else
            {
                // With appsFocused false this returns early, so the hint panel keeps the enabled
                // state it had when focus moved there.
                ActivateAIHint();
                aiHintLayout.SetFocus(aiHintLastIndex);
                ActivateOnlyCurrentApp();
            }
        }

        /// <summary>
        /// Add order sets the vertical order: guide message on top, then AI hint, then the apps
        /// row.
        /// </summary>
        private void CreateUI()
        {
            CreateGuideMessage();
            CreateAIHint();
            CreateApps();
        }

        private void CreateAnimationPlayer()
        {
            aiHintAnimation = new AnimationPlayer(200, "aiHint");
            guideMessageAnimation = new AnimationPlayer(200, "guideMessage");
        }

        private void CreateApps()
        {
            appsListLayout = new AppsListLayout();
            Add(appsListLayout);
        }

        private void CreateAIHint()
        {
            aiHintLayout = new AIHintLayout();
            Add(aiHintLayout);
        }

        private void CreateGuideMessage()
        {
            guideMessageLayout = new GuideMessageLayout();
            Add(guideMessageLayout);
        }

        /// <summary>
        /// Only when the fourth parameter is non-negative and the third is zero is the fourth taken
        /// as the new apps index. It is then stored locally and in QuickLaunchContext, used to
        /// refresh the AI hint list and spoken. OnListEvent is raised for every event.
        /// </summary>
        private void OnAppsListFocusChanged(ListBase.ListEventArgs e)
        {
            Log.E($"{e.param[0]}, {e.param[1]}, {e.param[2]}, {e.param[3]}");
            if (e.param[3] >= 0 && e.param[2] == 0)
            {
                appsLastIndex = e.param[3];
                Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex = appsLastIndex;
                UpdateAIHintListView(appsLastIndex);
                Singleton<TTSManager>.GetInstance().PlayButtonFocused(appsListLayout.GetAppsBridge().GetTTSText(appsLastIndex));
            }
            OnListEvent();
        }

        private void UpdateAIHintListView(int index)
        {
            aiHintLayout.UpdateAIHintListView(index);
        }

        /// <summary>
        /// Handles key-down only and returns true just for keys it consumes. In ShowMode.Both, Up
        /// moves from apps to the first AI hint entry and Down returns to the saved apps index.
        /// Left while the hint panel is focused raises OnListEvent and is consumed. In other modes
        /// Up and Down just raise OnListEvent and are consumed.
        /// </summary>
        private bool OnKeyEvent(Object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.E("OnRootKeyEvent " + e.Key.KeyPressedName);
                if (Singleton<QuickLaunchContext>.GetInstance().ShowingMode == ShowMode.Both)
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Left":
                            if (appsFocused == false)
                            {
                                OnListEvent();
                                return true;
                            }
                            break;
                        case "Up":
                            if (!appsFocused)
                            {
                                break;
                            }
                            // ActivateAIHint must run while appsFocused is still true, and
                            // ActivateOnlyCurrentApp after it turns false, since each returns
                            // early otherwise.
                            ActivateAIHint();
                            aiHintLayout.SetFocus(0);
                            appsFocused = false;
                            ActivateOnlyCurrentApp();
                            break;
                        case "Down":
                            if (appsFocused)
                            {
                                break;
                            }
                            // Both must run before appsFocused becomes true. Afterwards both
                            // return early, so the apps would stay disabled and the hint panel
                            // enabled.
                            ActivateAllApps();
                            DeactivateAIHint();
                            appsListLayout.SetFocus(appsLastIndex);
                            appsFocused = true;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Up":
                        case "Down":
                            OnListEvent();
                            return true;
                        default:
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Re-enables every button only when focus is leaving the AI hint panel; it does nothing
        /// while appsFocused is true.
        /// </summary>
        private void ActivateAllApps()
        {
            if (appsFocused)
            {
                return;
            }
            for (int i = 0; i < appsListLayout.GetAppsBridge().GetItemCount(); i++)
            {
                appsListLayout.GetAppsBridge().SetDisable(i, false);
            }
        }

        /// <summary>
        /// While the hint panel is focused, disables every button except appsLastIndex. With three
        /// buttons and index 1, buttons 0 and 2 are disabled.
        /// </summary>
        private void ActivateOnlyCurrentApp()
        {
            if (appsFocused)
            {
                return;
            }
            for (int i = 0; i < appsListLayout.GetAppsBridge().GetItemCount(); i++)
            {
                appsListLayout.GetAppsBridge().SetDisable(i, i != appsLastIndex);
            }
        }

        /// <summary>
        /// Advances the index kept in QuickLaunchContext by one and stores the result back. It
        /// wraps to 0 at the last button or when the AI hint panel had focus. With three buttons, 0
        /// gives 1, 1 gives 2 and 2 gives 0; a negative stored index also gives 0.
        /// </summary>
        private int GetNextIndex()
        {
            int nextIndex = -1;
            if (appsFocused && (Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex >= 0)
                && (Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex < (appsListLayout.GetAppsBridge().GetItemCount() - 1)))
            {
                nextIndex = Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex + 1;
            }
            else
            {
                nextIndex = 0;
            }
            Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex = nextIndex;
            return nextIndex;
        }

        private void OnAIHintListFocusChanged(int index)
        {
            aiHintLastIndex = index;
            OnListEvent();
        }

        /// <summary>
        /// Enables the hint panel only when called while the apps row still has focus, that is, on
        /// the move from apps to hints.
        /// </summary>
        private void ActivateAIHint()
        {
            if (!appsFocused)
            {
                return;
            }
            aiHintLayout.SetDisable(false);
        }

        /// <summary>
        /// Disables the hint panel only when called while the hint panel has focus, that is, on the
        /// move back to the apps row.
        /// </summary>
        private void DeactivateAIHint()
        {
            if (appsFocused)
            {
                return;
            }
            aiHintLayout.SetDisable(true);
        }
    }
}
