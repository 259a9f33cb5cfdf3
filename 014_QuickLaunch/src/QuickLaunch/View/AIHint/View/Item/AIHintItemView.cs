/*
 * Draws one hint as a rounded button, with a plate image and centered quoted text layered in an
 * absolute layout and sized to the text width. SetItemData must be called before the focus
 * callbacks, since the plate image path is chosen from the bound item's high-contrast flag. Focus
 * swaps the text color and the plate image, and the state setup scales the button by 1.1 when
 * focused. Disabled items are drawn at reduced opacity.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using QuickLaunch.AIHint.View.Model;
using QuickLaunch.System;

namespace QuickLaunch.AIHint.View.Item
{
    internal class AIHintItemView : ButtonBase
    {
        private Layout rootLayout = null;
        private TextBox mainText = null;
        private Layout newLayout = null;
        private ImageBox focusedImage = null;
        /// <summary>
        /// Stays null until SetItemData; GetData and both resource path helpers read it.
        /// </summary>
        private AIHintItem itemData = null;

        public AIHintItemView(string preset = "C_ButtonBasicText_01", string name = null, CapsuleTypes capsuleType = CapsuleTypes.WholeRound)
            : base(preset, name, capsuleType)
        {
            CreateUI();
            UpdateLayout();
        }

        public void SetItemData(AIHintItem itemData)
        {
            this.itemData = itemData;
            // The unfocused plate is set on bind; OnFocusGained switches it when focus arrives.
            focusedImage.ResourceUrl = GetUnfocusedResourcePath();
            mainText.Text = "“" + itemData.Data + "”";
            // Every width follows the text width plus 6, so with a text width of 40 the button,
            // both layouts and the plate all become 46.
            UnitSizeWidth = mainText.UnitSizeWidth + 6;
            rootLayout.UnitSizeWidth = mainText.UnitSizeWidth + 6;
            newLayout.UnitSizeWidth = mainText.UnitSizeWidth + 6;
            focusedImage.UnitSizeWidth = mainText.UnitSizeWidth + 6;
            // Opacity is set from the item's flag on each bind, so a rebind after SetDisable shows
            // the new state.
            SetDisable(itemData.Disable);
            UpdateLayout();
        }

        private void SetDisable(bool disable)
        {
            Opacity = disable ? ViewConstants.OpacityDisable80Percent : ViewConstants.OpacityEnableNormal;
        }

        public string GetData()
        {
            return itemData.Data;
        }

        private void CreateUI()
        {
            rootLayout = new Layout(LayoutTypes.Absolute);
            // Heights are fixed at 8 units for the layouts, the plate and the text, so only the
            // width varies with content.
            rootLayout.UnitSizeHeight = 8;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            Add(rootLayout);

            newLayout = new Layout(LayoutTypes.Horizontal);
            newLayout.UnitSizeHeight = 8;
            newLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            rootLayout.Add(newLayout);

            focusedImage = new ImageBox();
            focusedImage.UnitSizeHeight = 8;
            focusedImage.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            focusedImage.PivotPoint = Tizen.NUI.PivotPoint.Center;
            focusedImage.PositionUsesPivotPoint = true;
            newLayout.Add(focusedImage);

            mainText = new TextBox("C_TextBoxSingleLine_01");
            mainText.UnitSize = new UnitSize(0, 8);
            mainText.OverflowOption = OverflowOptions.EllipsisEnd;
            mainText.PointSize = Constant.T28;
            mainText.TextWeight = "QuavilorOneUI_600";
            mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            mainText.HorizontalAlign = HorizontalAlignment.Center;
            mainText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            mainText.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            mainText.PivotPoint = Tizen.NUI.PivotPoint.Center;
            mainText.PositionUsesPivotPoint = true;
            rootLayout.Add(mainText);

            // Grows the whole button by 10 percent in the normal-focused state.
            State.ChangeStatePropertyValue(StateUtility.NormalFocused, "Scale", new Vector3(1.1f, 1.1f, 1.1f));
            UIPlate background = this.GetElement("Background") as UIPlate;
            // The Background element is optional; when present, its plate color is set and both
            // shadows are hidden in every state.
            if (background != null)
            {
               background.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic250";
               background.UpdateStateProperty(StateUtility.StateAll, "Shadow1Visible", false);
               background.UpdateStateProperty(StateUtility.StateAll, "Shadow2Visible", false);
            }
            // Keeps the text drawn above the plate image.
            mainText.RaiseToTop();
        }

        public override void OnFocusGained()
        {
            mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
            focusedImage.ResourceUrl = GetFocusedResourcePath();
        }

        public override void OnFocusLost()
        {
            mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            focusedImage.ResourceUrl = GetUnfocusedResourcePath();
        }

        private string GetFocusedResourcePath()
        {
            // High-contrast items use the acc variant of each plate image.
            if (itemData.IsHighContrast)
            {
                return ResourceUtil.GetResourcePathOnlyPng("quicklaunch_hint_plate_acc_focused.9");
            }

            return ResourceUtil.GetResourcePathOnlyPng("quicklaunch_hint_plate_focused.9");
        }

        private string GetUnfocusedResourcePath()
        {
            if (itemData.IsHighContrast)
            {
                return ResourceUtil.GetResourcePathOnlyPng("quicklaunch_hint_plate_acc_unfocused.9");
            }

            return ResourceUtil.GetResourcePathOnlyPng("quicklaunch_hint_plate_unfocused.9");
        }
    }
}
