/*
 * Holds the message and up to five button labels for a reset view, read from DataManager's current
 * result.
 */
using System;

namespace Tizen.TV.Service.CNCapsule
{
    class ResetViewPresenter
    {
        public static readonly ResetViewPresenter Instance = new ResetViewPresenter();

        public string message { get; set; }
        public int btnOfNum { get; set; }

        public string button1Text { get; set; }
        public string button2Text { get; set; }
        public string button3Text { get; set; }
        public string button4Text { get; set; }
        public string button5Text { get; set; }

        /// <summary>
        /// Runs once, when the static Instance is created, so later changes to DataManager do not
        /// reach these values. Buttons 1 and 2 are always read, and buttons 3 to 5 only when there
        /// are more than two items. An item index past the end throws, and the caught exception
        /// leaves the remaining labels null.
        /// </summary>
        private ResetViewPresenter()
        {
            try
            {
                message = DataManager.Instance.GetMessage();
                // parse and calculate btnOfNum and button lable
                LitJson.JsonData jVivData = DataManager.Instance.JVivData;   
                btnOfNum = jVivData["items"].Count;
                button1Text = jVivData["items"][0]["text"].ToString();
                button2Text = jVivData["items"][1]["text"].ToString();
                if (btnOfNum > 2)
                {
                    button3Text = jVivData["items"][2]["text"].ToString();
                    button4Text = jVivData["items"][3]["text"].ToString();
                    button5Text = jVivData["items"][4]["text"].ToString();
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
        }
    }
}
