/*
 * Shows a bottom popup with two on/off switches: one turns saving of recent search selections on
 * or off, the other turns saving of recent keywords on or off. Each switch sits inside a
 * single-line text tile. Pressing Return on a tile flips that tile's switch, and the switch's
 * StateChangeEvent handler updates the matching collection. Focus changes and switch changes are
 * spoken through VoiceGuide. ShowPopup must run before HidePopup, because HidePopup uses the
 * created controls with no null checks, unsubscribes every handler, disposes the controls and then
 * invokes the stored callback.
 */
using System;
using System.Text;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    internal class SettingsPopup : PopupBaseView
    {
        private PopupBottom settingPopup;
        private TextTileSingleLine recentSelectionTile;
        private Divider dividerH = null;
        private TextTileSingleLine recentKeywordTile;
        private Switch recentSelectionSwitch;
        private Switch recentKeywordSwitch;
        private RootLayout bgView;
        /// <summary>
        /// Stays true until the first tile gains focus after the popup is shown. While true, the
        /// popup title and message are spoken before the tile text. HidePopup sets it back to true.
        /// </summary>
        bool bFirstFocused = true;
        public SettingsPopup()
        {
        }
        /// <summary>
        /// Runs whenever the keyword switch raises StateChangeEvent. A checked state enables
        /// keyword saving and an unchecked state disables it. When TTS is supported, the matching
        /// on or off resource string is also spoken.
        /// </summary>
        private void RecentKeywordSwitch_StateChangeEvent(object sender, Selection.StateChangeEventArgs e)
        {
            SearchLogger.Log("e.CheckState" + e.CheckState.ToString());

            if (e.CheckState == true)
            {

                RecentKeywordCollection.Instance.EnableSaveRecentKeyword();

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder ttsString = new StringBuilder();
                    ttsString.Append(TextResources.Resources.COM_SID_SECURITY_ON_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(ttsString.ToString());
                }
            }
            else
            {
                RecentKeywordCollection.Instance.DisableSaveRecentKeyword();

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder ttsString = new StringBuilder();
                    ttsString.Append(TextResources.Resources.COM_SID_SECURITY_OFF_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(ttsString.ToString());
                }
            }
        }
        /// <summary>
        /// Follows the same pattern as the keyword handler, but acts on the recent search selection
        /// collection.
        /// </summary>
        private void RecentSelectionSwitch_StateChangeEvent(object sender, Selection.StateChangeEventArgs e)
        {
            SearchLogger.Log("e.CheckState" + e.CheckState.ToString());

            if (e.CheckState == true)
            {

                RecentSearchSelectionCollection.Instance.EnableSaveRecentSearchSelection();
                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder ttsString = new StringBuilder();
                    ttsString.Append(TextResources.Resources.COM_SID_SECURITY_ON_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(ttsString.ToString());
                }
            }
            else
            {

                RecentSearchSelectionCollection.Instance.DisableSaveRecentSearchSelection();
                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder ttsString = new StringBuilder();
                    ttsString.Append(TextResources.Resources.COM_SID_SECURITY_OFF_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(ttsString.ToString());
                }
            }
        }
        /// <summary>
        /// Builds the spoken text from the tile's MainText and the on/off state of the switch that
        /// tile hosts. Example: on the first focus of recentSelectionTile with its switch checked,
        /// the text is the title, ", ", the message with newlines turned into spaces, " ", the
        /// MainText, ", " and then the on string.
        /// </summary>
        private void TextTile_FcousGained(object source, EventArgs e)
        {
            TextTileSingleLine textTile = source as TextTileSingleLine;
            if (textTile != null)
            {
                SearchLogger.Log("----- focus in TextTileSingleLine's Name: " + textTile.MainText);
                StringBuilder ttsString = new StringBuilder();
                if (bFirstFocused) //append popup to spoken text
                {
                    ttsString.Append(settingPopup.TitleText).Append(", ")
                        .Append(settingPopup.MessageText.Replace("\n", " ")).Append(" ");
                    bFirstFocused = false;
                }
                ttsString.Append(textTile.MainText + ", ");

                // A tile whose switch is unchecked is announced as off, and so is any source that
                // is neither of the two tiles.
                if ((textTile == recentSelectionTile && recentSelectionSwitch.Checked == true) ||//on
                    (textTile == recentKeywordTile && recentKeywordSwitch.Checked == true))
                {
                    ttsString.Append(TextResources.Resources.COM_SID_SECURITY_ON_FEMALEID);
                }
                else//off
                {
                    ttsString.Append(TextResources.Resources.COM_SID_SECURITY_OFF_FEMALEID);
                }

                FunctionProvider.Instance.VoiceGuide(ttsString.ToString());
            }
        }

        /// <summary>
        /// Returns false for key-up events and for any key other than Return, so those keys are not
        /// consumed. On a Return key-down, it finds the tile by comparing IDs and inverts that
        /// tile's switch. It returns true even when the source is not a TextTileSingleLine.
        /// </summary>
        private bool OnTextTileKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            if(e.Key.KeyPressedName != "Return")
            {
                return false;
            }
            TextTileSingleLine textTile = source as TextTileSingleLine;
            if (textTile != null)
            {
                if (textTile.ID == recentSelectionTile.ID)
                {
                    recentSelectionSwitch.Checked = !recentSelectionSwitch.Checked;
                }
                else if (textTile.ID == recentKeywordTile.ID)
                {
                    recentKeywordSwitch.Checked = !recentKeywordSwitch.Checked;
                }
            }
            return true;
        }
        /// <summary>
        /// The data argument is not read. Each switch gets its initial Checked value from its
        /// collection before StateChangeEvent is subscribed. Because of that order, setting the
        /// starting state never calls the Enable or Disable methods.
        /// </summary>
        public override void ShowPopup(JsonData data, RootLayout rootLayout, HidePopupcallback callback)
        {
            bgView = rootLayout;

            hidecallback = callback;

            settingPopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                UnitSize = new UnitSize(121, 88),
                Name = "Settings",
                TitleText = TextResources.Resources.TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS,
                MessageText = TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_ENABLE_OR_DISABLE_THE_PRIVACY_SETTINGS_THE_SEARCH_HISTORY_WILL_BE_DELETED_WHEN_DISABLED,
                ButtonCount = 1,
          
            };


            settingPopup.ButtonEvent += SettingPopup_ButtonEvent;
            settingPopup.SetButtonText(0, TextResources.Resources.COM_IDS_BTN_CLOSE);


            // The custom area is centred vertically only when the popup exposes a "Custom" element
            // that is a Layout.
            Layout customLayout = settingPopup.GetElement("Custom") as Layout;
            if (customLayout != null && customLayout != null)
            {
                customLayout.LayoutParam.Align = Aligns.CenterVertical;
            }

            recentSelectionTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                MainText = TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_SHOW_RECENTLY_VIEWED,
            };

            recentSelectionTile.ImageBoxVisibility = false;
            recentSelectionTile.UnitSize = new UnitSize(99, 10);

            recentSelectionSwitch = new Switch("C_Switch_01")
            {
                Checked = RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionSate(),
                UnitSize = new UnitSize(8, 5),
            };

            recentSelectionSwitch.StateChangeEvent += RecentSelectionSwitch_StateChangeEvent;

            // The component area is given the same 8x5 unit size as the switch it holds. SubText1
            // is hidden so the tile shows one line of text. UpdateLayout then recomputes the tile
            // with these changes.
            recentSelectionTile.ComponentAreaUnitSize = new UnitSize(8, 5);
            (recentSelectionTile.GetElement("ComponentArea") as Container).Add(recentSelectionSwitch);
            (recentSelectionTile.GetElement("SubText1") as View).Hide();
            recentSelectionTile.UpdateLayout();

            recentSelectionTile.KeyEvent += OnTextTileKeyEvent;
            recentSelectionTile.FocusGained += TextTile_FcousGained;

            settingPopup.AddToCustom(recentSelectionTile);

            // The divider is one unit high, fills the parent's width and cannot take focus, so
            // keyboard focus moves straight from one tile to the other.
            dividerH = new Divider("DividerH")
            {
                UnitSizeHeight = 1,
                UnitSizeWidth = 99,
                Focusable = false,
            };
            dividerH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            dividerH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            settingPopup.AddToCustom(dividerH);


            recentKeywordTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                MainText = TextResources.Resources.TV_SID_SEARCH_CDAUG_SHOW_RECENT_SEARCHES
            };
            recentKeywordTile.ImageBoxVisibility = false;
            recentKeywordTile.UnitSize = new UnitSize(99, 10);

            recentKeywordSwitch = new Switch("C_Switch_01")
            {
                Checked = RecentKeywordCollection.Instance.GetRecentKeywordState(),
                UnitSize = new UnitSize(8, 5),
            };

            recentKeywordSwitch.StateChangeEvent += RecentKeywordSwitch_StateChangeEvent;

            recentKeywordTile.ComponentAreaUnitSize = new UnitSize(8, 5);
            (recentKeywordTile.GetElement("ComponentArea") as Container).Add(recentKeywordSwitch);
            (recentKeywordTile.GetElement("SubText1") as View).Hide();
            recentKeywordTile.UpdateLayout();

            recentKeywordTile.KeyEvent += OnTextTileKeyEvent;

            recentKeywordTile.FocusGained += TextTile_FcousGained;

            settingPopup.AddToCustom(recentKeywordTile);

            // The popup is laid out first and the root second, so the root's layout sees the
            // popup's final size.
            bgView.Add(settingPopup);

            FunctionProvider.Instance.UpdateLayout(settingPopup);
            FunctionProvider.Instance.UpdateLayout(bgView);

            //as last six contens view tile in bg -> it must be raise top.
            bgView.RaiseToTop();

            // Focus starts on the first tile, so the first focus handled by TextTile_FcousGained
            // is normally this tile's.
            FocusManager.Instance.SetCurrentFocusView(recentSelectionTile);
        }
        /// <summary>
        /// Only button 0 exists (ButtonCount is 1), and clicking it closes the popup. On focus, the
        /// button text and the button label resource are spoken. If the sender is not a PopupBase,
        /// the null-conditional call adds nothing to the text.
        /// </summary>
        private void SettingPopup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            SearchLogger.Log(" " + e.EventType.ToString());
            PopupBase popupBase = sender as PopupBase;

            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                if (e.ButtonIndex == 0)
                {
                    HidePopup();
                }
            }
            else if (e.EventType == PopupBase.EventTypes.Focused)
            {
                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder ttsString = new StringBuilder();
                    ttsString.Append(popupBase?.GetButtonText(0)).Append(", "). 
                        Append(TextResources.Resources.COM_TV_SID_BUTTON);
                    FunctionProvider.Instance.VoiceGuide(ttsString.ToString());
                }
            }
        }

        /// <summary>
        /// Each handler is detached before its control is disposed, so no callback can reach a
        /// disposed control. Switches are removed before the tiles that hold them, and the tiles
        /// before the popup. The callback is invoked only after everything has been disposed.
        /// </summary>
        public override void HidePopup()
        {
            recentSelectionSwitch.StateChangeEvent -= RecentSelectionSwitch_StateChangeEvent;
            recentSelectionSwitch.Unparent();
            recentSelectionSwitch.Dispose();

            dividerH?.Unparent();
            dividerH?.Dispose();

            recentSelectionTile.KeyEvent -= OnTextTileKeyEvent;
            recentSelectionTile.FocusGained -= TextTile_FcousGained;
            recentSelectionTile.Unparent();
            recentSelectionTile.Dispose();

            recentKeywordSwitch.StateChangeEvent -= RecentKeywordSwitch_StateChangeEvent;
            recentKeywordSwitch.Unparent();
            recentKeywordSwitch.Dispose();

            recentKeywordTile.KeyEvent -= OnTextTileKeyEvent;
            recentKeywordTile.FocusGained -= TextTile_FcousGained;
            recentKeywordTile.Unparent();
            recentKeywordTile.Dispose();

            settingPopup.ButtonEvent -= SettingPopup_ButtonEvent;
            settingPopup.Unparent();
            settingPopup.Dispose();

            hidecallback?.Invoke();

            bFirstFocused = true;
        }
    }
}
