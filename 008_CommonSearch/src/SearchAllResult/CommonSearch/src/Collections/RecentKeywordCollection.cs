/*
 * Keeps the recent search keywords for the search UI and persists them in SearchStorage under
 * "recent_keywords". The stored JSON object holds the save state and two keyword arrays, each
 * stored as a JSON string. keywordArray holds every query, newest first, and imeKeywordArray holds
 * only queries that were not voice queries. The single instance reads storage once when built, and
 * the getters cap their results at HIS_MAX. Each mutating method rewrites the whole record through
 * WriteKeywords, and most also raise the recent-keyword update event.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.UIControls.Framework;
using LitJson;

using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public class RecentKeywordCollection : DataCollectionBase
    {
        private RecentKeywordCollection() 
		{
            SearchLogger.Log("");
            ReadKeywords(); //for set recent keyword saved
        }

		/// <summary>
        /// Singleton Instance
        /// </summary>
        public static RecentKeywordCollection Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Rebuilds both lists from storage. An empty stored string means nothing has been saved
        /// yet and turns saving on. A state that fails to parse leaves saving off. Any exception is
        /// logged and swallowed, which keeps whatever entries were added before it.
        /// </summary>
        private void ReadKeywords()
        {
            SearchLogger.Log("-----start");

            try
            {
                string fileContent = (string)SearchStorage.Instance.GetItem("recent_keywords");
                SearchLogger.Log("recent_keywords read out : " + fileContent);

                if (fileContent == "")
                {
                    enableSaveRecentKeyword = true;
                    return;
                }
                
                SafeJson jo = SafeJson.Parse(JsonHelper.ParseJson(fileContent));
                Boolean.TryParse((string)jo["state"], out enableSaveRecentKeyword);
                JsonData ja = JsonHelper.ParseJson((string)jo["keywords"]);
                if (!ja.IsArray || ja.Count <= 0)
                {
                    SearchLogger.Log("no recent_keywords in file");
                    return;
                }

                // Keywords already in memory are kept and the stored ones are not appended, so a
                // second read cannot duplicate entries.
                if (keywordArray.Count > 0)
                {
                    SearchLogger.Log("has read histroy before, not need read again");
                    return;
                }

                foreach (JsonData name in ja)
                {
                    keywordArray.Add(name);
                    SearchLogger.Log("recent keyword: " + ((JsonData)name)["Name"].ToString() + ", timestamp: " + ((JsonData)name)["timestamp"].ToString());
                    SearchLogger.Log("recent keyword: " + name.ToString());
                    // For records without an imekeywords field, the IME list is rebuilt from the
                    // keyword entries whose isVoice parses as false.
                    if (jo["imekeywords"] == null)
                    {
                        Boolean isVoice;
                        if (Boolean.TryParse(((JsonData)name)["isVoice"]?.ToString(), out isVoice))
                        {
                            if ((bool)isVoice == false)
                                imeKeywordArray.Add(name);
                        }
                    }
                }
                // A non-empty stored IME array is appended after the loop. WriteKeywords stores an
                // empty string here when there are no IME keywords, and that skips this block.
                if (!String.IsNullOrEmpty((string)jo["imekeywords"]))
                {
                    ja = JsonHelper.ParseJson((string)jo["imekeywords"]);
                    if (!ja.IsArray || ja.Count <= 0)
                    {
                        SearchLogger.Log("no ime recent_keywords in file");
                        return;
                    }
                    foreach (JsonData name in ja)
                    {
                        imeKeywordArray.Add(name);
                        SearchLogger.Log("recent keyword: " + ((JsonData)name)["Name"].ToString() + ", timestamp: " + ((JsonData)name)["timestamp"].ToString());
                        SearchLogger.Log("recent keyword: " + name.ToString());
                    }

                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return;
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// keywordArray use LitJson.JsonData
        /// { "Name" : "hi, "isVoice" : false }
        /// </summary>
        private void WriteKeywords()
        {
            SearchLogger.Log("");

            // Serializes at most HIS_MAX entries of each list, so 10 keywords in memory store only
            // the newest 8. An empty list is stored as an empty string. Each array is first
            // converted to a JSON string and then set as a string field, which is why ReadKeywords
            // parses twice.
            string keywordList = "";
            string imeKeywordList = "";

            if (keywordArray.Count > 0)
            {
                JsonData root = new JsonData();
                root.SetJsonType(JsonType.Array);
                int maxWriteCount = (keywordArray.Count > HIS_MAX) ? HIS_MAX : keywordArray.Count;
                for (int i = 0; i < maxWriteCount; i++)
                {
                    root.Add(keywordArray[i]);
                }
                keywordList = JsonHelper.Convert2Json(root);
            }
            if (imeKeywordArray.Count > 0)
            {
                JsonData root = new JsonData();
                root.SetJsonType(JsonType.Array);
                int maxWriteCount = (imeKeywordArray.Count > HIS_MAX) ? HIS_MAX : imeKeywordArray.Count;
                for (int i = 0; i <maxWriteCount; i++)
                {
                    root.Add(imeKeywordArray[i]);
                }
                imeKeywordList = JsonHelper.Convert2Json(root);
            }

            JsonData jo = new JsonData();
            // The state is written even when both lists are empty, so a disabled state persists
            // across launches.
            jo["state"] = enableSaveRecentKeyword;
            jo["keywords"] = keywordList;
            jo["imekeywords"] = imeKeywordList;

            string json = JsonHelper.Convert2Json(jo);
            SearchLogger.Log("storage set item");
            SearchStorage.Instance.SetItem("recent_keywords", json);
        }

        /// <summary>
        /// Returns true only for an index below the keyword count whose isVoice field parses as
        /// true.
        /// </summary>
        public bool IsVoiceQuery(int index) 
        {
            SearchLogger.Log("keywordArray.Count = " + keywordArray.Count);
            SearchLogger.Log("keywordArray.Count = " + ((JsonData)keywordArray[index]).ToString());
            SearchLogger.Log("keywordArray[" + index + "] is voice = " + ((JsonData)keywordArray[index])["isVoice"]?.ToString());
            if (index < keywordArray.Count)
            {
                if (Boolean.Parse(((JsonData)keywordArray[index])["isVoice"]?.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// return the raw query string by the voice recognition, otherwise return empty
        /// for example, if user input the query via IME, return empty
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetVoiceQueryRawData(int index) 
        {
            SearchLogger.Log("");
            // Voice entries return their stored rawData. Typed entries and indexes past the list
            // return an empty string.
            if (index < keywordArray.Count && IsVoiceQuery(index))
            {
                return ((JsonData)keywordArray[index])["rawData"]?.ToString();
            }
            return "";
        }

        /// <summary>
        /// Returns up to HIS_MAX names, newest first, without checking the save state.
        /// </summary>
        public List<string> GetKeywords()
        {
            SearchLogger.Log("");
            List<string> retArray = new List<string>();
            int maxCount = (keywordArray.Count > HIS_MAX) ? HIS_MAX : keywordArray.Count;
            for (int i = 0; i < maxCount; i++)
            {
                retArray.Add(((JsonData)keywordArray[i])["Name"].ToString());
            }
            return retArray;
        }
        /// <summary>
        /// Returns zero while saving is disabled. Otherwise it returns the count capped at HIS_MAX,
        /// so 11 entries in memory report 8.
        /// </summary>
        public int GetKeywordsCount()
       {
            if (enableSaveRecentKeyword == false)
            {
                return 0;
            }
            else
            {
                if (keywordArray.Count <= HIS_MAX)
                {
                    return keywordArray.Count;
                }
                else
                {
                    return HIS_MAX; 
                }
            }
        }

        public List<string> GetIMEKeywords()
        {
            SearchLogger.Log("");
            List<string> retArray = new List<string>();
            // Returns an empty list while saving is disabled. Otherwise it returns up to HIS_MAX
            // typed keywords, newest first.
            if (enableSaveRecentKeyword == false)
            {
                return retArray;
            }
            int maxCount = (imeKeywordArray.Count > HIS_MAX) ? HIS_MAX : imeKeywordArray.Count;
            for (int i = 0; i < maxCount; i++)
            {
                retArray.Add(((JsonData)imeKeywordArray[i])["Name"].ToString());
            }
            return retArray;
        }

        /// <summary>
        /// Builds the history view rows: one KeywordItemModel per shown keyword, carrying its list
        /// position as index, followed by a single DELETE_BUTTON row. With saving off or no
        /// keywords, the result is empty and no button row is added.
        /// </summary>
        public List<object> GetHistoryItemModelDataList()
        {
            SearchLogger.Log("");
            List<object> retArray = new List<object>();
            int maxWriteCount = (keywordArray.Count > HIS_MAX) ? HIS_MAX : keywordArray.Count;
            if (enableSaveRecentKeyword == false || maxWriteCount == 0)
            {
                return retArray;
            }
            for (int i = 0; i < maxWriteCount; i++)
            {
                KeywordItemModel keywordObj = new KeywordItemModel();
                keywordObj.Text = ((JsonData)keywordArray[i])["Name"].ToString();
                keywordObj.viewType = "KEYWORD";
                keywordObj.index = i;
                keywordObj.isVoiceQuery = Boolean.Parse(((JsonData)keywordArray[i])["isVoice"]?.ToString());
                if (keywordObj.isVoiceQuery)
                {
                    keywordObj.rawData = ((JsonData)keywordArray[i])["rawData"]?.ToString();
                }
                SearchLogger.Log("Add Keyword: " + keywordObj.Text);
                retArray.Add(keywordObj);
            }

            TipIconButtonItemModel clearButtonObj = new TipIconButtonItemModel();
            clearButtonObj.viewType = "DELETE_BUTTON";
            clearButtonObj.tipText = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL;
            clearButtonObj.iconResourceURL = ResourceManager.ICON_DELETE_RECENT_KEYWORD;
            clearButtonObj.name = "clearHsButton";
            if (keywordArray.Count == 0)
            {
                clearButtonObj.disable = true;
            }
            else
            {
                clearButtonObj.disable = false;
            }
            SearchLogger.Log("Add Button: " + clearButtonObj.name);
            retArray.Add(clearButtonObj);
            return retArray;
        }

        /// <summary>
        /// Moves a keyword to the front of the history and persists it. The call is ignored when
        /// saving is disabled or the keyword is null or empty.
        /// </summary>
        public void AddKeyword(string keyword)
        {
            SearchLogger.Log("");
            if (enableSaveRecentKeyword == false)
            {
                return;
            }
            if (string.IsNullOrEmpty(keyword))
            {
                return;
            }

            long timestampInt;

            //remove same keyword
            foreach (JsonData json in keywordArray)
            {
                // Matching ignores case, so adding "movie" to ["news", "Movie"] gives ["movie",
                // "news"]. Only the first match is removed. The break right after Remove ends the
                // enumeration before the changed list would be enumerated again.
                if (keyword.ToLowerInvariant() == ((JsonData)json)["Name"].ToString().ToLowerInvariant())
                {
                    keywordArray.Remove(json);
                    break;
                }
            }
            // The IME list is de-duplicated only for typed queries, since voice queries are never
            // inserted into it.
            if (StateMachine.SearchQueryState.isVoiceQuery == false)
            {
                foreach (JsonData json in imeKeywordArray)
                {
                    if (keyword.ToLowerInvariant() == ((JsonData)json)["Name"].ToString().ToLowerInvariant())
                    {
                        imeKeywordArray.Remove(json);
                        break;
                    }
                }
            }

            //Add Keyword
            try
            {
                timestampInt = TimeMgr.GetCurUtcTimestamp();

                JsonData keywordData = new JsonData();
                keywordData["Name"] = keyword;
                keywordData["isVoice"] = StateMachine.SearchQueryState.isVoiceQuery;
                if (StateMachine.SearchQueryState.isVoiceQuery)
                    keywordData["rawData"] = StateMachine.VIFState.rawData;
                keywordData["timestamp"] = timestampInt.ToString();
                // A typed query puts the same JsonData object at the front of both lists. The
                // lists are not trimmed in memory; the HIS_MAX cap applies only when reading and
                // writing.
                keywordArray.Insert(0, keywordData);
                if (StateMachine.SearchQueryState.isVoiceQuery == false)
                {
                    imeKeywordArray.Insert(0, keywordData);
                }

                WriteKeywords();

                Flux.SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

        }

        /// <summary>
        /// Empties both lists and stores the result, leaving the save state unchanged. No update
        /// event is raised here.
        /// </summary>
        public void ClearAllKeyword()
        {
            SearchLogger.Log("");
            keywordArray.Clear();
            imeKeywordArray.Clear();
            WriteKeywords();
        }

        /// <summary>
        /// Keeps any keywords already in memory and stores the enabled state.
        /// </summary>
        public void EnableSaveRecentKeyword()
        {
            enableSaveRecentKeyword = true;
            WriteKeywords();
            Flux.SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW);
        }

        /// <summary>
        /// Drops every keyword and stores the disabled state together with empty lists.
        /// </summary>
        public void DisableSaveRecentKeyword()
        {
            enableSaveRecentKeyword = false;
            keywordArray.Clear();
            imeKeywordArray.Clear();
            WriteKeywords();
            Flux.SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW);
        }

        public bool GetRecentKeywordState()
        {
            return enableSaveRecentKeyword;
        }

        private List<JsonData> keywordArray = new List<JsonData>();
        private List<JsonData> imeKeywordArray = new List<JsonData>();
        private bool enableSaveRecentKeyword = false;
        /// <summary>
        /// Limit on the entries returned by the getters and written to storage.
        /// </summary>
        public const int HIS_MAX = 8;
		/// <summary>
		/// Created by the static initializer, which runs the private constructor and with it the
		/// storage read.
		/// </summary>
		private static readonly RecentKeywordCollection instance = new RecentKeywordCollection();
    }
}
