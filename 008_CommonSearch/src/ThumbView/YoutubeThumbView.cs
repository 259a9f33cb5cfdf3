/*
 * Tile view for video results that adds a duration label to the tile and keeps a lock icon in step
 * with the app-state event. BindItemView builds the label once, fills it on every bind and
 * subscribes to the event. DisposeImageItem unsubscribes and frees the label before the base
 * cleanup, so the two calls belong together.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    internal class YoutubeThumbView : ThumbBaseView
    {
        public YoutubeThumbView() : base("C_ImageTileBasic_01")
        {
            SearchLogger.Log("------");
        }

        public override void BindItemView(BaseModel model)
        {
            SearchLogger.Log("------");

            base.BindItemView(model);

            // The label is created only on the first bind and reused afterwards, so later binds
            // only change its text.
            if (textBoxYoutube == null)
            {
                textBoxYoutube = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "youtube_item_duration",
                    PointSize = Constant.T20,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    ThemeBackgroundColorChip = "CC_Basic230",
                };

                // The label is attached only when both layout elements exist; otherwise it is kept
                // but never added to the tile. Its cell is half the 16:9 unit width and
                // bottom-aligned, and the additional area is laid out again to take it in.
                if (GetElement("AdditionalArea") != null && GetElement("AdditionalInfo3") != null)
                {
                    (GetElement("AdditionalInfo3") as FluxView).UnitSizeWidth = CommonDefine.RESULT_ITEM_UNIT_16_9_W / 2;
                    (GetElement("AdditionalInfo3") as View).CellVerticalAlignment = VerticalAlignmentType.Bottom;
                    (GetElement("AdditionalInfo3") as Container).Add(textBoxYoutube);
                    FunctionProvider.Instance.UpdateLayout(GetElement("AdditionalArea") as ComponentBase, "BindItemView title = " + itemData.title);
                }
            }

            // Null when the item is not a VideoModel, which leaves the label empty.
            textBoxYoutube.Text = (itemData as VideoModel)?.duration;

            UpdateLockIcon(StateMachine.SearchResultViewState.isYoutubeLocked);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_APP_STATE, OnUpdateYoutubeState);

            FunctionProvider.Instance.UpdateLayout(this, "BindItemView title = " + itemData.title);
        }

        public override void DisposeImageItem()
        {
            SearchLogger.Log("------");
            // Unsubscribed first so a state event cannot reach a label that is being freed.
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_APP_STATE, OnUpdateYoutubeState);

            if (textBoxYoutube != null)
            {
                textBoxYoutube.Unparent();
                textBoxYoutube.Dispose();
                textBoxYoutube = null;
            }
            base.DisposeImageItem();
        }

        private void OnUpdateYoutubeState(object o)
        {
            SearchLogger.Log("---start---");

            UpdateLockIcon(StateMachine.SearchResultViewState.isYoutubeLocked);

            SearchLogger.Log("---end---");
        }
    }
}
