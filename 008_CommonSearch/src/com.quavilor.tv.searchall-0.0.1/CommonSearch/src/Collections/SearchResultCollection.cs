/*
 * Turns best-match search responses and USB content-search (CSF) data into per-category model
 * collections for the result view. The constructor subscribes ParseBestMatch to the best-match
 * response event and OnCSFDataCB to the CSF wrapper callback, and Dispose removes both.
 * ParseBestMatch drops responses whose rest ID is stale, handles failure status, then parses the
 * "data" payload under a static lock. ParseBestMatchData then builds models through
 * AddToCollection, numbers their positions, sets paging flags and reports success or no result.
 * The USB path removes earlier USB items, rebuilds them from CSF lists and hooks thumbnail
 * callbacks that patch models in place; its notifications run as continuations on the UI task
 * scheduler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LitJson;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.UIControls.Framework;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Nothing in this class assigns domainCollection or categoryCollections, so both must be set
    /// before any parse, clear or CSF callback reaches them.
    /// </summary>
    internal class SearchResultCollection : BaseCollection
    {
        /// <summary>
        /// Domain index i is paired with categoryCollections[i] in the position and paging loops,
        /// so both must list their categories in the same order.
        /// </summary>
        public DomainCollection domainCollection;
        public CategoryCollections categoryCollections;
        /// <summary>
        /// Static insertion point for high-priority items in best_match, reset to 0 before each
        /// content loop. With items A (high), B (low) and C (high): A goes in at 0 and the count
        /// becomes 1, B is appended, C goes in at 1, giving A, C, B.
        /// </summary>
        private static int countOfPriorityContents;
        /// <summary>
        /// Static, so every instance shares the list; it is only cleared here, in
        /// ClearAllCollection.
        /// </summary>
        public static List<string> voiceTouchTextList = new List<string>();

        /// <summary>
        /// Static, so best-match parsing is serialized across all instances, not just within one.
        /// </summary>
        private static global::System.Object parseLocker = new global::System.Object();

        /// <summary>
        /// The handlers stay registered until Dispose runs, so an instance that is never disposed
        /// keeps receiving both events.
        /// </summary>
        public SearchResultCollection()
        {
            SearchLogger.Log("start");

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_BEST_MATCH_RESPONSE, ParseBestMatch);
            CSFWrapper.Instance.CSFDataCB += OnCSFDataCB;
        }
        /// <summary>
        /// Besides unsubscribing, this also clears the shared CSFWrapper instance, which affects
        /// any other user of it.
        /// </summary>
        public override void Dispose()
        {
            SearchLogger.Log("-----");

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_BEST_MATCH_RESPONSE, ParseBestMatch);
            CSFWrapper.Instance.CSFDataCB -= OnCSFDataCB;
            CSFWrapper.Instance.Clear();
        }

        /// <summary>
        /// Resets the entry keyword, the query and VIF states and the YouTube flag, then empties
        /// every category and finally the base collection. The index loop expects
        /// categoryCollections to hold at least CATEGORY_COUNT_MAX entries.
        /// </summary>
        public void ClearAllCollection()
        {
            SearchLogger.Log("-----");

            StateMachine.EntryViewState.inputKeyword = "";

            StateMachine.SearchQueryState.ClearState();
            StateMachine.VIFState.ClearState();
            StateMachine.SearchResultViewState.isYoutubeResultShow = false;

            // A null list makes the comparison false, so Clear is skipped rather than throwing.
            if (voiceTouchTextList?.Count > 0)
            {
                voiceTouchTextList.Clear();
            }

            for (var i = 0; i < CommonDefine.CATEGORY_COUNT_MAX; i++)
            {
                categoryCollections[i].ClearAllInfo();
            }

            ClearAll();
        }

        /// <summary>
        /// Passes no rest envelope and uses the current rest ID as the server ID, so the stale-ID
        /// check in the content loop passes unless a new request starts during parsing. The saved
        /// JSON string is emptied afterwards whatever the outcome.
        /// </summary>
        public void ParseVoiceData(SafeJsonElement data)
        {
            ParseBestMatchData(data, null, StateMachine.SearchResultViewState.currentBestMatchParsingRestID);
            StateMachine.EnterPointState.strJson = "";
        }

        /// <summary>
        /// Voice queries report through EV001 and typed queries through EV002; failure paths leave
        /// both arguments at "na".
        /// </summary>
        private void SendResponseKpiLog(string resultCount = "na", string firstResultCategory = "na")
        {
            if (StateMachine.SearchQueryState.isVoiceQuery == true)
            {
                KpiLogger.Instance.SendKpiEV001(resultCount, firstResultCategory);
            }
            else
            {
                KpiLogger.Instance.SendKpiEV002(resultCount, firstResultCategory);
            }
        }

        /// <summary>
        /// Handles the best-match response event; a payload that is not a SafeJsonElement is
        /// reported as no result.
        /// </summary>
        private void ParseBestMatch(object o)
        {
            FunctionProvider.Instance.PerformanceCheck("BEGIN_TO_PARSE_BEST_MATCH_DATA_START");
            SafeJsonElement restValue = o as SafeJsonElement;

            if (restValue == null)
            {
                SearchLogger.Log("-----data error");
                SendNoResultEvent();
                return;
            }

            string serverRestID = "";
            // Without an "id" the stale check is skipped and serverRestID stays "". The content
            // loop in ParseBestMatchData then compares "" with the current ID and, unless that is
            // also "", clears the categories and returns on its first item.
            if (restValue["id"] != null)
            {
                serverRestID = (string)restValue["id"];

                SearchLogger.Log("-----current RestID [" + StateMachine.SearchResultViewState.currentBestMatchParsingRestID + "]");
                SearchLogger.Log("-----server RestID [" + serverRestID + "]");

                // A stale response is dropped with no event, no KPI log and no searchCount
                // increment.
                if (serverRestID != StateMachine.SearchResultViewState.currentBestMatchParsingRestID)
                {
                    return;
                }
            }
            else
            {
                SearchLogger.Log("----- error !!! server did not return rest ID for us , need check");
            }

            // Counts every response that passed the ID check, including the failed ones handled
            // below.
            StateMachine.EnterPointState.searchCount++;
            SearchLogger.Log("searchCount = " + StateMachine.EnterPointState.searchCount.ToString());

            // Connection failure gets its own error event rather than the no-result event.
            if ((string)restValue["stat"] == "fail")
            {
                SearchLogger.Log("vd curl conntection fail");
                SendVDCurlErrorEvent(restValue);
                SendResponseKpiLog();
                return;
            }

            if (HasSearchServerError(restValue))
            {
                SendResponseKpiLog();
                return;
            }

            // Any exception inside the locked block is logged and turned into a no-result event;
            // the lock is released as the exception leaves it.
            try
            {
                lock (parseLocker)
                {
                    SearchLogger.Log("-----before parse first line data");

                    // The "data" field is turned back into a string and parsed again into its own
                    // element.
                    SafeJsonElement parsedData = SafeJsonElement.Parse(restValue.GetValue("data").ToString());
                    if (parsedData != null)
                    {
                        ParseBestMatchData(parsedData, restValue, serverRestID);
                    }
                    else
                    {
                        SearchLogger.Log("----- error !!! restValue.ContainsKey(\"data\") == false || restValue.GetValue(\"data\") ==== null");

                        SendNoResultEvent();
                    }

                    SearchLogger.Log("-----end parse first line data");
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                SendNoResultEvent();
            }

            FunctionProvider.Instance.PerformanceCheck("BEGIN_TO_PARSE_BEST_MATCH_DATA_END");
        }

        /// <summary>
        /// Order matters: uuid first, then domains, then tvcontent models, positions, paging and
        /// KPI, then success. Domains must exist before items are added, because AddToCollection
        /// asks domainCollection for high-priority types.
        /// </summary>
        private void ParseBestMatchData(SafeJsonElement data, SafeJsonElement restValue, string serverRestID)
        {
            if (data == null)
            {
                SearchLogger.Log("-----data error");
                SendNoResultEvent();
                return;
            }

            SafeJsonElement rspValue = data.GetValue("rsp");
            if (rspValue == null)
            {
                SearchLogger.Log("-----rsp error");
                SendNoResultEvent();
                return;
            }

            // uuid is only replaced when present as a string; otherwise the previous query's value
            // is kept.
            if (rspValue.ContainsKey("uuid") && rspValue["uuid"].IsString)
            {
                StateMachine.SearchQueryState.uuid = rspValue["uuid"].ToString();
                SearchLogger.Log("uuid: " + StateMachine.SearchQueryState.uuid);
            }

            // Missing categories are only logged; parsing continues against whatever domains were
            // loaded before.
            if (rspValue.ContainsKey("categories") && rspValue["categories"].IsArray)
            {
                domainCollection.Parse(rspValue["categories"]);
                domainCollection.Update();
            }
            else
            {
                SearchLogger.Log("-----domains error");
            }

            // Without a tvcontent array, domains have already been updated, but the response ends
            // as no result with "na" KPI values.
            SafeJsonElement contents = rspValue.GetValue("tvcontent");
            if (contents == null || contents.IsArray == false)
            {
                SearchLogger.Log("-----tvcontent error");

                SendResponseKpiLog();
                SendNoResultEvent();
                return;
            }

            SearchLogger.Log("-----tvcontent: " + contents.Count);
            FunctionProvider.Instance.PerformanceCheck("PARSE_ALL_ITEM_DATA_START");

            FunctionProvider.Instance.GetAllDomainAppLockedInfo(false);

            // Reset before the loop so high-priority inserts start at the top of best_match for
            // this response.
            countOfPriorityContents = 0;
            for (var i = 0; i < contents.Count; i++)
            {
                // Checked on every item, so a newer request started during parsing aborts this
                // one: categories are cleared and no event is sent.
                if (serverRestID != StateMachine.SearchResultViewState.currentBestMatchParsingRestID)
                {
                    SearchLogger.Log("error !!! serverRestID:[" + serverRestID + "] !!!=== currentRestID:[" + StateMachine.SearchResultViewState.currentBestMatchParsingRestID
                        + "] , clear category collection and return !!!!");
                    categoryCollections.ClearAllInfo();
                    return;
                }

                // AddToCollection's result is ignored; filtered or unknown items are simply
                // skipped.
                AddToCollection(contents[i], true);
            }

            // categoryCount is the number of non-empty categories, passed to each model as the
            // total.
            var categoryCount = 0;
            for (var i = 0; i < categoryCollections.getCollectionArray().Length; i++)
            {
                if (categoryCollections[i].ModelSize > 0)
                {
                    categoryCount++;
                }
            }

            // tmpCount indexes only the non-empty categories. With category 0 empty, 1 holding 3
            // models and 2 holding 2, categoryCount is 2; category 1 models get (0, 2, j, 3) and
            // category 2 models get (1, 2, j, 2), while the domain still comes from the raw index
            // i.
            var tmpCount = 0;
            for (var i = 0; i < categoryCollections.getCollectionArray().Length; i++)
            {
                if (categoryCollections[i].ModelSize > 0)
                {
                    for (var j = 0; j < categoryCollections[i].ModelSize; j++)
                    {
                        (categoryCollections[i].GetModel(j) as BaseModel)?.UpdatePosition(tmpCount, categoryCount, j, categoryCollections[i].ModelSize, domainCollection.GetDomainByIndex(i), "");
                    }

                    tmpCount++;
                }
            }
            FunctionProvider.Instance.PerformanceCheck("PARSE_ALL_ITEM_DATA_END");

            FunctionProvider.Instance.PerformanceCheck("PREPARE_PAGE_NAVIGATION_DATA_START");
            UpdateAllCategorysLastPageInfo();
            FunctionProvider.Instance.PerformanceCheck("PREPARE_PAGE_NAVIGATION_DATA_END");

            // The flag is only ever set true here; ClearAllCollection resets it.
            if (categoryCollections["youtube"] != null && categoryCollections["youtube"].ModelSize > 0)
            {
                StateMachine.SearchResultViewState.isYoutubeResultShow = true;
            }

            string firstResultCategory = "na";
            // Starts at index 1, skipping index 0, and takes the type of the first model in the
            // first non-empty category found.
            for (var i = 1; i < categoryCollections.getCollectionArray().Length; i++)
            {
                if (categoryCollections[i].ModelSize > 0)
                {
                    var tmpModel = categoryCollections[i].GetModel(0) as BaseModel;
                    if (tmpModel != null)
                    {
                        firstResultCategory = tmpModel.type;
                    }

                    break;
                }
            }
            // The reported result count is the best_match size, not the total across categories.
            SendResponseKpiLog(categoryCollections["best_match"].ModelSize.ToString(), firstResultCategory);
            SendSuccessEvent();
        }

        /// <summary>
        /// Only the first DomainSize() categories are touched. With 20 or more original items, more
        /// pages are assumed (20 gives isLastPage false, 19 gives true), and the page request state
        /// is reset to page "1", index 0.
        /// </summary>
        private void UpdateAllCategorysLastPageInfo()
        {
            SearchLogger.Log("-----domainList.Count : " + domainCollection.DomainSize());
            CategoryCollection tmpCollection = null;
            for (var i = 0; i < domainCollection.DomainSize(); i++)
            {
                tmpCollection = categoryCollections[i];
                if (tmpCollection != null)
                {
                    if (tmpCollection.originalItemCount >= 20)
                    {
                        tmpCollection.isLastPage = false;
                    }
                    else
                    {
                        tmpCollection.isLastPage = true;
                    }

                    tmpCollection.requestedPageNum = "1";
                    tmpCollection.curIndexForReq = 0;

                    SearchLogger.I("-----[" + domainCollection.GetDomainByIndex(i) + "].originalItemCount : " + tmpCollection.originalItemCount);
                    SearchLogger.I("-----[" + domainCollection.GetDomainByIndex(i) + "].isLastPage : " + tmpCollection.isLastPage);
                    SearchLogger.I("-----[" + domainCollection.GetDomainByIndex(i) + "].requestedPageNum : " + tmpCollection.requestedPageNum);
                    SearchLogger.I("-----[" + domainCollection.GetDomainByIndex(i) + "].curIndexForReq : " + tmpCollection.curIndexForReq);
                }
            }
        }

        /// <summary>
        /// The empty task exists only so the continuation runs parseFinishAction on the UI
        /// scheduler; it fires after this method has returned.
        /// </summary>
        private void SendNoResultEvent()
        {
            Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("parse data finish");
            }).ContinueWith((t) =>
            {
                parseFinishAction?.Invoke(eParseResultType.TYPE_FAIL_NO_RESULTS, null);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Builds two separate model instances from one item, one for its own category and one for
        /// best_match, so the same object is never placed in two collections. Returns false when no
        /// model is built (unknown type or filtered out); exceptions are logged and still yield
        /// true.
        /// </summary>
        private bool AddToCollection(SafeJsonElement item, bool isBestMatchTopResult)
        {
            BaseModel model = null;
            BaseModel highPriorityModel = null;
            try
            {
                string templateType = item.GetValue("type").ToString();
                SearchLogger.Log("-----type : " + templateType);

                var searchType = (string)item.GetValue("search_type");
                SearchLogger.Log("-----search_type : " + searchType);

                // The deep-search flag is only set here, never cleared within this class.
                if (searchType != null && searchType == "deep_content_based_search")
                {
                    StateMachine.SearchQueryState.isDeepMediaSearchResult = true;
                }

                switch (templateType)
                {
                    case "app":
                        {
                            model = new AppsModel(item);
                            highPriorityModel = new AppsModel(item);
                            break;
                        }
                    // Both program types go through the availability filter; a null result drops
                    // the item entirely.
                    case "umd_movie":
                    case "umd_show":
                        {
                            model = ParseProgramModel(item, templateType);
                            highPriorityModel = ParseProgramModel(item, templateType);
                            break;
                        }
                    case "umd_channel":
                        {
                            model = ParseChannelModel(item, templateType);
                            highPriorityModel = ParseChannelModel(item, templateType);
                            break;
                        }
                    case "vc":
                    case "vc_tvod":
                        {
                            model = ParseVCModel(item, templateType);
                            highPriorityModel = ParseVCModel(item, templateType);
                            break;
                        }
                    case "youtube":
                        {
                            model = new VideoModel(item);
                            highPriorityModel = new VideoModel(item);
                            break;
                        }
                    case "art":
                    case "ambient":
                        {
                            model = new LifeStyleModel(item);
                            highPriorityModel = new LifeStyleModel(item);
                            break;
                        }
                    case "game_hub":
                        {
                            model = ParseGameModel(item);
                            highPriorityModel = ParseGameModel(item);
                            break;
                        }
                    case "web":
                        {
                            model = new WebModel(item);
                            highPriorityModel = new WebModel(item);
                            break;
                        }
                }

                if (model == null)
                {
                    return false;
                }

                // Like the deep-search flag, this is only ever set to true here.
                if (model.isContextualSearch)
                {
                    StateMachine.SearchQueryState.isContextualSearchResult = true;
                }

                // The item is added to its own category whether or not it also goes into
                // best_match.
                categoryCollections.AddItemModelToProperCollections(model);
                if (isBestMatchTopResult)
                {
                    // High-priority domains are kept in server order at the front of best_match,
                    // ahead of all appended items.
                    if (domainCollection.IsHighPriorityDomain(templateType))
                    {
                        categoryCollections["best_match"].InsertModel(countOfPriorityContents, highPriorityModel, true);
                        countOfPriorityContents++;
                    }
                    else
                    {
                        categoryCollections["best_match"].AddModel(highPriorityModel);
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

            return true;
        }

        /// <summary>
        /// Programs marked NOT_AVAILABLE yield null, so AddToCollection skips them.
        /// </summary>
        private BaseModel ParseProgramModel(SafeJsonElement item, string type)
        {
            ProgramModel programModel = new ProgramModel(item);
            if (programModel.availableType == TuningHelper.eAvailableType.NOT_AVAILABLE)
            {
                SearchLogger.Log("----- program item not available !!!  return !!! not add item to collection");
                return null;
            }
            return programModel;
        }

        /// <summary>
        /// Channels that fail the tunability check, or are upcoming, yield null and are not added
        /// anywhere.
        /// </summary>
        private BaseModel ParseChannelModel(SafeJsonElement item, string type)
        {
            if (Tuning.Instance.CheckTunable(item))
            {
                SearchLogger.Log("-----find [" + type + "]channelNumber[" + item["channel_number"] + "]");

                ChannelModel channelModel = new ChannelModel(item);
                if (channelModel.isUpcomming)
                {
                    SearchLogger.Log("----- is upcomming, not add item to collection !!!!!");
                    return null;
                }
                return channelModel;
            }
            else
            {
                SearchLogger.Log("-----error! can not find channel");
                return null;
            }
        }

        /// <summary>
        /// Only the tunability check applies here; the log reads the number from the nested
        /// vc_channel object.
        /// </summary>
        private BaseModel ParseVCModel(SafeJsonElement item, string type)
        {
            if (Tuning.Instance.CheckTunable(item))
            {
                SearchLogger.Log("-----find [" + type + "]channelNumber[" + (string)(item["vc_channel"]["number"]) + "]");

                return new VCChannelModel(item);
            }
            else
            {
                SearchLogger.Log("-----error! can not find channel");
                return null;
            }
        }
        /// <summary>
        /// Game items are dropped whenever the TV reports game support as off.
        /// </summary>
        private BaseModel ParseGameModel(SafeJsonElement item)
        {
            if (!TVStatusGetter.Instance.IsGameSupported())
            {
                return null;
            }
            return new GameModel(item);
        }

        /// <summary>
        /// Rebuilds the USB entries: earlier ones are removed first so repeated callbacks do not
        /// duplicate items. best_match is filled from the callback's collection, while the per-type
        /// lists come from the CSFCollection singleton. UPDATE_ALL with updateType is then posted
        /// through the UI scheduler.
        /// </summary>
        void OnCSFDataCB(CSFCollection csfCollection, string updateType)
        {
            SearchLogger.Log("----- ********************************************************* start CSFCollection.Instance.Count = " + CSFCollection.Instance.allCollection.Count);

            // remove all data
            RemoveAllUSBData();

            // add all data
            CsfCollectionToCategoryCollection(csfCollection.allCollection, "best_match");

            CsfCollectionToCategoryCollection(CSFCollection.Instance.musicCollection, "USB_MUSIC");
            CsfCollectionToCategoryCollection(CSFCollection.Instance.photoCollection, "USB_PHOTO");
            CsfCollectionToCategoryCollection(CSFCollection.Instance.videoCollection, "USB_VIDEO");

            // notify updated data
            Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("parse csf data success");
            }).ContinueWith((t) =>
            {
                var jsonObj = new JsonData
                {
                    ["action"] = "UPDATE_ALL",
                    ["updateType"] = updateType
                };
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, jsonObj);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());

            SearchLogger.Log("----- ********************************************************* end ");
        }

        /// <summary>
        /// Walks best_match backwards so RemoveModel(i) never shifts an index still to be visited.
        /// With USB items at 1 and 2 of 4: i=3 is kept, then 2 and 1 are removed. originalItemCount
        /// drops with each removal to match the increments made when the items were added.
        /// </summary>
        void RemoveAllUSBData()
        {
            SearchLogger.Log("");
            for (var i = categoryCollections["best_match"].ModelSize - 1; i >= 0; i--)
            {
                SearchLogger.Log("");
                var model = categoryCollections["best_match"].GetModel(i) as BaseModel;
                SearchLogger.Log("model.itemViewType = " + model?.itemViewType);

                if (model != null
                    && model.itemViewType == (int)eItemType.USB_TEMPLATE_MY_CONTENT)
                {
                    SearchLogger.Log("");
                    categoryCollections["best_match"].RemoveModel(i);
                    categoryCollections["best_match"].originalItemCount--;
                }
            }

            // The per-type USB categories are emptied whole and their counts zeroed, since they
            // hold only USB items.
            if (categoryCollections["USB_MUSIC"] != null)
            {
                categoryCollections["USB_MUSIC"].ClearAll();
                categoryCollections["USB_MUSIC"].originalItemCount = 0;
            }
            if (categoryCollections["USB_PHOTO"] != null)
            {
                categoryCollections["USB_PHOTO"].ClearAll();
                categoryCollections["USB_PHOTO"].originalItemCount = 0;
            }
            if (categoryCollections["USB_VIDEO"] != null)
            {
                categoryCollections["USB_VIDEO"].ClearAll();
                categoryCollections["USB_VIDEO"].originalItemCount = 0;
            }
        }

        /// <summary>
        /// Each CSF model is flattened into a dictionary under "CSFData" with type "USB", wrapped
        /// in a MyContentModel and appended; originalItemCount rises by one per item so
        /// RemoveAllUSBData can undo it.
        /// </summary>
        void CsfCollectionToCategoryCollection(List<CSFModel> csfC, string itemType)
        {
            SearchLogger.Log("");

            foreach (var model in csfC)
            {
                SearchLogger.Log("model.index = " + model.index);
                SearchLogger.Log("model.filePath = " + model.filePath);
                SearchLogger.Log("model.thumbnailPath = " + model.thumbnailPath);

                // Subscribes for the model's thumbnail; OnCSFThumbnailCB unsubscribes after the
                // first call.
                model.ThumbnailCB += OnCSFThumbnailCB;

                Dictionary<string, object> CSFRawData = new Dictionary<string, object>();
                CSFRawData.Add("title", model.title);
                CSFRawData.Add("filePath", model.filePath);
                CSFRawData.Add("thumbnailPath", model.thumbnailPath);
                CSFRawData.Add("idCSF", model.idCSF);
                CSFRawData.Add("width", model.width);
                CSFRawData.Add("height", model.height);
                CSFRawData.Add("mediaType", model.mediaType);
                CSFRawData.Add("deviceType", model.deviceType);
                CSFRawData.Add("index", model.index);
                CSFRawData.Add("format", model.format);
                CSFRawData.Add("artist", model.artist);
                CSFRawData.Add("album", model.album);
                CSFRawData.Add("genre", model.genre);
                CSFRawData.Add("modifiedTime", model.modifiedTime);
                CSFRawData.Add("size", model.size);
                CSFRawData.Add("duration", model.duration);
                CSFRawData.Add("playedCount", model.playedCount);
                CSFRawData.Add("deviceName", model.deviceName);
                CSFRawData.Add("devicePath", model.devicePath);

                Dictionary<string, object> rawdata = new Dictionary<string, object>();
                rawdata.Add("type", "USB");
                rawdata.Add("CSFData", CSFRawData);

                var modelItem = new MyContentModel(model, rawdata.ToSafeJsonElement());
                categoryCollections[itemType].AddModel(modelItem);
                categoryCollections[itemType].originalItemCount++;
            }
        }

        /// <summary>
        /// Updates the best_match copy and the category matching the media type (Image and Folder
        /// both map to USB_PHOTO); other media types update best_match only.
        /// </summary>
        void OnCSFThumbnailCB(CSFModel csfModel)
        {
            if (csfModel == null)
            {
                SearchLogger.Log("csfModel is null");
                return;
            }

            SearchLogger.Log("----- ********************************************************* start csfModel.title = " + csfModel.title);
            SearchLogger.Log("csfModel.index = " + csfModel.index);
            SearchLogger.Log("csfModel.filePath = " + csfModel.filePath);
            SearchLogger.Log("csfModel.thumbnailPath = " + csfModel.thumbnailPath);
            UpdateThumbnailValue(csfModel, "best_match");

            switch (csfModel.itemMediaType)
            {
                case ItemMediaType.Video:
                    {
                        UpdateThumbnailValue(csfModel, "USB_VIDEO");
                        break;
                    }
                case ItemMediaType.Music:
                    {
                        UpdateThumbnailValue(csfModel, "USB_MUSIC");
                        break;
                    }
                case ItemMediaType.Image:
                case ItemMediaType.Folder:
                    {
                        UpdateThumbnailValue(csfModel, "USB_PHOTO");
                        break;
                    }
            }

            // unregister thumbnail CB
            csfModel.ThumbnailCB -= OnCSFThumbnailCB;

            SearchLogger.Log("----- ********************************************************* end ");
        }

        /// <summary>
        /// Matches by filePath and updates only the first match, setting both imagePath and the raw
        /// CSFData thumbnail so the two stay consistent, then posts an UPDATE event with category
        /// and index.
        /// </summary>
        void UpdateThumbnailValue(CSFModel csfModel, string domainName)
        {
            if (categoryCollections[domainName] != null)
            {
                var nCollectionSizeAll = categoryCollections[domainName].ModelSize;
                for (var i = 0; i < nCollectionSizeAll; i++)
                {
                    var model = categoryCollections[domainName].GetModel(i) as MyContentModel;
                    if (model != null
                        && csfModel.filePath == model.csfModel.filePath)
                    {
                        model.imagePath = csfModel.thumbnailPath;
                        model.rawData["CSFData"].Update("thumbnailPath", csfModel.thumbnailPath);

                        // The continuation captures the loop variable i; the break right after
                        // keeps i at the matched index when it runs.
                        Task.Factory.StartNew(() =>
                        {
                            SearchLogger.Log("----- update Thumbnail data success");
                        }).ContinueWith((t) =>
                        {
                            var jsonObj = new JsonData
                            {
                                ["action"] = "UPDATE",
                                ["category"] = domainName,
                                ["index"] = i
                            };
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, jsonObj);
                        }, UITaskSchedulerService.Instance.GetUITaskScheduler());
                        break;
                    }
                }
            }
        }
    }
}
