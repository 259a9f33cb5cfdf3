/*
 * Shows the five-star rating choice as a BasePopupView whose buttons are the stars, and reports
 * itself to PopupController on show and hide. Choosing a button sends that many stars for the app
 * to the server, passes them to WasWrapper.SetAppRating, logs them and goes back. The popup's
 * timer also goes back, without sending anything.
 */
using System;
using LitJson;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The rating popup of the detail page: one to five stars; the choice is sent with ServerAPI.PutGradePoint.
    /// </summary>
    internal class RatingPopup : BasePopupView
    {
        private const int StarCount = 5;

        public RatingPopup()
        {
            ViewName = CommonDefines.VIEW_POPUP_RATING;
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupShow(CommonDefines.PopupType.RatingPopup);
            base.ShowView(viewInfo);
            basePopup.TitleText = StoreResources.GetText("TV_SID_RATE");
        }

        protected override void SetFocusRule()
        {
            StoreFocusController.SetFocus(basePopup);
            // on the user's rating (DetailViewModel.UpdateRating), else on five stars
            int rating = int.TryParse((para?.Model as DetailModel)?.userRating, out int r) && r > 0 ? r : StarCount;
            // Example: userRating "3" focuses button 2, while a null, zero, negative or unparsable
            // rating focuses the fifth button (index 4).
            basePopup.FocusedButtonIndex = rating - 1;
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupHide(CommonDefines.PopupType.RatingPopup);
            base.HideView(viewInfo);
        }

        protected override void RenderButtonView()
        {
            basePopup.ButtonCount = StarCount;
            for (int i = 0; i < StarCount; i++)
            {
                // Button 0 uses the COM_SID_STAR text, and buttons 1 to 4 use
                // COM_TV_SID_MIX_STARTS.
                basePopup.SetButtonText(i, (i + 1).ToString() + " " + StoreResources.GetText(i == 0 ? "COM_SID_STAR" : "COM_TV_SID_MIX_STARTS"));
            }
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs args)
        {
            int stars = args.ButtonIndex + 1;
            // The id comes from the DetailModel, or else from the "appId" entry of Param, and
            // DetailButtonView passes both. With neither, nothing is sent, but the popup still
            // closes.
            string appId = (para?.Model as DetailModel)?.id ?? (para?.Param as JsonData)?["appId"]?.ToString();
            AppsLogger.Log("appId = " + appId + ", stars = " + stars, AppsLogger.LogLevel.LOG_ERROR);
            if (appId != null)
            {
                ServerAPI.GetInstance().PutGradePoint(appId, stars);
                WasWrapper.SetAppRating(appId, stars);
                AppsKPILogger.AddEventLog("DETAILPAGERATING", new JsonData { ["appid"] = appId, ["rating"] = stars.ToString() });
            }
            Router.GetInstance().Back();
        }

        protected override bool TimerTick(object source, EventArgs e)
        {
            Router.GetInstance().Back();
            return false;
        }
    }
}
