/*
 * Base class for popups: ShowPopup and HidePopup are empty virtual hooks, and subclasses store the
 * caller's callback in hidecallback to run when they hide.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    public class PopupBaseView
    {
        public delegate void HidePopupcallback();
        protected HidePopupcallback hidecallback;

        public PopupBaseView()
        {
        }

        public virtual void HidePopup()
        {
        }

        public virtual void ShowPopup(LitJson.JsonData data, RootLayout rootLayout, HidePopupcallback callback)
        {
        }
        public class MsgBoxEvent
        {
            public string msgBoxType;
            public int buttonIndex;
            public LitJson.JsonData param;
        }
    }
}
