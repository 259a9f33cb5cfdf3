/*
 * Builds the Editor's Choice row from paged server data. PrepareEditorChoiceData starts a round at
 * page 1 and asks for 30 items. The ready-event handler parses each page into tiles, checks each
 * tile with ExcludedAppManager, and passes the page to SaveEditorChoiceData. On a background task,
 * SaveEditorChoiceData keeps the tiles marked as shown until it has 20 of them or the server has
 * no more pages, and it requests further pages as needed. UpdateEditorChoiceData then copies the
 * collected tiles into sectionData0, and EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE is raised. The
 * page index and the valid-tile list are shared across these calls, so a new round must begin with
 * PrepareEditorChoiceData.
 */
using System;
using LitJson;
using System.Threading.Tasks;
using Tizen.TV.FLUX;
using System.Collections.Generic;

namespace Tizen.TV.Service.AppsCommon
{
    public class EditorChoiceDataManager
    {
        public delegate void AppsEditorChoiceDelegate();
        private static EditorChoiceDataManager instance = new EditorChoiceDataManager();

        /// <summary>
        /// Page number of the latest request. PrepareEditorChoiceData sets it to 1, and each
        /// further page request raises it by one.
        /// </summary>
        private int editorchoicePageIndex;

        public AppsCategoryData editorChoiceCategroy;

        public static EditorChoiceDataManager Instance
        {
            get => instance;
        }

        /// <summary>
        /// Holds the tiles that passed the visibility check, gathered across every page of one
        /// round. Only PrepareEditorChoiceData clears it.
        /// </summary>
        List<TileData> editorChoiceValidDataList = new List<TileData>();
        public List<TileData> EditorChoiceDataList => editorChoiceValidDataList;

        /// <summary>
        /// Holds the tiles parsed from the most recent page only. It is cleared when each response
        /// is handled.
        /// </summary>
        List<TileData> serverEditorChoiceData = new List<TileData>();

        private EditorChoiceDataManager()
        {
            AppsCommonLogger.Debug("");
            editorChoiceCategroy = new AppsCategoryData();
            editorChoiceValidDataList.Clear();
            // Subscribing in the constructor means every EVENT_EDITOR_CHOICE_DATA_READY trigger
            // reaches this single instance for its whole lifetime.
            EventMediator.On("EVENT_EDITOR_CHOICE_DATA_READY", OnEditorChoiceDataReady);
        }

