/*
 * Holds the selectable on-screen items of a voice-touch view and picks the one a spoken phrase
 * refers to. SetUiData parses a JSON object, and each of its array-valued keys becomes a list of
 * uiData entries in uiDataMap; titles are passed through ChineseParseNum.Strip and the raw item
 * JSON is kept for the reply. FindMatchItem strips the recognized phrase the same way, then tries
 * the match helpers in a fixed order and stops at the first success: tab entries before all other
 * keys, and exact before partial before minimum-distance. Each helper resets its out parameters to
 * empty strings before searching. Data must be loaded with SetUiData before FindMatchItem; with an
 * empty map every attempt fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    public class VoiceClickUiData
    {
        /// <summary>
        /// One selectable item. title and titleInImage hold the stripped text that is compared with
        /// speech. strJsonData holds the item's own JSON as serialized by LitJson and is handed
        /// back as titleInfo on a match. The three indices give the item's position for sorting.
        /// </summary>
        protected class uiData
        {
            public int lineIndex;
            public int groupIndex;
            public int itemIndex;

            public string title;
            public string titleInImage;
            public string strJsonData;

            public uiData(string title, string titleInImage, string strJsonData, int lineIndex, int groupIndex, int itemIndex)
            {
                this.title = title;
                this.titleInImage = titleInImage;
                this.strJsonData = strJsonData;
                this.lineIndex = lineIndex;
                this.groupIndex = groupIndex;
                this.itemIndex = itemIndex;
            }

        }

        /// <summary>
        /// Maps each array-valued top-level key of the loaded JSON to its items. The key "tabData"
        /// is searched separately by the matchers; for every other key, the key name is returned as
        /// dataType on a match.
        /// </summary>
        protected Dictionary<string, List<uiData>> uiDataMap = new Dictionary<string, List<uiData>>();
        /// <summary>
        /// Last document parsed by SetUiData, whose keys ParseData reads; a failed parse leaves the
        /// previous document and map in place.
        /// </summary>
        protected JsonData JData;

        protected bool IsExistTabData = false;

        /// <summary>
        /// Only the value "Home" changes behavior: ParseData then sorts each list with IndexAsc, so
        /// first-hit matchers prefer the item with the lowest line, group and item indices.
        /// </summary>
        protected string sType;

        /// <summary>
        /// Orders items by lineIndex, then groupIndex, then itemIndex, ascending; for example
        /// (0,5,9) sorts before (1,0,0), and (1,2,0) before (1,2,3).
        /// </summary>
        private class IndexAsc: IComparer<uiData>
        {
            public static readonly IndexAsc Instance = new IndexAsc();
            public int Compare(uiData x, uiData y)
            {
                if (x.lineIndex != y.lineIndex)
                {
                    return x.lineIndex - y.lineIndex;
                }
                else if (x.groupIndex != y.groupIndex)
                {
                    return x.groupIndex - y.groupIndex;
                }
                else
                {
                    return x.itemIndex - y.itemIndex;
                }
            }
        }

        /// <summary>
        /// Entry point for new view data: a string that LitJson cannot parse is logged and ignored,
        /// so uiDataMap keeps whatever the last successful call built.
        /// </summary>
        public virtual void SetUiData(string strData)
        {
            Logger.E();
            try
            {
                JData = JsonMapper.ToObject(strData);
                if (JData != null)
                {
                    ParseData();
                }
            }
            catch (JsonException e)
            {
                Logger.E(e.ToString());
            }
        }

        /// <summary>
        /// Empties only the item map; JData still holds the last parsed document.
        /// </summary>
        public void ClearData()
        {
            Logger.E();
            uiDataMap.Clear();
        }

        /// <summary>
        /// Reads an integer index field. A missing field, or a value Int32.Parse rejects, yields 0,
        /// so such items sort ahead of any item with a positive index. The value is turned into a
        /// string first, so both 3 and "3" parse to 3.
        /// </summary>
        private static int GetIndex(JsonData item, string indexName)
        {

            try
            {
                if (item.ContainsKey(indexName))
                {   
                    return Int32.Parse(item[indexName].ToString(), TextResources.TextResources.Resources.Culture);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                Logger.E(e.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Rebuilds uiDataMap from JData from scratch, one list per key; a value that is not an
        /// array, such as a plain string or object, is skipped.
        /// </summary>
        protected virtual void ParseData()
        {
            Logger.E();

            ClearData();

            foreach (string key in JData.Keys)
            {
                Logger.Log(key);
                if (!JData[key].IsArray)
                {
                    Logger.Log(key + " is not array");
                    continue;
                }

                // A key already in the map keeps its first list; a later one with the same name is
                // logged and dropped.
                if (uiDataMap.ContainsKey(key))
                {
                    Logger.Log("data key  [" + key + "] is repeated");
                    continue;
                }
                else
                {
                    JsonData data = JData[key];
                    List<uiData> item = new List<uiData>();
                    foreach (JsonData dataJson in data)
                    {

                        Logger.Log("dataJson = " + dataJson);
                        // Absent title fields default to an empty string, so the later equality
                        // and Contains checks get a string for items that lack them.
                        string title = "";
                        string titleinimage = "";

                        if (dataJson.ContainsKey("title"))
                        {
                            title = dataJson["title"].ToString();
                        }

                        if (dataJson.ContainsKey("titleInImage"))
                        {
                            titleinimage = dataJson["titleInImage"].ToString();
                        }

                        // Titles are stored in stripped form because FindMatchItem strips the
                        // spoken phrase with the same routine, so both sides are compared after
                        // the same normalization.
                        string strip_title;
                        ChineseParseNum.Instance.Strip(title, out strip_title);
                        string strip_titleinimage;
                        ChineseParseNum.Instance.Strip(titleinimage, out strip_titleinimage);
                        Logger.Log("strip title = " + strip_title + ", strip titleinimage = " + strip_titleinimage);

                        int lineIndex = GetIndex(dataJson, "lineIndex");
                        int groupIndex = GetIndex(dataJson, "groupIndex");
                        int itemIndex = GetIndex(dataJson, "itemIndex");

                        // The whole element JSON, not just the title, is stored so a match can
                        // return every field of the chosen item.
                        item.Add(new uiData(strip_title, strip_titleinimage, dataJson.ToString(), lineIndex, groupIndex, itemIndex));
                    }

                    // Lists for any other sType keep the array order from the JSON.
                    if (sType == "Home")
                    {
                        item.Sort(IndexAsc.Instance);
                    }

                    uiDataMap.Add(key, item);
                }
            }
        }

        /// <summary>
        /// Exact comparison of the phrase against tab titles only; titleInImage is ignored here.
        /// Returns the first equal entry in list order. The out values are cleared first, which
        /// FindMatchItem relies on when it chains calls.
        /// </summary>
        protected virtual bool FullTabMatch(string asr, out string titleInfo, out string dataType)
        {
            Logger.I();

            titleInfo = "";
            dataType = "";

            if (!uiDataMap.ContainsKey("tabData"))
            {
                return false;
            }

            Logger.I();

            if (uiDataMap["tabData"] != null)
            {
                foreach (uiData data in uiDataMap["tabData"])
                {
                    if (data.title == asr)
                    {
                        Logger.I("tab match item:" + data.title + " " + data.strJsonData);

                        titleInfo = data.strJsonData;
                        dataType = "tabData";

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Exact match over every key except "tabData", tested against title or titleInImage. Keys
        /// are visited in the dictionary's enumeration order, the first hit wins, and its key is
        /// returned as dataType.
        /// </summary>
        protected virtual bool FullExceptTabMatch(string asr, out string titleInfo, out string dataType)
        {
            Logger.I();

            titleInfo = "";
            dataType = "";

            foreach (KeyValuePair<string, List<uiData>> pair in uiDataMap)
            {
                if (pair.Key == "tabData")
                {
                    continue;
                }

                Logger.I(pair.Key);

                if (pair.Value != null)
                {
                    foreach (uiData data in pair.Value)
                    {
                        if (data.title == asr|| data.titleInImage == asr) 
                        {
                            Logger.I("except tab match item:" + data.title + " " + data.strJsonData);

                            titleInfo = data.strJsonData;
                            dataType = pair.Key;

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Substring match that succeeds when a tab title contains the whole phrase; for example,
        /// phrase "abc" matches title "xabcx" but not "ab". An empty phrase is contained in every
        /// string, so it matches the first tab entry.
        /// </summary>
        protected virtual bool PartialTabMatch(string asr, out string titleInfo, out string dataType)
        {
            Logger.I();

            titleInfo = "";
            dataType = "";

            if (!uiDataMap.ContainsKey("tabData"))
            {
                return false;
            }

            if (uiDataMap["tabData"] != null)
            {
                foreach (uiData data in uiDataMap["tabData"])
                {
                    if (data.title.Contains(asr))
                    {
                        Logger.I("tab match item:" + data.title + " " + data.strJsonData);

                        titleInfo = data.strJsonData;
                        dataType = "tabData";

                        return true;
                    }
                }
            }
             
            return false;
        }

        /// <summary>
        /// Substring version of FullExceptTabMatch that checks title, then titleInImage, of each
        /// item; an empty titleInImage can only contain an empty phrase.
        /// </summary>
        protected virtual bool PartialExceptTabMatch(string asr, out string titleInfo, out string dataType)
        {
            Logger.I();

            titleInfo = "";
            dataType = "";

            foreach (KeyValuePair<string, List<uiData>> pair in uiDataMap)
            {
                if (pair.Key == "tabData")
                {
                    continue;
                }

                Logger.I(pair.Key);

                if (pair.Value != null)
                {
                    foreach (uiData data in pair.Value)
                    {
                        if (data.title.Contains(asr) || data.titleInImage.Contains(asr))
                        {
                            Logger.I("except tab match item:" + data.title + " " + data.strJsonData);

                            titleInfo = data.strJsonData;
                            dataType = pair.Key;

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same walk as FullTabMatch, but the test is delegated to PinYinConverter.FullMatch, with
        /// the phrase first and the tab title second.
        /// </summary>
        protected virtual bool FullTabPinYinMatch(string asr, out string titleInfo, out string dataType)
        {
            Logger.I();

            titleInfo = "";
            dataType = "";

            if (!uiDataMap.ContainsKey("tabData"))
            {
                return false;
            }

            if (uiDataMap["tabData"] != null)
            {
                foreach (uiData data in uiDataMap["tabData"])
                {
                    if (PinYinConverter.Instance.FullMatch(asr, data.title))
                    {
                        Logger.I("tab match item:" + data.title + " " + data.strJsonData);

                        titleInfo = data.strJsonData;
                        dataType = "tabData";

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tab-only walk like PartialTabMatch, with the containment test delegated to
        /// PinYinConverter.PartialMatch.
        /// </summary>
        protected virtual bool PartialTabPinYinMatch(string asr, out string titleInfo, out string dataType)
        {
            Logger.I();

            titleInfo = "";
            dataType = "";

            if (!uiDataMap.ContainsKey("tabData"))
            {
                return false;
            }

            if (uiDataMap["tabData"] != null)
            {
                foreach (uiData data in uiDataMap["tabData"])
                {
                    if (PinYinConverter.Instance.PartialMatch(asr, data.title))
                    {
                        Logger.I("tab match item:" + data.title + " " + data.strJsonData);

                        titleInfo = data.strJsonData;
                        dataType = "tabData";

                        return true;
                    }
                    
                }
            }

            return false;
        }

        /// <summary>
        /// Non-tab walk like FullExceptTabMatch, testing title and then titleInImage through
        /// PinYinConverter.FullMatch.
        /// </summary>
        protected virtual bool FullExceptTabPinYinMatch(string asr, out string titleInfo, out string dataType)
        {
            Logger.I();

            titleInfo = "";
            dataType = "";

            foreach (KeyValuePair<string, List<uiData>> pair in uiDataMap)
            {
                if (pair.Key == "tabData")
                {
                    continue;
                }

                Logger.I(pair.Key);

                if (pair.Value != null)
                {
                    foreach (uiData data in pair.Value)
                    {
                        if (PinYinConverter.Instance.FullMatch(asr, data.title) || PinYinConverter.Instance.FullMatch(asr, data.titleInImage))
                        {
                            Logger.I("except tab match item:" + data.title + " " + data.strJsonData);

                            titleInfo = data.strJsonData;
                            dataType = pair.Key;

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Non-tab walk like PartialExceptTabMatch, with both titles tested through
        /// PinYinConverter.PartialMatch.
        /// </summary>
        protected virtual bool PartialExceptTabPinYinMatch(string asr, out string titleInfo, out string dataType)
        {
            Logger.I();

            titleInfo = "";
            dataType = "";

            foreach (KeyValuePair<string, List<uiData>> pair in uiDataMap)
            {
                if (pair.Key == "tabData")
                {
                    continue;
                }

                Logger.I(pair.Key);

                if (pair.Value != null)
                {
                    foreach (uiData data in pair.Value)
                    {
                        if (PinYinConverter.Instance.PartialMatch(asr, data.title) || PinYinConverter.Instance.PartialMatch(asr, data.titleInImage))
                        {
                            Logger.I("except tab match item:" + data.title + " " + data.strJsonData);

                            titleInfo = data.strJsonData;
                            dataType = pair.Key;

                            return true;
                        }

                    }
                }
            }

            return false;
        }

        public static void Swap(ref string a, ref string b)
        {
            string temp = a;
            a = b;
            b = temp;
        }

        /// <summary>
        /// Distance returned when there is no candidate; it is far above the largest limit
        /// GetDistLimit returns (2), so FindMatchItem never accepts it.
        /// </summary>
        int inf = 10000000;

        /// <summary>
        /// Returns the smallest PinYinConverter.MinDist between the phrase and any tab title at
        /// least as long as the phrase, and fills the out values from that tab; shorter titles are
        /// never scored. Because the update uses a strict less-than, the earliest of equally close
        /// tabs wins. The out values hold the best candidate even when its distance is too large to
        /// accept, so the caller must check the returned number.
        /// </summary>
        protected int TabMatchMinDist(string asr, out string titleInfo, out string dataType)
        {
            Logger.I();
            titleInfo = "";
            dataType = "";
            int ans = inf;

            if (!uiDataMap.ContainsKey("tabData"))
            {
                return inf;
            }

            if (uiDataMap["tabData"] != null)
            {
                Logger.I();
                foreach (uiData data in uiDataMap["tabData"])
                {
                    string tabtext = data.title;
                    if (tabtext.Length >= asr.Length)
                    {
                        int ans1 = PinYinConverter.Instance.MinDist(asr, tabtext);
                        Logger.I("match " + tabtext + "/" + asr + "  minDist = " + ans1);
                        if (ans1 < ans)
                        {
                            ans = ans1;
                            titleInfo = data.strJsonData;
                            dataType = "tabData";
                        }
                    }
                }
            }
            return ans;
        }

        /// <summary>
        /// Non-tab counterpart of TabMatchMinDist without the length filter. Each item scores the
        /// lower of its title distance and, when titleInImage is non-empty, its titleInImage
        /// distance; for example, scores of 3 and 1 give the item 1. The earliest item with the
        /// lowest score across all keys fills the out values.
        /// </summary>
        protected int ExceptTabMatchMinDist(string asr, out string titleInfo, out string dataType)
        {
            Logger.I();
            titleInfo = "";
            dataType = "";
            int ans = inf;

            foreach (KeyValuePair<string, List<uiData>> pair in uiDataMap)
            {
                if (pair.Key == "tabData")
                {
                    continue;
                }

                Logger.I(pair.Key);

                if (pair.Value != null)
                {

                    foreach (uiData data in pair.Value)
                    {
                        string text1 = data.title;

                        int ans1 = PinYinConverter.Instance.MinDist(asr, text1);
                        Logger.I("match " + text1 + "/" + asr + "  minDist = " + ans1);

                        if (!String.IsNullOrEmpty(data.titleInImage))
                        {
                            string text2 = data.titleInImage;       //for Asr replace
                            ans1 = Math.Min(ans1, PinYinConverter.Instance.MinDist(asr, text2));
                            Logger.I("match " + text2 + "/" + asr + "  minDist = " + ans1);
                        }

                        if (ans1 < ans)
                        {
                            ans = ans1;
                            titleInfo = data.strJsonData;
                            dataType = pair.Key;
                        }
                    }
                }

            }
            return ans;
        }

        /// <summary>
        /// The accepted distance grows with phrase length. Under 3 characters the phrase must match
        /// exactly (0), 3 to 5 characters allow 1, and 6 or more allow 2; for example, a
        /// 4-character phrase gets limit 1.
        /// </summary>
        private int GetDistLimit(string text)
        {
            int ret = 0;
            int length = text.Length;

            if (length < 3)
            {
                ret = 0;
            }
            else if (length <= 5)
            {
                ret = 1;
            }
            else
            {
                ret = 2;
            }

            return ret;
        }

        /// <summary>
        /// Resolves a spoken phrase to one item's JSON (titleInfo) and its source key (dataType),
        /// or to two empty strings if nothing is close enough. The short-circuit || runs
        /// PartialTabMatch only after FullTabMatch fails, so exact tab hits always beat partial
        /// ones.
        /// </summary>
        public virtual void FindMatchItem(string asr, out string titleInfo, out string dataType)
        {
            // Number parse
            string strip_asr;
            ChineseParseNum.Instance.Strip(asr, out strip_asr);
            Logger.Log("strip asr = " + strip_asr);

            titleInfo = "";
            dataType = "";

            Logger.I(strip_asr);

            // 1. tab full and partial match.

            if (FullTabMatch(strip_asr, out titleInfo, out dataType) || PartialTabMatch(strip_asr, out titleInfo, out dataType))
            {
                return;
            }

            // 2. except tab full and partial match.

            if (FullExceptTabMatch(strip_asr, out titleInfo, out dataType))
            {
                return;
            }

            if (PartialExceptTabMatch(strip_asr, out titleInfo, out dataType))
            {
                return;
            }

            // 3. minDist match.
            Logger.Log("##");
            // The limit comes from the stripped phrase, which is the same text the distance
            // helpers score.
            int distLimit = GetDistLimit(strip_asr);
            Logger.Log("distLimit = " + distLimit);
            
            // For a 4-character phrase, a best tab distance of 1 is accepted here, while 2 falls
            // through to the non-tab items; any tab within the limit therefore wins over all other
            // keys.
            if (TabMatchMinDist(strip_asr, out titleInfo, out dataType) <= distLimit)
            {
                return;
            }

            if (ExceptTabMatchMinDist(strip_asr, out titleInfo, out dataType) <= distLimit)
            {
                return;
            }

            // Needed because ExceptTabMatchMinDist leaves its best candidate in the out values
            // even when that distance exceeded the limit.
            titleInfo = "";
            dataType = "";
        }
    }
}
