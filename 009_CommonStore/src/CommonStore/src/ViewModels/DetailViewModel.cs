/*
 * Loads and holds the data for one app's detail page. Fetch resets the shared DetailModel and both
 * validity flags, subscribes to mediator events, and requests detail and in-app purchase data from
 * the server. OnParse and OnParseIap receive the responses and fill the model. Parse copies JSON
 * fields into the model by reflection, derives sizes, the age rating, the user rating and the
 * screenshot items, and then DataReady publishes the lists and triggers EVENT_SHOW_DETAIL. Button
 * texts are computed on demand from install state and device type, and Clear unsubscribes and
 * drops all state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class DetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Id passed to the most recent Fetch. FetchIap compares against it, so an IAP request for
        /// any other id is silently skipped.
        /// </summary>
        private string appId = "";
        /// <summary>
        /// A fresh instance is created on each Fetch, and Clear sets it to null. The event handlers
        /// test for null before writing, so responses that arrive after Clear are ignored.
        /// </summary>
        public DetailModel model;
        /// <summary>
        /// Filled from the raw relatedApps JSON of each app entry in Parse and emptied by Clear.
        /// </summary>
        private ListItemCollection relatedAppsCollection = new ListItemCollection("RELATEDAPPS", "RELATEDAPPS");
        /// <summary>
        /// Emptied at the start of each Parse and filled with one thumbnail item per non-empty
        /// screenshot field.
        /// </summary>
        public ListItemCollection ScreenshotCollection = new ListItemCollection("SCREENSHOT", null);

        private List<List<object>> detailDataList_Screen;
        private List<List<object>> detailDataList_Related;
        private string installBtnText = "";
        private string addToHomeBtnText = "";
        private string detailAppSizeText = "";

        /// <summary>
        /// Fetch resets both flags to false. Parse sets the first after a non-empty apps list, and
        /// OnParseIap sets the second only for an ok response that has a dpi block.
        /// </summary>
        private bool bDetailValid = false;
        private bool bIapValid = false;

        public string AppID
        {
            get
            {
                return this.appId;
            }
        }

        public bool DataValid
        {
            get
            {
                // True only after both the detail response and the IAP response have parsed
                // successfully for the current fetch.
                return bDetailValid && bIapValid;
            }
        }

        public List<List<object>> DataList_Screen
        {
            get { return detailDataList_Screen; }
            set { SetProperty(ref detailDataList_Screen, value); }
        }

        public List<List<object>> DataList_Related
        {
            get { return detailDataList_Related; }
            set { SetProperty(ref detailDataList_Related, value); }
        }

        public string InstallBtnText
        {
            get { return installBtnText; }
            set
            {
                SetProperty(ref installBtnText, value);
            }
        }

        public string DetailAppSizeText
        {
            get { return detailAppSizeText; }
            set
            {
                SetProperty(ref detailAppSizeText, value);
            }
        }

        public string AddToHomeBtnText
        {
            get { return addToHomeBtnText; }
            set
            {
                SetProperty(ref addToHomeBtnText, value);
            }
        }

        /// <summary>
        /// The two lists start empty rather than null, so Clear can call Clear on them even if no
        /// data ever arrived.
        /// </summary>
        public DetailViewModel(IBaseView view)
          : base(view)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            detailDataList_Screen = new List<List<object>>();
            detailDataList_Related = new List<List<object>>();
        }

        public void AddEventListener()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Removing first means a repeated call, such as each Fetch, does not add a handler
            // that an earlier call already added.
            RemoveEventListener();
            EventMediator.On("EVENT_DETAIL_DATA_READY", OnParse);
            EventMediator.On("EVENT_IAP_DATA_READY", OnParseIap);
            EventMediator.On("EVENT_APP_INSTALL_UNINSTALL", UpdateDetailAppSizeText);
        }

        /// <summary>
        /// Registered separately from AddEventListener, but RemoveEventListener also removes it.
        /// </summary>
        public void AddGradePointListener()
        {
            EventMediator.On("EVENT_GRADE_POINT_RESULT_READY", OnParseGradePoint);
        }

        public void RemoveEventListener()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Remove("EVENT_DETAIL_DATA_READY", OnParse);
            EventMediator.Remove("EVENT_IAP_DATA_READY", OnParseIap);
            EventMediator.Remove("EVENT_APP_INSTALL_UNINSTALL", UpdateDetailAppSizeText);
            EventMediator.Remove("EVENT_GRADE_POINT_RESULT_READY", OnParseGradePoint);
        }

        public int Fetch(string appId)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // State is reset and listeners are attached before the requests go out, so the
            // responses write into the new model with both flags starting false.
            this.appId = appId;
            model = new DetailModel();
            bDetailValid = false;
            bIapValid = false;
            AddEventListener();
            ServerAPI.GetInstance().GetDetailData(appId);
            FetchIap(appId);
            // Always returns 0; the results arrive later through the event handlers.
            return 0;
        }

        public int FetchIap(string appId)
        {
            // Ids other than the one stored by Fetch send no request, and the method still returns
            // 0.
            if (appId == this.appId)
            {
                ServerAPI.GetInstance().GetAppIAP(appId);
            }
            return 0;
        }

        public void CancelFetch()
        {
            // Cancels the server requests tagged with the detail view type.
            ServerAPI.GetInstance().CancelRequest(CommonDefines.ViewType.eDetailView);
        }

        public void OnParse(object o)
        {
            AppsLogger.Log("[DetailViewModel]OnParse", AppsLogger.LogLevel.LOG_ERROR);
            if (o == null)
            {
                AppsLogger.Log("[DetailViewModel]object is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            // A payload that is not JsonData becomes null here, and Parse then returns without
            // touching the model.
            JsonData data = o as JsonData;

            Parse(data);
        }

        public void OnParseIap(object o)
        {
            if (o == null || model == null)
            {
                AppsLogger.Log("object is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            // Defaults are set before parsing. A non-ok or failed response therefore leaves the
            // model as "no IAP, zero products" instead of keeping earlier values.
            model.IapSupport = "false";
            model.IapTotalCount = "0";
            model.IapProductDetails.Clear();

            try
            {

                JsonData jsonObj = o as JsonData;
                AppsLogger.Log("OnParseIap", AppsLogger.LogLevel.LOG_ERROR);
                if (jsonObj != null)
                {
                    // A missing key or a bad value throws inside the try and is only logged. In
                    // that case bIapValid stays false and DataValid remains false.
                    if (jsonObj["data"]["rsp"]["stat"].ToString() == "ok")
                    {
                        if (jsonObj["data"]["rsp"]["dpi"] != null)
                        {
                            JsonData jsonObj_iap = jsonObj["data"]["rsp"]["dpi"];

                            AppsLogger.Log("iapSupport = " + jsonObj_iap["iapSupport"].ToString(), AppsLogger.LogLevel.LOG_ERROR);
                            model.IapSupport = jsonObj_iap["iapSupport"].ToString();

                            // Any value other than the exact string "false" counts as supported
                            // and raises EVENT_DETAIL_IAP_CHANGE. For example, "true" or "" both
                            // trigger it.
                            if (model.IapSupport != "false")
                            {
                                AppsLogger.Log("iapSupport changed", AppsLogger.LogLevel.LOG_ERROR);
                                EventMediator.Trigger("EVENT_DETAIL_IAP_CHANGE", null);
                            }

                            AppsLogger.Log("iapTotalCount = " + jsonObj_iap["iapTotalCount"].ToString(), AppsLogger.LogLevel.LOG_ERROR);
                            model.IapTotalCount = jsonObj_iap["iapTotalCount"].ToString();

                            foreach (JsonData data in jsonObj_iap["iapProductDetails"])
                            {
                                AppsLogger.Log("item = " + data.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                                IapItem item = new IapItem();

                                item.productName = data["productName"].ToString();
                                item.productCurrencyCode = data["productCurrencyCode"].ToString();
                                item.productPrice = data["productPrice"].ToString();

                                model.IapProductDetails.Add(item);
                            }

                            bIapValid = true;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnParseIap exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }


        }

        /// <summary>
        /// Handles the reply to a grade-point submission. Only a stat of "ok" raises
        /// EVENT_UPDATE_GRADE_POINT; any other reply, or an exception, is just logged.
        /// </summary>
        private void OnParseGradePoint(object o)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (o == null || model == null)
            {
                AppsLogger.Log("object is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            try
            {
                JsonData jsonObj = o as JsonData;
                AppsLogger.Log("jsonObj : " + jsonObj, AppsLogger.LogLevel.LOG_ERROR);
                if (jsonObj != null && jsonObj["data"]["rsp"]["stat"].ToString() == "ok")
                {
                    EventMediator.Trigger("EVENT_UPDATE_GRADE_POINT", null);
                }
                else
                {
                    AppsLogger.Log("Failed to send grade point.", AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnParseIap exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Picks the installed or uninstalled size by the app's current install state and refreshes
        /// device memory. It then builds "&lt;size label&gt;: &lt;app size&gt; (&lt;available
        /// label&gt; &lt;free memory&gt;)", where both labels come from string resources. It needs
        /// model.id to be set, so it is reached only after FillInDetailModel or through
        /// UpdateDetailAppSizeText's null check.
        /// </summary>
        private void SetDetailAppSizeText()
        {
            if (WasWrapper.IsInstalledApp(model.id))
                model.size = model.installedSize;
            else
                model.size = model.uninstalledSize;
            DeviceInfo.Instance.UpdateMemoryInfo();
            string availMem = ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());
            StringBuilder stringBuilder = new StringBuilder("");
            // Assigning through the property raises a change notification via SetProperty, so a
            // bound view updates.
            DetailAppSizeText = stringBuilder.Clear().Append(StoreResources.GetText("COM_BDP_SID_HTS_SPKR_SIZE_TEXT")).Append(": ").Append(ConvertFunction.FormatSize(model.size)).Append(" (").Append(StoreResources.GetText("COM_TV_SID_AVAILABLE_UPPER")).Append(" ").Append(availMem).Append(")").ToString();
            AppsLogger.Log("DetailAppSizeText:" + DetailAppSizeText, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Runs when EVENT_DETAIL_DATA_READY fires. A null apps field shows the server error popup,
        /// and an empty apps array shows the not-supported popup. Both cases return with
        /// bDetailValid still false and without raising EVENT_SHOW_DETAIL.
        /// </summary>
        private void Parse(JsonData jsonObject)
        {
            if (model == null || jsonObject == null)
            {
                AppsLogger.Log("mode||jsonObject == null!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            AppsLogger.Log("parse" + jsonObject.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            JsonData jsonObjApps = jsonObject["data"]["rsp"]["apps"];
            if (jsonObjApps == null)
            {
                AppsLogger.Log("No useful app info. Show error popup.", AppsLogger.LogLevel.LOG_ERROR);
                CommonOperation.ShowSeverErrorMsgBox("");
                return;
            }

            if (jsonObjApps.Count == 0)
            {
                AppsLogger.Log("apps field is blank, It means this app is not supported.", AppsLogger.LogLevel.LOG_ERROR);
                CommonOperation.ShowAppNotSupportMsgBox("");
                return;
            }

            // Cleared once before the loop. Screenshots therefore accumulate across app entries,
            // while model fields and related apps are overwritten by each entry, so the last entry
            // wins.
            ScreenshotCollection.Clear();
            foreach (JsonData jsonitem in jsonObjApps)
            {
                // Trims whitespace just inside every double-quoted string of the serialized item,
                // keys and values alike. For example, {" id ":" abc "} becomes {"id":"abc"}.
                string objStr = Regex.Replace(jsonitem.ToString(), @"""\s*(.*?)\s*""", @"""$1""");
                FillInDetailModel(objStr);

                // Both sizes are kept. SetDetailAppSizeText can then switch between them when the
                // app is installed or removed without parsing again.
                model.uninstalledSize = ConvertFunction.CalcAppSize(model.fileSize, model.fileDecompSize, model.fileExtension, false);
                model.installedSize = ConvertFunction.CalcAppSize(model.fileSize, model.fileDecompSize, model.fileExtension, true);
                SetDetailAppSizeText();

                // An age rating of "0" becomes the localized all-ages text, and any other value
                // gets a plus sign; for example, "12" becomes "12+".
                if (model.rated == "0")
                    model.rated = StoreResources.GetText("COM_SID_ALL_AGES");
                else
                    model.rated += "+";

                // Must run after FillInDetailModel, because it reads model.id and overwrites the
                // userRating that reflection just set.
                UpdateRating();

                // Empty screenshot fields are skipped. Each entry thus adds zero to four
                // thumbnails, in the order 1 to 4.
                if (model.screenshot1.Length > 0)
                {
                    ListItemModel itemModel = new ListItemModel();
                    itemModel.Thumbnail = model.screenshot1;
                    ScreenshotCollection.AddModel(itemModel);
                }

                if (model.screenshot2.Length > 0)
                {
                    ListItemModel itemModel = new ListItemModel();
                    itemModel.Thumbnail = model.screenshot2;
                    ScreenshotCollection.AddModel(itemModel);
                }

                if (model.screenshot3.Length > 0)
                {
                    ListItemModel itemModel = new ListItemModel();
                    itemModel.Thumbnail = model.screenshot3;
                    ScreenshotCollection.AddModel(itemModel);
                }

                if (model.screenshot4.Length > 0)
                {
                    ListItemModel itemModel = new ListItemModel();
                    itemModel.Thumbnail = model.screenshot4;
                    ScreenshotCollection.AddModel(itemModel);
                }

                // The raw relatedApps JSON goes to the collection. This is separate from the
                // RelatedApps list that FillInDetailModel stores on the model.
                if (jsonitem["relatedApps"] != null)
                {
                    JsonData relatedAppsJson = jsonitem["relatedApps"];
                    relatedAppsCollection.SetCollection(relatedAppsJson);
                }
            }
            // Reached only when the apps array had at least one entry. DataReady then publishes
            // the lists and shows the page.
            bDetailValid = true;
            DataReady();
        }

        /// <summary>
        /// Walks every public property of the model's runtime type and fills it by its own name
        /// from the JSON. privileges and relatedApps are rebuilt as typed lists. The three IAP
        /// properties are left alone, so values from OnParseIap survive a detail response. Every
        /// other property receives the JSON value's string form, or "" when the key is absent or
        /// null.
        /// </summary>
        private void FillInDetailModel(string objStr)
        {
            JsonData jsonObject = JsonMapper.ToObject(objStr);
            Type modelType = model.GetType();
            PropertyInfo[] modelProperties = modelType.GetTypeInfo().GetProperties();

            foreach (PropertyInfo property in modelProperties)
            {
                object value = property.GetValue(model, null);
                string keyStr = property.Name;
                AppsLogger.Log("detailmodel's property name = " + keyStr, AppsLogger.LogLevel.LOG_ERROR);

                if (keyStr.Equals("privileges"))
                {
                    IList<Privileges> privilegeslist = new List<Privileges>();
                    if (jsonObject != null)
                    {
                        foreach (JsonData item in jsonObject[keyStr])
                        {
                            Privileges privileges = new Privileges();
                            // Privilege entries without a name are dropped, so the list can be
                            // shorter than the JSON array.
                            if (item["name"] != null)
                            {
                                privileges.name = item["name"].ToString();
                                privilegeslist.Add(privileges);
                            }
                        }
                    }
                    property.SetValue(model, privilegeslist, null);
                }
                else if (keyStr.Equals("relatedApps"))
                {
                    IList<RelatedApps> relatedAppslist = new List<RelatedApps>();
                    if (jsonObject != null)
                    {
                        // Every related-app entry is added even when all six fields are missing;
                        // absent fields keep RelatedApps' defaults.
                        foreach (JsonData item in jsonObject[keyStr])
                        {
                            RelatedApps relatedApps = new RelatedApps();
                            if (item["icon_r"] != null)
                            {
                                relatedApps.icon_r = item["icon_r"].ToString();
                            }
                            if (item["icon"] != null)
                            {
                                relatedApps.icon = item["icon"].ToString();
                            }
                            if (item["id"] != null)
                            {
                                relatedApps.id = item["id"].ToString();
                            }
                            if (item["title"] != null)
                            {
                                relatedApps.title = item["title"].ToString();
                            }
                            if (item["titleLang"] != null)
                            {
                                relatedApps.titleLang = item["titleLang"].ToString();
                            }
                            if (item["version"] != null)
                            {
                                relatedApps.version = item["version"].ToString();
                            }

                            relatedAppslist.Add(relatedApps);
                        }
                    }
                    property.SetValue(model, relatedAppslist, null);

                }
                else if (keyStr.Equals("IapSupport") || keyStr.Equals("IapTotalCount") || keyStr.Equals("IapProductDetails"))
                {
                    //IAP related data is should not parse here. It should parse in OnParseIap
                }
                else
                {
                    string valueStr = "";
                    // The ContainsKey check keeps a missing key from being indexed. Absent and
                    // null values both end up as "", which overwrites whatever the property held
                    // before.
                    if (jsonObject != null && jsonObject.ContainsKey(keyStr))
                    {
                        if (jsonObject[keyStr] != null)
                        {
                            valueStr = jsonObject[keyStr].ToString();
                        }
                    }

                    property.SetValue(model, valueStr, null);
                    AppsLogger.Log("after set value, the value = " + property.GetValue(model, null), AppsLogger.LogLevel.LOG_ERROR);
                }
            }
        }

        /// <summary>
        /// The lists are assigned first, raising change notifications, and only then is
        /// EVENT_SHOW_DETAIL triggered, so the view finds them already filled.
        /// </summary>
        private void DataReady()
        {
            DataList_Screen = GetDataListOfScreenShot();
            DataList_Related = GetDataListOfRelatedApp();
            EventMediator.Trigger("EVENT_SHOW_DETAIL", null);
        }

        /// <summary>
        /// Returns a combined list whose first row is always the screenshots, even when empty. The
        /// related-apps row is added only when non-empty, so the result has one or two rows.
        /// </summary>
        public List<List<object>> GetDataList()
        {
            AppsLogger.Log("getDataList", AppsLogger.LogLevel.LOG_ERROR);
            List<object> screenshotList = new List<object>();
            List<object> relatedAppList = new List<object>();
            foreach (ListItemModel m in ScreenshotCollection.GetDataList())
            {
                AppsLogger.Log("getDataList screenshot " + m.Thumbnail, AppsLogger.LogLevel.LOG_ERROR);
                screenshotList.Add((object)m);
            }
            foreach (ListItemModel m in relatedAppsCollection.GetDataList())
            {
                AppsLogger.Log("getDataList title : " + m.MainText, AppsLogger.LogLevel.LOG_ERROR);
                relatedAppList.Add((object)m);
            }


            List<List<object>> collection = new List<List<object>>();
            collection.Add(screenshotList);
            if (relatedAppList.Count > 0)
            {
                collection.Add(relatedAppList);
            }
            return collection;
        }

        /// <summary>
        /// Always returns exactly one row, which may be empty.
        /// </summary>
        public List<List<object>> GetDataListOfScreenShot()
        {
            AppsLogger.Log("GetDataListOfScreenShot", AppsLogger.LogLevel.LOG_ERROR);
            List<object> screenshotList = new List<object>();
            foreach (ListItemModel m in ScreenshotCollection.GetDataList())
            {
                AppsLogger.Log("getDataList screenshot " + m.Thumbnail, AppsLogger.LogLevel.LOG_ERROR);
                screenshotList.Add((object)m);
            }

            return new List<List<object>>() { screenshotList };
        }

        /// <summary>
        /// Returns zero rows when there are no related apps, otherwise one row.
        /// </summary>
        public List<List<object>> GetDataListOfRelatedApp()
        {
            AppsLogger.Log("GetDataListOfRelatedApp", AppsLogger.LogLevel.LOG_ERROR);
            List<object> relatedAppList = new List<object>();
            foreach (ListItemModel m in relatedAppsCollection.GetDataList())
            {
                AppsLogger.Log("getDataList title : " + m.MainText, AppsLogger.LogLevel.LOG_ERROR);
                relatedAppList.Add((object)m);
            }


            List<List<object>> collection = new List<List<object>>();
            if (relatedAppList.Count > 0)
            {
                collection.Add(relatedAppList);
            }
            return collection;
        }

        /// <summary>
        /// Sets the localized button text and returns its resource key. An install in progress
        /// gives Cancel. An installed app gives Run, except a beta-test app whose beta version is
        /// not installed, which gives Install. Anything else gives Install. A null model passes a
        /// null id to the install checks.
        /// </summary>
        public string UpdateInstallBtnText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            string appId = model?.id;

            string stringID = "";

            if (WasWrapper.IsInstallingApp(appId))
            {
                InstallBtnText = StoreResources.GetText("COM_SID_CANCEL");
                stringID = "COM_SID_CANCEL";
            }
            else if (WasWrapper.IsInstalledApp(appId))
            {
                // Both conditions are needed: the app must be a beta-test app and its beta version
                // must be missing for the installed app to show Install instead of Run.
                if (BetaTestDataManager.Instance.IsBetaTestApp(appId) && !BetaTestDataManager.Instance.IsBetaVersionInstalled(appId))
                {
                    AppsLogger.Log("This is BetaTest app but installed normal version,  need change to install for install beta test version", AppsLogger.LogLevel.LOG_ERROR);
                    InstallBtnText = StoreResources.GetText("COM_SID_INSTALL");
                    stringID = "COM_SID_INSTALL";
                }
                else
                {
                    InstallBtnText = StoreResources.GetText("COM_TV_OPEN_M_START_KR_RUN");
                    stringID = "COM_TV_OPEN_M_START_KR_RUN";
                }
            }
            else
            {
                InstallBtnText = StoreResources.GetText("COM_SID_INSTALL");
                stringID = "COM_SID_INSTALL";
            }

            return stringID;
        }

        /// <summary>
        /// First sets the default label for the device type: wall, LFD flip, other LFD, or standard
        /// TV. It returns false in hotel mode, with no model, or for a built-in app, leaving that
        /// label. Otherwise it asks CommonOperation whether adding is possible and switches to the
        /// "added" label when it is not. LFD models use the same text in both branches.
        /// </summary>
        public bool UpdateAddToHomeBtnText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (CommonStatusFunction.IsTheWallSupport())
            {
                AddToHomeBtnText = StoreResources.GetText("WALL_SID_ADD_TO_HOME");
            }
            else if (CommonStatusFunction.IsLFDModel())
            {
                if (CommonStatusFunction.IsFlipProduct())
                {
                    AddToHomeBtnText = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                }
                else
                {
                    AddToHomeBtnText = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                }
            }
            else
            {
                AddToHomeBtnText = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
            }

            // Short-circuit order matters here: the model null check comes before model.id is read
            // for the built-in lookup.
            if (DeviceInfo.Instance.IsHotelMode || model == null || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.id))
            {
                return false;
            }
            bool isAvailable;
            bool isShortcut;
            CommonOperation.IsAvailableAddToHome(model.id, out isAvailable, out isShortcut);
            AppsLogger.Log("isAvailable : " + isAvailable.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (!isAvailable)
            {
                if (CommonStatusFunction.IsTheWallSupport())
                {
                    AddToHomeBtnText = StoreResources.GetText("WALL_SID_ADDED_HOME");
                }
                else if (CommonStatusFunction.IsLFDModel())
                {
                    if (CommonStatusFunction.IsFlipProduct())
                    {
                        AddToHomeBtnText = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                    }
                    else
                    {
                        AddToHomeBtnText = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                    }
                }
                else
                {
                    AddToHomeBtnText = StoreResources.GetText("COM_TV_SID_ADDED_HOME");
                }
            }

            return isAvailable;
        }

        /// <summary>
        /// The optional parameter lets this serve as the EVENT_APP_INSTALL_UNINSTALL handler and
        /// also be called directly. It recomputes the size text after the install state changes.
        /// </summary>
        public void UpdateDetailAppSizeText(object obj = null)
        {
            AppsLogger.Log("UpdateDetailAppSizeText", AppsLogger.LogLevel.LOG_ERROR);
            if (model == null)
            {
                AppsLogger.Log("model == null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            SetDetailAppSizeText();
        }

        /// <summary>
        /// Unsubscribes before nulling the model, so handlers do not run for late responses. The
        /// published lists are emptied in place, which does not go through SetProperty.
        /// </summary>
        public void Clear()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RemoveEventListener();
            model = null;
            relatedAppsCollection.Clear();
            ScreenshotCollection.Clear();
            DataList_Screen.Clear();
            DataList_Related.Clear();
        }

        /// <summary>
        /// Clamps the stored user rating into the range 0 to 5 as a string. For example, a rating
        /// of 7 gives "5", a rating of 3 gives "3", and a rating of 0, a missing rating, a missing
        /// JSON object or an app that is not installed gives "0".
        /// </summary>
        public void UpdateRating()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (WasWrapper.IsInstalledApp(model.id))
            {
                JsonData userRatingJson = WasWrapper.GetAppRating(model.id);

                if (userRatingJson != null)
                {
                    if (userRatingJson["rating"] != null && (int)userRatingJson["rating"] > 0)
                    {
                        if ((int)userRatingJson["rating"] > 5)
                        {
                            model.userRating = "5";
                        }
                        else
                        {
                            model.userRating = userRatingJson["rating"].ToString();
                        }
                    }
                    else
                    {
                        model.userRating = "0";
                    }
                }
                else
                {
                    model.userRating = "0";
                }
            }
            else
            {
                model.userRating = "0";
            }

            AppsLogger.Log("userRating:" + model.userRating, AppsLogger.LogLevel.LOG_ERROR);
        }
    }
}