        public void PrepareEditorChoiceData()
        {
            AppsCommonLogger.Debug("");

            try
            {
                editorchoicePageIndex = 1;

                editorChoiceValidDataList.Clear();
                ExcludedAppManager.Instance.GetAllAppList();

                AppsCommonLogger.Debug("Request Editor Choice data, editorchoicePageIndex = " + editorchoicePageIndex);

                // Nothing is returned here. Page data is handled when
                // EVENT_EDITOR_CHOICE_DATA_READY fires.
                AppsCommonServerAPI.GetInstance().GetEditorChoiceData("EDITORSCHOICE", editorchoicePageIndex, 30);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }

        void OnEditorChoiceDataReady(object editorDataPara)
        {
            AppsCommonLogger.Debug("OnEditorChoiceDataReady start.");

            try
            {
                AppsCommonLogger.Debug("OnEditorChoiceDataReady start.");

                if(editorDataPara == null)
                {
                    AppsCommonLogger.Debug("editorDataPara is null");
                    return;
                }

                // The list is cleared before the JSON checks below, so a malformed reply still
                // discards the previous page's tiles.
                serverEditorChoiceData.Clear();

                JsonData jsonObj = editorDataPara as JsonData;
                AppsCommonLogger.Debug("EditorChoice jsonObj" + (jsonObj != null ? jsonObj.ToString() : null));

                // Returning here, like the failure-status path below, ends the round without
                // raising the completion event. A reply without a result key does the same,
                // because it skips saving.
                if (jsonObj == null || jsonObj[AppsCommonDefine.RESPONSE_KEY_DATA] == null || jsonObj[AppsCommonDefine.RESPONSE_KEY_DATA][AppsCommonDefine.RESPONSE_KEY_CONTENTS] == null)
                {
                    AppsCommonLogger.Debug(" data is null");
                    return;
                }

                if (jsonObj[AppsCommonDefine.RESPONSE_KEY_DATA][AppsCommonDefine.RESPONSE_KEY_CONTENTS][AppsCommonDefine.RESPONSE_KEY_STAT] != null
                    && jsonObj[AppsCommonDefine.RESPONSE_KEY_DATA][AppsCommonDefine.RESPONSE_KEY_CONTENTS][AppsCommonDefine.RESPONSE_KEY_STAT].ToString() == AppsCommonDefine.CONTENTS_RESPONSE_RESULT_CODE_FAIL)
                {
                    AppsCommonLogger.Debug("server data error ");
                    return;
                }

                if (jsonObj[AppsCommonDefine.RESPONSE_KEY_DATA][AppsCommonDefine.RESPONSE_KEY_CONTENTS][AppsCommonDefine.RESPONSE_KEY_RESULT] != null)
                {
                    // Only the first element of the result array is read. Any further elements are
                    // ignored.
                    JsonData apps = jsonObj[AppsCommonDefine.RESPONSE_KEY_DATA][AppsCommonDefine.RESPONSE_KEY_CONTENTS][AppsCommonDefine.RESPONSE_KEY_RESULT][0];
                    AppsCommonLogger.Debug("items.Count = " + apps[AppsCommonDefine.CONTENTS_RESPONSE_KEY_ITEMS]?.Count);
                    // If no app，skip
                    if (apps[AppsCommonDefine.CONTENTS_RESPONSE_KEY_ITEMS] != null && apps[AppsCommonDefine.CONTENTS_RESPONSE_KEY_ITEMS].Count == 0)
                    {
                        AppsCommonLogger.Debug("no apps data");
                        // An empty page ends the round with whatever tiles the earlier pages
                        // already collected.
                        UpdateEditorChoiceData();
                        EventMediator.Trigger("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", null);
                        return;
                    }

                    if (apps[AppsCommonDefine.CONTENTS_RESPONSE_KEY_PAGE] != null)
                    {
                        string currentPage = apps[AppsCommonDefine.CONTENTS_RESPONSE_KEY_PAGE].ToString();
                        AppsCommonLogger.Debug("currentPage ：" + currentPage);
                    }
                    // 1. Get data
                    if (apps[AppsCommonDefine.CONTENTS_RESPONSE_KEY_ITEMS] != null && apps[AppsCommonDefine.CONTENTS_RESPONSE_KEY_ITEMS].Count > 0)
                    {
                        foreach (JsonData itemContentJsonObj in apps[AppsCommonDefine.CONTENTS_RESPONSE_KEY_ITEMS])
                        {
                            TileData editorChoiceItemData = new TileData();  //appitem data   1 item

                            if (itemContentJsonObj[AppsCommonDefine.JSON_KEY_APP_ID] != null)
                            {
                                editorChoiceItemData.extra_app_id = itemContentJsonObj[AppsCommonDefine.JSON_KEY_APP_ID].ToString();
                            }

                            if (itemContentJsonObj[AppsCommonDefine.TEMPLATE_KEY_TITLE] != null)
                            {
                                editorChoiceItemData.title = itemContentJsonObj[AppsCommonDefine.TEMPLATE_KEY_TITLE].ToString();
                            }

                            if (itemContentJsonObj[AppsCommonDefine.TEMPLATE_KEY_SCREENSHOT_PATH] != null)
                            {
                                editorChoiceItemData.focused_icon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentThumbnail, itemContentJsonObj[AppsCommonDefine.TEMPLATE_KEY_SCREENSHOT_PATH].ToString());
                            }

                            AppsCommonLogger.Debug("editorJsonObj['icon'] = " + itemContentJsonObj[AppsCommonDefine.TEMPLATE_KEY_ICON]?.ToString()
                                + ", icon_r : " + itemContentJsonObj[AppsCommonDefine.TEMPLATE_KEY_ICON_R]?.ToString());

                            if (itemContentJsonObj[AppsCommonDefine.TEMPLATE_KEY_ICON] != null)
                            {
                                editorChoiceItemData.extension.appicon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentIcon, itemContentJsonObj[AppsCommonDefine.TEMPLATE_KEY_ICON].ToString());
                            }
                            else if (itemContentJsonObj[AppsCommonDefine.JSON_KEY_ICON_REPLACE] != null) // icon_r
                            {
                                // The icon_r value is a URL template. Its width and height markers
                                // become {0} and {1}, and string.Format then fills in the app icon
                                // size.
                                editorChoiceItemData.extension.appicon = itemContentJsonObj[AppsCommonDefine.JSON_KEY_ICON_REPLACE].ToString().Replace(AppsCommonDefine.RESOLUTION_W, "{0}").Replace(AppsCommonDefine.RESOLUTION_H,"{1}");

                                editorChoiceItemData.extension.appicon = string.Format(editorChoiceItemData.extension.appicon, AppsCommonDefine.APPICON_W, AppsCommonDefine.APPICON_H);
                            }

                            if (itemContentJsonObj[AppsCommonDefine.TEMPLATE_KEY_ADMIN_APP] != null)
                            {
                                // Convert.ToBoolean accepts only true or false text, in any case.
                                // Any other text throws, and the outer catch stops this page
                                // before it is saved.
                                editorChoiceItemData.AdminApp = Convert.ToBoolean(itemContentJsonObj[AppsCommonDefine.TEMPLATE_KEY_ADMIN_APP].ToString());
                            }

                            serverEditorChoiceData.Add(editorChoiceItemData);

                            // Each parsed tile goes to ExcludedAppManager before saving.
                            // SaveEditorChoiceData later keeps only tiles whose id
                            // EditorChoiceAllDataDictionary marks as AppShown.
                            ExcludedAppManager.Instance.CheckEditorChoiceAppVisible(editorChoiceItemData);
                        }
                    }

                    // This is also reached when the items key is missing. In that case the saved
                    // page is empty, so the round ends as the last page.
                    SaveEditorChoiceData();
                }

                AppsCommonLogger.Debug("OnEditorChoiceDataReady end.");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("OnEditorChoiceDataReady exception = " + ex.Message);
            }
        }

