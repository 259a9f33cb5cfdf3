/*
 * Holds the data for one app button: its name, focused and unfocused icons, spoken text,
 * deeplinks, and flags for disabled and high contrast drawing. String members start empty;
 * Deeplinks stays null until set.
 */
using System.Collections.Generic;

namespace QuickLaunch.Apps.Model
{
    internal class AppsItem
    {
        public AppsItemName ItemName { get; set; }

        public string TTSText { get; set; } = string.Empty;

        public string UnFocusedIcon { get; set; } = string.Empty;

        public string FocusedIcon { get; set; } = string.Empty;

        public Dictionary<string, string> Deeplinks { get; set; }

        public bool Disable { get; set; }

        public bool IsHighContrast { get; set; }

        public AppsItem(AppsItemName itemName, string unFocusedIcon, string focusedIcon, string ttsText)
        {
            ItemName = itemName;
            UnFocusedIcon = unFocusedIcon;
            FocusedIcon = focusedIcon;
            TTSText = ttsText;
        }
    }
}
