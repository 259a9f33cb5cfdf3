/*
 * Turns the current voice result held by DataManager into a list of string dictionaries for a
 * horizontal list view. Init reads the message text and the viv object, and takes its action id
 * and domain. It then parses the nested vivdata string as JSON and maps each entry of its items
 * array to a dictionary with normalized keys.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using TextResources;

namespace Tizen.TV.Service.CNCapsule
{
    class HorizontalListViewPresenter
    {
        public static readonly HorizontalListViewPresenter Instance = new HorizontalListViewPresenter();

        public string response { get; set; }
        public string actionId { get; set; }
        public string domain { get; set; }

        public ArrayList ListItems{ get; set; }

        private HorizontalListViewPresenter()
        {

        }
        public void Init()
        {
            try
            {
                Logger.Log("start ");
                response = DataManager.Instance.GetMessage();
                JsonData jVivData = DataManager.Instance.JData["viv"];
                actionId = jVivData["actionid"].ToString();
                domain = jVivData["domain"].ToString();
                // vivdata arrives as a JSON string inside the JSON, so it is parsed a second time.
                // If that parse yields null, Init returns before ListItems is replaced, keeping
                // any earlier list.
                JsonData vivData = JsonMapper.ToObject(jVivData["vivdata"].ToString());
                if (vivData == null)
                    return;
                JsonData items = vivData["items"];
                Logger.Log("Items " + items.ToString());
                ListItems = new ArrayList();
                for (int i = 0; i < items.Count; i++)
                {
                    // Each output key takes the first source key present, so an item
                    // {"title":"A","extradata":"3"} becomes {"text":"A","index":"3"}. A JSON null
                    // icon becomes an empty string.
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    if (items[i].ContainsKey("icon"))
                        dictionary["icon"] = items[i]["icon"] == null ? "" : items[i]["icon"].ToString();

                    if (items[i].ContainsKey("text"))
                        dictionary["text"] = items[i]["text"].ToString();
                    else if (items[i].ContainsKey("title"))
                        dictionary["text"] = items[i]["title"].ToString();

                    if (items[i].ContainsKey("text1"))
                        dictionary["text1"] = items[i]["text1"].ToString();
                    else if (items[i].ContainsKey("subtitle"))
                        dictionary["text1"] = items[i]["subtitle"].ToString();

                    if (items[i].ContainsKey("index"))
                        dictionary["index"] = items[i]["index"].ToString();
                    else if (items[i].ContainsKey("extradata"))
                        dictionary["index"] = items[i]["extradata"].ToString();

                    if (items[i].ContainsKey("selected"))
                        dictionary["selected"] = items[i]["selected"].ToString();

                    ListItems.Add(dictionary);
                }
                Logger.Log("end ");
            }
            catch (Exception e)
            {
                // Parse errors are only logged. ListItems is created before the loop, so after a
                // failure it can still hold the items mapped up to that point.
                Logger.Log(e.ToString());
            }
        }

        private void SelectItem(int index)
        {
            Dictionary<string, string> selectedItem = (Dictionary<string, string>)ListItems[index];
            MessagePortManager.Instance.SendItemSelectedCmd(actionId, domain, selectedItem["index"]);
        }
    }
}