        private void SaveEditorChoiceData(object obj = null)
        {
            AppsCommonLogger.Debug("EditorChoice Available count = " + ExcludedAppManager.Instance.EditorChoiceAvailableAppCount);

            // The work runs on a thread-pool task and the method returns at once. As a result, the
            // completion event and any next-page request are issued from the task, not from the
            // event handler's thread.
            Task saveTask = Task.Factory.StartNew(() =>
            {
                try
                {
                    AppsCommonLogger.Debug("Save EditorChoice data to cache! serverEditorChoiceData.Count = " + serverEditorChoiceData.Count);

                    ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Clear();

                    foreach (object objItem in serverEditorChoiceData)
                    {
                        TileData itemData = objItem as TileData;
                        // Null items, and ids with no entry in EditorChoiceAllDataDictionary, are
                        // logged and skipped.
                        if (itemData != null && ExcludedAppManager.Instance.EditorChoiceAllDataDictionary.ContainsKey(itemData.extra_app_id))
                        {
                            AppVisible appStatus;
                            ExcludedAppManager.Instance.EditorChoiceAllDataDictionary.TryGetValue(itemData.extra_app_id, out appStatus);

                            if (appStatus == AppVisible.AppShown)
                            {
                                editorChoiceValidDataList.Add(itemData);

                                //app editChoice are shown in editorChoiceValidDataList，check if exist in DisplayDataDictionary，otherwise add
                                if (!ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.ContainsKey(itemData.extra_app_id))
                                {
                                    AppsCommonLogger.Debug("EditorChoice app title = " + itemData.title
                                        + ", appStatus = " + (appStatus == AppVisible.AppShown ? "AppShown" : "AppHide"));

                                    ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Add(itemData.extra_app_id, AppVisible.AppShown);
                                }
                            }

                            // This check runs after every known item, so collecting stops as soon
                            // as the twentieth shown tile is added. The rest of the page is
                            // dropped, and the checks after the loop do nothing because the count
                            // is no longer under 20.
                            if (editorChoiceValidDataList.Count == 20)
                            {

                                AppsCommonLogger.Debug("Prepare 20 Editor Choice app data.");

                                UpdateEditorChoiceData();

                                EventMediator.Trigger("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", null);
                                break;
                            }
                        }
                        else
                        {
                            AppsCommonLogger.Debug("appid = " + itemData?.extra_app_id + " not contain in EditorChoiceDictionary!");
                        }
                    }

                    AppsCommonLogger.Debug("editorChoiceValidDataList count = " + editorChoiceValidDataList.Count);

                    // TV current 20，so judge 20，can be troubled by visible property
                    if (editorChoiceValidDataList.Count < 20)
                    {
                        // A page with fewer than the 30 requested items is taken as the last one.
                        // Example: page 1 returns 30 items with 12 shown, so page 2 is requested.
                        // Page 2 returns 15 items with 5 shown, which gives 17 tiles, and the
                        // round completes because 15 is under 30.
                        if (serverEditorChoiceData.Count < 30)
                        {
                            AppsCommonLogger.Debug("EditorChoice last page reached.");

                            UpdateEditorChoiceData();

                            EventMediator.Trigger("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", null);
                        }
                        else
                        {
                            AppsCommonLogger.Debug("EditorChoice app is not enough,  request more data.");

                            // This asks for the next page. Processing continues when that page's
                            // data comes back through the ready event, which runs the handler and
                            // this save step again.
                            RequestEditorChoiceData();
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppsCommonLogger.Debug("SaveEditorChoiceData exception = " + ex.Message);
                }
                return;
            });
        }

        public void RequestEditorChoiceData()
        {
            AppsCommonLogger.Debug("");

            editorchoicePageIndex = editorchoicePageIndex + 1;

            AppsCommonLogger.Debug("Request Editor Choice data, editorchoicePageIndex = " + editorchoicePageIndex);

            AppsCommonServerAPI.GetInstance().GetEditorChoiceData("EDITORSCHOICE", editorchoicePageIndex, 30);
        }

        public void UpdateEditorChoiceData()
        {
            AppsCommonLogger.Debug("");

            try
            {
                // The section is rebuilt from scratch out of the full valid list on each call, so
                // repeated calls give the same section.
                editorChoiceCategroy.sectionData0.Clear();

                // Datachange，should reset：editorChoiceDisplayDataDictionary
                ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Clear();

                int editorChoiceIndex = 0;
                foreach (TileData curEditorChoiceItemData in editorChoiceValidDataList)
                {
                    // increase serial number
                    editorChoiceIndex++;

                    // Set tile property
                    curEditorChoiceItemData.InstanceID = editorChoiceCategroy.categoryId + "-" + "0" + "-" + curEditorChoiceItemData.extra_app_id; // equal 0 indicated sectionData0
                    // Example: category "C1" and app "A" give the InstanceID "C1-0-A".
                    curEditorChoiceItemData.type = "VPATAppContentTile";
                    curEditorChoiceItemData.content_detail.row_title = editorChoiceCategroy.sectionTitle0;
                    curEditorChoiceItemData.content_detail.row_position = editorChoiceCategroy.categoryIndex;
                    curEditorChoiceItemData.content_detail.content_position = editorChoiceIndex.ToString();

                    AppsCommonLogger.Debug("itemTile.extra_app_id : " + curEditorChoiceItemData.extra_app_id);

                    // The tile's properties are set before this check, so a duplicate object is
                    // changed even though it is skipped. Lowering the counter keeps
                    // content_position gap-free. Example: ids A, B, A, C get positions 1, 2,
                    // skipped, 3.
                    if (IsDuplicated(curEditorChoiceItemData.extra_app_id))
                    {
                        AppsCommonLogger.Debug(curEditorChoiceItemData.extra_app_id + " has already added into section. no need add it again");
                        editorChoiceIndex--;
                        continue;
                    }

                    editorChoiceCategroy.sectionData0.Add(curEditorChoiceItemData);

                    //show app in EditorChoice
                    ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Add(curEditorChoiceItemData.extra_app_id, AppVisible.AppShown);

                }

                AppsCommonLogger.Debug("editorChoiceCategroy.sectionData0.Count : " + editorChoiceCategroy.sectionData0.Count);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug(ex.ToString() ?? "");
            }
        }

        /// <summary>
        /// Linear scan of sectionData0 as built so far in the current update, so only earlier tiles
        /// from the same call can match.
        /// </summary>
        private bool IsDuplicated(string appId)
        {
            foreach (TileData curTile in editorChoiceCategroy.sectionData0)
            {
                if (curTile.extra_app_id == appId)
                {
                    // has found the same appId
                    AppsCommonLogger.Error("Already add this app in sectionData,  don't need add again, appid");
                    return true;
                }
            }
            return false;
        }
    }
}
