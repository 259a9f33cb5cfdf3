/*
 * Game tiles show a lock icon based on the adult-lock check of the item's original rating value.
 * The check runs at bind time and again whenever the game-state event fires. BindItemView attaches
 * the event handler, and DisposeImageItem removes it before the base disposal.
 */
using System.Collections.Generic;
using L4 = Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    internal class GameThumbView : ThumbBaseView
    {
        public GameThumbView() : base("C_ImageTileBasic_01")
        {
            SearchLogger.Log("------");
        }

        public override void BindItemView(BaseModel model)
        {
            SearchLogger.Log("------");
            base.BindItemView(model);
            UpdateLockIcon(GHRatingLockPluginWrapper.Instance.CheckAdultLock(itemData.originalRatingValue));
            L4.EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_GAME_STATE, OnUpdateGameState);
        }

        public override void DisposeImageItem()
        {
            SearchLogger.Log("------");
            L4.EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_GAME_STATE, OnUpdateGameState);
            base.DisposeImageItem();
        }

        private void OnUpdateGameState(object o)
        {
            SearchLogger.Log("---start---");
            UpdateLockIcon(GHRatingLockPluginWrapper.Instance.CheckAdultLock(itemData.originalRatingValue));
            SearchLogger.Log("---end---");
        }
    }
}
