/*
 * Defines two color presets for the search input field, each filling ColorPresetSet with a named
 * color token for each of fourteen visual states. Both use the same pattern: the focused variant
 * of a state gets one token and the unfocused variant another. Selected, Checked and Pressed
 * states take the same token as Normal. The disabled tokens are identical in both presets, so the
 * presets differ only in their enabled colors.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Enabled states use CC_Basic150 without focus and CC_Basic250 with it, so only focus and the
    /// disabled state change the color.
    /// </summary>
    public class CP_Search_Input_hint : ColorPreset
    {
        public CP_Search_Input_hint()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Basic150";
            ColorPresetSet[StateUtility.Selected] = "CC_Basic150";
            // Disabled states use CC_Basic120, or CC_Basic240 when focused, in every disabled
            // combination.
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic250";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Basic250";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic240";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic150";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Basic150";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Basic250";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Basic250";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Basic240";
            // Pressed is set only for the Normal and NormalFocused bases, with no Selected or
            // Disabled pressed entries.
            ColorPresetSet[StateUtility.NormalPressed] = "CC_Basic150";
            ColorPresetSet[StateUtility.NormalFocusedPressed] = "CC_Basic250";
        }
    }

    /// <summary>
    /// Follows the same layout as the preset above, with CC_Basic1100 for unfocused and
    /// CC_Basic2100 for focused enabled states.
    /// </summary>
    public class CP_Search_Input_keyword : ColorPreset
    {
        public CP_Search_Input_keyword()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Basic1100";
            ColorPresetSet[StateUtility.Selected] = "CC_Basic1100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic240";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic1100";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Basic1100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Basic240";
            ColorPresetSet[StateUtility.NormalPressed] = "CC_Basic1100";
            ColorPresetSet[StateUtility.NormalFocusedPressed] = "CC_Basic2100";
        }
    }
}
