/*
 * Builds restaurant list rows and a spoken response from the answer data held in DataManager.
 * InitData maps each entry of answer.result to a dictionary with title, text, tag and image keys,
 * then sets the label. It picks the response last: a list of names when TVStatusGetter reports
 * no-screen mode, and a fixed success string otherwise.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using TextResources;

namespace Tizen.TV.Service.CNCapsule
{
    public class RestaurantsModel : BaseModel
    {
        public RestaurantsModel()
        {
            this.name = null;
            this.image_url = null;
            this.address = null;
            this.priceAndStar = null;
        }

        public string name { get; set; }
        public string image_url { get; set; }
        public string address { get; set; }
        public string priceAndStar { get; set; }
    }

    class RestaurantViewPresenter
    {
        public static readonly RestaurantViewPresenter Instance = new RestaurantViewPresenter();
        private RestaurantViewPresenter()
        {

        }
        public string label { get; set; }

        public string response { get; set; }

        public ArrayList items { get; set; }

        public bool InitData()
        {
            try{
                items = new ArrayList();
                JsonData jData = DataManager.Instance.JIflytekData;
                for (int i = 0; i < jData["answer"]["result"].Count; i++)
                {
                    JsonData result = jData["answer"]["result"][i];
                    Dictionary<string, string> resultItem = new Dictionary<string, string>();
                    resultItem["title"] = result["name"].ToString();
                    // Text joins address and phone with " | " only when a non-empty phone is
                    // present. Address "X Road" with phone "123" gives "X Road | 123"; with phone
                    // "" it gives just "X Road".
                    resultItem["text"] = result["address"].ToString() +
                        (result.ContainsKey("phone") && result["phone"].ToString().Length > 0 ? " | " + result["phone"].ToString() : "");
                    resultItem["tag"] = "";
                    resultItem["image"] = result["img"].ToString();
                    items.Add(resultItem);
                }

                label = Strings.CP_NAME_IFLYTEK;

                if (TVStatusGetter.Instance.IsNoScreenMode())
                {
                    response = GetNoScreenResponse();
                }
                else
                {
                    response = Strings.RESPONSE_QA_SUCCESS;
                }

                // Returns true only when at least one row was built. On an exception, label and
                // response keep their previous values and false is returned.
                if (items.Count > 0)
                    return true;
                return false;

            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Joins at most the first ten titles, each followed by ", ", so titles A and B give "A, B,
        /// ".
        /// </summary>
        private string GetNoScreenResponse()
        {
            int index = 0;
            string noScreenResponse = "";
            while (index < items.Count)
            {
                //Tipcase: MAX TTS is 899 bytes. 
                if (index == 10)
                    break;

                Dictionary<string, string> text = (Dictionary<string, string>)items[index++];
                noScreenResponse += text["title"];
                noScreenResponse += ", ";
            }
            return noScreenResponse;
        }
    }
}
