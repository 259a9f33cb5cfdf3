/*
 * Turns a flat list of model objects into TextItem views for the FLUX grid, and the list type
 * fixed at construction picks the item template and which model fields are copied. The nested
 * object lists go to the base GridBridge, and each lookup passes only the item index to GetData.
 * Sizes are constant: 500x80 when normal or selected and 520x80 when focused, so a focused item
 * widens by 20. A focus change toggles the TextItem focused state, and the unload and remove
 * callbacks dispose the views they receive.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule {
    public class GridViewBridge : GridBridge {
        /// <summary>
        /// Set once in the constructor; GetItemView switches on it to decide which model type to
        /// expect and which template to build.
        /// </summary>
        private CommonDefine.ListType listType;

        #region Constructors
        public GridViewBridge(List<List<object>> objects, CommonDefine.ListType listType) : base(objects) {
            this.listType = listType;
            Logger.Log("listType = " + listType);
        }
        #endregion

        #region Override Methods
        public override View GetItemView(int groupIndex, int itemIndex) {
            Logger.Log("GetItemView itemIndex = " + itemIndex);
            BaseModel model = null;
            // The lookup uses itemIndex alone; groupIndex does not take part in finding the model.
            model = GetData(itemIndex) as BaseModel;
            Logger.Log("model = " + model);
            switch (listType) {
                case CommonDefine.ListType.SSO:
                    TextItem ssoModelItem = new TextItem("C_TextItem_WhiteSingleline01_Expand");
                    var ssoModel = model as SSOModel;
                    // If the cast fails, an empty SSO item is still returned, not null.
                    if (ssoModel != null) {
                        ssoModelItem.Name = "GridItem" + itemIndex;
                        ssoModelItem.MainText = ssoModel.Title;
                        ssoModelItem.MainIconSize = new Size(60, 60, 0);
                        ssoModelItem.MainIconURL = ssoModel.IconPath;
                        ssoModelItem.BackgroundImage = ResourceManager.UTTERANCE_BG_N;
                        // The model's checked flag drives the item's selected visual state.
                        ssoModelItem.StateSelected = ssoModel.IsChecked;
                    }
                    return ssoModelItem;
                case CommonDefine.ListType.SOURCE:
                    var sourceModel = model as SourceModel;
                    // Unlike the other cases, a model of the wrong type yields a null view here.
                    if (sourceModel == null) {
                        return null;
                    }
                    TextItem sourceModelItem;
                    // Only an exactly empty subtitle picks the single-line template; any other
                    // value, including null (null == "" is false), picks the multiline one.
                    if (sourceModel.SubTitle == "") {
                        sourceModelItem = new TextItem("C_TextItem_WhiteSingleline01_Expand");
                    }
                    else {
                        sourceModelItem = new TextItem("C_TextItem_WhiteMultiline01");
                    }
                    if (sourceModel != null) {
                        sourceModelItem.Name = "GridItem" + itemIndex;
                        sourceModelItem.MainText = sourceModel.Title;
                        sourceModelItem.SubText1 = sourceModel.SubTitle;
                        sourceModelItem.MainIconSize = new Size(60, 60, 0);
                        sourceModelItem.MainIconURL = sourceModel.IconPath;
                        sourceModelItem.BackgroundImage = ResourceManager.UTTERANCE_BG_N;
                    }
                    return sourceModelItem;
                case CommonDefine.ListType.IOT:
                    // IOT items carry a subtitle, so they use the multiline template.
                    var iotModelItem = new TextItem("C_TextItem_WhiteMultiline01");
                    var iotModel = model as IOTModel;
                    if (iotModel != null) {
                        iotModelItem.Name = "GridItem" + itemIndex;
                        iotModelItem.MainText = iotModel.Title;
                        iotModelItem.SubText1 = iotModel.SubTitle;
                        iotModelItem.MainIconSize = new Size(60, 60, 0);
                        iotModelItem.MainIconURL = iotModel.IconPath;
                        iotModelItem.BackgroundImage = ResourceManager.UTTERANCE_BG_N;
                    }
                    return iotModelItem;
                case CommonDefine.ListType.RESET:
                    // Reset items show only a title and background, with no icon or subtitle.
                    var resetModelItem = new TextItem("C_TextItem_WhiteSingleline01_Expand");
                    var resetModel = model as ResetModel;
                    if (resetModel != null) {
                        resetModelItem.Name = "GridItem" + itemIndex;
                        resetModelItem.MainText = resetModel.Title;
                        resetModelItem.BackgroundImage = ResourceManager.UTTERANCE_BG_N;
                    }
                    return resetModelItem;
                // Any list type not handled above gets no view.
                default:
                    return null;
            }
        }

        public override void RemoveGroupTitleView(int groupIndex, View groupTitle) {
            Logger.E("... groupIndex: " + groupIndex);
            groupTitle.Dispose();
        }

        public override Size GetNormalSize(int groupIndex, int itemIndex) {
            Logger.E("GetNormalSize... groupIndex: " + groupIndex + " itemIndex: " + itemIndex);
            return new Size(500, 80, 0);
        }

        public override Size GetSelectedSize(int groupIndex, int itemIndex) {
            Logger.E("GetSelectedSize... groupIndex: " + groupIndex + " itemIndex: " + itemIndex);
            return new Size(500, 80, 0);
        }

        public override Size GetFocusedSize(int groupIndex, int itemIndex) {
            Logger.E("GetFocusedSize... groupIndex: " + groupIndex + " itemIndex: " + itemIndex);
            // 20 units wider than the normal and selected sizes, which gives the focused item its
            // grown look.
            return new Size(520, 80, 0);
        }

        /// <summary>
        /// Item content is set only in GetItemView; an existing view is left as it is here.
        /// </summary>
        public override void UpdateItem(int groupIndex, int itemIndex, View view) {

        }

        public override void FocusChange(int groupIndex, int itemIndex, View view, bool FlagFocused, bool bSelected = false) {
            // bSelected is not read; only the focused state changes, and only for TextItem views.
            Logger.E("FocusChange... groupIndex: " + groupIndex + " itemIndex: " + itemIndex + " flagFocused: " + FlagFocused);
            var textItem = view as TextItem;
            if (textItem != null) {
                textItem.StateFocused = FlagFocused;
            }
        }

        public override void UnloadItem(int groupIndex, int itemIndex, View view) {
            Logger.E("... groupIndex: " + groupIndex + " itemIndex: " + itemIndex);
            // The bridge disposes every view it unloads, so callers must not reuse the view
            // afterwards.
            view.Dispose();
        }

        public override void UnloadItemByViewType(int viewType, View view) {
            Logger.E("... " + viewType);
            view.Dispose();
        }
        #endregion
    }
}
