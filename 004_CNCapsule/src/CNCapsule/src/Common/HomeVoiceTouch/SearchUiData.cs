/*
 * Keeps the parsed data of the search screen for voice handling and looks up the bMultiCp value of
 * a listed entry by its id. SetUiData must run first, since it fills JData and strIsSourcePicker,
 * and CheckNavigation reads both.
 */
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    public class SearchUiData : VoiceClickUiData
    {
        public string strIsSourcePicker;

        /// <summary>
        /// The constructor is private, so Instance is the only object, and sType tags this data as
        /// the search kind.
        /// </summary>
        private SearchUiData()
        {
            this.sType = "Search";
        }

        public override void SetUiData(string strData)
        {
            try
            {
                Logger.E("");
                JData = JsonMapper.ToObject(strData);
                // Reset here so that a payload without bSourcePicker yields the text null instead
                // of an earlier value; if ToObject throws a JsonException, this reset is skipped
                // and the old value stays.
                strIsSourcePicker = "null";
                if (JData != null 
                    && JData.ContainsKey("bSourcePicker") 
                    && JData["bSourcePicker"] != null)
                {
                    strIsSourcePicker = JData["bSourcePicker"].ToString();
                }

                ParseData();
            }
            catch (JsonException e)
            {
                Logger.E(e.ToString());
            }
        }

        /// <summary>
        /// Sets strMultiCp to the bMultiCp text of the listData item whose id text equals number.
        /// It sets False instead when the data came from a source picker, when no data is loaded,
        /// when listData is absent, or when no id matches.
        /// </summary>
        public void CheckNavigation(string number, out string strMultiCp)
        {
            Logger.E("CheckNavigation");
            strMultiCp = "";
            // LitJson renders a JSON true as True, so the check compares against that spelling.
            if (strIsSourcePicker == "True" || JData == null)
            {
                Logger.E("coming");
                strMultiCp = "False";
                return;
            }

            if (JData.ContainsKey("listData") && JData["listData"] != null)
            {
                foreach (JsonData item in JData["listData"])
                {
                    string strNumber = item["id"].ToString();
                    string strTmpMultiCp = item["bMultiCp"].ToString();
                    if (strNumber == number)
                    {
                        Logger.E("find navigation number");
                        strMultiCp = strTmpMultiCp;
                        return;
                    }
                }
                Logger.E("cannot find navigation number");
            }
            strMultiCp = "False";
        }

        public static readonly SearchUiData Instance = new SearchUiData();
    }

}
