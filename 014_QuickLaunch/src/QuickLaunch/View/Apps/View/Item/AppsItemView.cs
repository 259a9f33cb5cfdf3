/*
 * Button for one app entry: an icon drawn over a plate image, both centred in a free layout.
 * SetItemData binds an AppsItem and shows the unfocused icon and plate. Focus changes swap both
 * images, and the high contrast plate is used when the item's IsHighContrast is set. The focused
 * state scales the button by 1.2. A disabled item is drawn at half opacity. A focus callback or a
 * GetAppsItemName call before SetItemData dereferences a null item.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.Apps.Model;
using System.Collections.Generic;
using QuickLaunch.System;


namespace QuickLaunch.Apps.View.Item
{
    internal class AppsItemView : ButtonBase
    {
        private Tizen.TV.FLUX.Component.Layout rootLayout;
        private ImageBox mainImage;
        private ImageBox focusImage;
        private AppsItem itemData;
        /// <summary>
        /// Created with a period of PeriodAnimation (16).
        /// </summary>
        private Timer effectTimer;
        private int iconIndex;

        public AppsItemView(string preset = "C_ButtonBasicIcon_01", string name = null) : base(preset, name)
        {
            // A square of ItemSize (8) units. The icon is two units smaller (6) and the plate
            // fills the full 8, so the plate shows as a rim around the icon.
            UnitSize = new Tizen.TV.FLUX.UnitSize(ViewConstants.ItemSize, ViewConstants.ItemSize);
            CreateTimer();
            CreateUI();
            UpdateLayout();
        }

        public void SetItemData(AppsItem itemData)
        {
            this.itemData = itemData;
            mainImage.ResourceUrl = itemData.UnFocusedIcon;
            // Binding assumes the item is not focused; OnFocusGained replaces both images when
            // focus arrives.
            focusImage.ResourceUrl = GetUnfocusedResourcePath();
            SetDisable(itemData.Disable);
        }

        private void SetDisable(bool disable)
        {
            // Opacity is the only mark of a disabled item: 0.5 when disabled, 1.0 otherwise.
            // Clicks are not blocked here.
            Opacity = (disable == true) ? 0.5f : 1.0f;
        }

        #region Item Data

        public AppsItemName GetAppsItemName()
        {
            return itemData.ItemName;
        }

        public Dictionary<string, string> GetDeeplinks()
        {
            return itemData.Deeplinks;
        }

        #endregion Item Data

        #region UI

        private void CreateTimer()
        {
            effectTimer = new Timer(ViewConstants.PeriodAnimation);
        }

        private void CreateUI()
        {
            rootLayout = new Layout(LayoutTypes.Free);
            rootLayout.UnitSize = new UnitSize(ViewConstants.ItemSize, ViewConstants.ItemSize);
            Add(rootLayout);

            mainImage = new ImageBox();
            mainImage.UnitSize = new UnitSize(ViewConstants.ItemSize - 2 ,ViewConstants.ItemSize - 2);
            mainImage.ParentOrigin = ParentOrigin.Center;
            mainImage.PivotPoint = PivotPoint.Center;
            mainImage.PositionUsesPivotPoint = true;
            rootLayout.Add(mainImage);

            focusImage = new ImageBox();
            focusImage.UnitSize = new UnitSize(ViewConstants.ItemSize, ViewConstants.ItemSize);
            focusImage.ParentOrigin = ParentOrigin.Center;
            focusImage.PivotPoint = PivotPoint.Center;
            focusImage.PositionUsesPivotPoint = true;
            // The plate is added after the icon, so it lies above it; RaiseToTop at the end of
            // CreateUI moves the icon back in front.
            rootLayout.Add(focusImage);

            /*Update scale by state*/
            State.ChangeStatePropertyValue(StateUtility.NormalFocused, "Scale", new Vector3(1.2f, 1.2f, 1.2f));


            // The preset's background plate gets this colour chip, and both shadows are turned off
            // in every state. If the preset has no such UIPlate, this step is skipped.
            UIPlate uiPlate = GetElement("Background") as UIPlate;
            if (uiPlate != null)
            {
                uiPlate.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic2100";
                uiPlate.UpdateStateProperty(StateUtility.StateAll, "Shadow1Visible", false);
                uiPlate.UpdateStateProperty(StateUtility.StateAll, "Shadow2Visible", false);
            }
            /* Raise to top */
            mainImage.RaiseToTop();
        }

        public override void OnFocusGained()
        {
            mainImage.ResourceUrl = itemData.FocusedIcon;
            focusImage.ResourceUrl = GetFocusedResourcePath();
        }

        public override void OnFocusLost()
        {
            mainImage.ResourceUrl = itemData.UnFocusedIcon;
            focusImage.ResourceUrl = GetUnfocusedResourcePath();
        }

        private string GetFocusedResourcePath()
        {
            // High contrast swaps in the accessibility plate images; the icon itself is the same
            // in both modes.
            if (itemData.IsHighContrast)
            {
                return ResourceUtil.GetResourcePathWithRoot("quicklaunch_button_plate_acc_focused");
            }
            return ResourceUtil.GetResourcePathWithRoot("quicklaunch_button_plate_focused");
        }

        private string GetUnfocusedResourcePath()
        {
            if (itemData.IsHighContrast)
            {
                return ResourceUtil.GetResourcePathWithRoot("quicklaunch_button_plate_acc_unfocused");
            }
            return ResourceUtil.GetResourcePathWithRoot("quicklaunch_button_plate_unfocused");
        }
    }
        #endregion UI
}
