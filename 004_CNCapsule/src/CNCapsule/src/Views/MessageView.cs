using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>The message / "no result" screen: the message of the voice app, spoken, with the hints below it.</summary>
    internal class MessageView : BaseView
    {
        private Layout parentView;

        public MessageView(Layout parentView)
        {
            Logger.Log("");
            this.parentView = parentView;
            ViewManager.Instance.InitHalfBg(CommonDefine.UI.RESPONSE_AREA_HEIGHT_UNIT);
            responseView = new ResponseView();
        }

        public override void ShowView()
        {
            Logger.Log("");
            SetResponse(MessageViewPresenter.Instance.GetMessage());
            base.ShowView();
        }

        public override string GetViewType()
        {
            return "message";
        }
    }
}
