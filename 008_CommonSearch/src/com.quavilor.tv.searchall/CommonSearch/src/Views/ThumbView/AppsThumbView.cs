/*
 * Adds a lock badge to app result tiles. After the base binding, the tile asks FunctionProvider
 * for the app's state and shows or hides the InfoTray to match. It also subscribes to the
 * app-state event so the badge is refreshed later. DisposeImageItem removes that subscription
 * before the base disposal.
 */
using System;
using System.Collections.Generic;
using L4 = Tizen.TV.Service.Flux.SAF;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    internal class AppsThumbView : ThumbBaseView
    {
        public AppsThumbView() : base("C_ImageTileBasic_01")
        {
            SearchLogger.Log("------");
        }

        public override void BindItemView(BaseModel model)
        {
            SearchLogger.Log("------");
            base.BindItemView(model);

            // When itemData is not an AppsModel, the lifted comparison is null > 0, which is
            // false, so there is no state query and no subscription.
            if ((this.itemData as AppsModel)?.appID.Length > 0)
            {
                string appId = (this.itemData as AppsModel)?.appID.ToString();
                UpdateAppsIconState(appId);
                L4.EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_APP_STATE, OnUpdateAppsIconState);
            }

        }

        public override void DisposeImageItem()
        {
            SearchLogger.Log("------");
            L4.EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_APP_STATE, OnUpdateAppsIconState);
            base.DisposeImageItem();
        }

        private void OnUpdateAppsIconState(object o)
        {
            SearchLogger.Log("---start---");
            string appId = (this.itemData as AppsModel)?.appID.ToString();
            UpdateAppsIconState(appId);
            SearchLogger.Log("---end---");
        }

        private void UpdateAppsIconState(string appId)
        {
            try
            {
                int appSate = FunctionProvider.Instance.GetAppStateInfo(appId);
                // A state of 0 hides the tray, and 2 shows it with the locked icon as its only
                // resource. Any other value leaves the tray as it is.
                if (appSate == 0)
                {
                    (GetElement("InfoTray") as InfoTray)?.Hide();
                }
                else if (appSate == 2)
                {
                    List<string> resourceURLList = new List<string>();
                    resourceURLList.Add(ResourceManager.ICON_LOCKED);
                    this.InfoTrayResourceURLList = resourceURLList;
                    (GetElement("InfoTray") as InfoTray)?.Show();
                }
            }
            catch (Exception e)
            {
                // Exceptions from the lookup or the tray update are logged and not rethrown, so
                // the tray keeps its previous state.
                SearchLogger.Log("Exception " + e);
            }
        }
    }
}
