/*
 * Assigns the single color value "CC_Appstore_Point340" to each of the twelve normal, selected,
 * disabled, focused and checked state combinations, so a component using this preset keeps one
 * color whatever its state.
 */
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonStore
{
    internal class AppsCustomColorPreset : Tizen.TV.FLUX.Component.ColorPreset
    {
        /// <summary>
        /// Each state entry is written out on its own, so changing the color means editing all
        /// twelve assignments.
        /// </summary>
        public AppsCustomColorPreset()
        {
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.Normal] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.Selected] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.Disabled] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.NormalFocused] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.SelectedFocused] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.DisabledFocused] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.NormalChecked] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.SelectedChecked] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.DisabledChecked] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.NormalFocusedChecked] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.SelectedFocusedChecked] = "CC_Appstore_Point340";
            this.ColorPresetSet[Tizen.TV.FLUX.Component.StateUtility.DisabledFocusedChecked] = "CC_Appstore_Point340";
        }
    }

}
