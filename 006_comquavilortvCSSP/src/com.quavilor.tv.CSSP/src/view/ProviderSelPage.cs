/*
 * Drives a setup-wizard page where the user picks a TV service provider from a server-supplied
 * lineup list that is filtered for the current source. Create runs CheckToSkip, which works
 * through source, common, recommendation and server-data checks and may store a provider and skip
 * the page. Show then does one of three things: it schedules an automatic switch, builds the page
 * at once, or requests the lineup and builds the page in ProviderListRequestCB. Update rebuilds
 * the list from the filter result, preselects the entry that matches the primary settings and
 * fills the zip code and city boxes. Key, click and focus events feed selectedIdx into
 * SelectConfig and ProcessNextStep, which record the outcome and switch pages, and Hide tears the
 * view down and unhooks the list events.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.ServiceProvider;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Uix.Tts;
using static Tizen.TV.FLUX.Component.ListBase;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Filter;
using CSServiceProvider.Recommender;
using CSServiceProvider.Model;
using CSServiceProvider;

namespace CSServiceProvider
{
    // ----------  ProviderSelPage -------------
    public class ProviderSelPage : FluxBasePage
    {
        /// <summary>
        /// Filtered lineup set by CheckServerData or ProviderListRequestCB. SelectConfig and
        /// ProcessNextStep check selection bounds against it. The code treats its last two entries
        /// as something other than real providers, so a count of 3 means one provider.
        /// </summary>
        private List<LineupInfo> lineupList = new List<LineupInfo>();
        /// <summary>
        /// Created anew by CreateListV on each full CreatePage; Hide unhooks its events and removes
        /// it from the body.
        /// </summary>
        private ListV providerlistV = null;
        /// <summary>
        /// Index of the selected tile, or -1 for none. SetSelectedStatus(false) resets it to -1,
        /// and CheckServerData, CheckRestoreData or UpdateProviderListItem may set it.
        /// </summary>
        private int selectedIdx = -1;
        /// <summary>
        /// Last focused list index; Update moves focus here, and a focus event with no current item
        /// keeps the previous value.
        /// </summary>
        private int focusedIdx = 0;
        private TextBox zipcodeTextBox = null;
        private TextBox citynameTextBox = null;
        private ListVBridge<SingleLineTextItemData, ProviderListTile> listBridge = null;
        /// <summary>
        /// Set by the OOBE restart branches of CheckCommonCondition and consumed once by
        /// CheckServerData. That call then returns InvalidStatus, so Show requests a fresh lineup.
        /// </summary>
        private bool bIsOobeRestart = false;
        private bool bIsZipCodePageShown = false;
        /// <summary>
        /// True until the first focus event plays the full page introduction; Create and Hide set
        /// it back to true.
        /// </summary>
        private bool bIsFirstEnter = true;

        /// <summary>
        /// Always builds the title area, but builds the zip code box, city box and provider list
        /// only when isCreateBodyPart is true. ProviderListRequestCB passes false after a failed
        /// request, so only the title is built then.
        /// </summary>
        public void CreatePage(bool isCreateBodyPart = true)
        {
            Log.Start();

            CreateTemplate(new TemplateParam("StackUp1", 10, 34, 56));
            this.RenderTitleArea(CSSPTextResources.TextResources.Resources.TV_SID_OOBE_SET_YOUR_SERVICE_PROVIDER, CSSPTextResources.TextResources.Resources.TV_SID_SETUP_SERVICE_PROVIDER_EXPERIENCE_SERVICE, "");

            if (isCreateBodyPart)
            {
                Layout body_layout = template.GetAreaLayout("BODY");

                if (body_layout != null)
                {
                    // zipCode 
                    zipcodeTextBox = ProviderSelPageUtil.CreateZipCodeTextBox(ref body_layout);

                    // cityName
                    citynameTextBox = ProviderSelPageUtil.CreateCityNameTextBox(ref body_layout);

                    // Must run before the Add below, since it creates the providerlistV instance
                    // that is added to the body.
                    CreateListV();

                    body_layout.Add(providerlistV);

                    body_layout.UpdateLayout();
                    template.Update();
                }
            }
        }

        /// <summary>
        /// Fills the second subtitle from the service list in the configuration response. A null
        /// configuration also passes the check, because null differs from an empty string, and the
        /// format then receives a null argument.
        /// </summary>
        private void SetServicestr()
        {
            Log.Start();

            ConfigurationResponse config = ApiRequest.Instance.GetConfigurationResp();

            if (config?.sp_config.service_list != String.Empty)
            {
                string servicestr = CSSPTextResources.TextResources.Resources.TV_SID_MIX_SERVICES_PROVIDED;
                servicestr = string.Format(servicestr, config?.sp_config.service_list);
                SetSubtitle2Text(servicestr);
            }
        }

        private void UpdateDynamicText()
        {
            try
            {
                Log.Start();

                // The current settings decide both the subtitle wording and which location text is
                // shown.
                SettingViewInfo info = CommonData.curSettingViewInfo;
                Log.All(JObject.Parse(JsonConvert.SerializeObject(info)).ToString());
                // Any popup method other than second_yes, including a null info, gets the
                // experience subtitle plus the service list line. second_yes gets only the
                // select-provider subtitle.
                if (info?.strPopupMethod != "second_yes")
                {
                    SetSubtitleText(CSSPTextResources.TextResources.Resources.TV_SID_SETUP_SERVICE_PROVIDER_EXPERIENCE_SERVICE);
                    SetServicestr();
                }
                else
                {
                    SetSubtitleText(CSSPTextResources.TextResources.Resources.TV_SID_SELECT_SERVICE_PROVIDER_LIST);
                }

                // A null zip code also enters this branch, since only the empty string is
                // excluded.
                if (info != null && info.strCityZipCode != string.Empty)
                {
                    // For KR only the city name is shown. Elsewhere the zip code is shown, and the
                    // city name is written only when it differs. For example, zip 10001 with city
                    // 10001 leaves the city box unchanged.
                    if (VconfUtil.GetCountryCodeFromTermsPage() == "KR")
                    {
                        citynameTextBox.Text = info.strCityName;
                    }
                    else
                    {
                        zipcodeTextBox.Text = info.strCityZipCode;
                        if (info.strCityZipCode != info.strCityName)
                        {
                            citynameTextBox.Text = info.strCityName;
                        }
                    }
                }
                else // no zipcode
                {
                    // Without a zip code, the all-locations flag puts the all-locations text in
                    // the zip box; otherwise both boxes are cleared.
                    if (true == info?.bAllLocSelected)
                    {
                        zipcodeTextBox.Text = CSSPTextResources.TextResources.Resources.TV_SID_ALL_LOCATIONS;
                        citynameTextBox.Text = "";
                    }
                    else
                    {
                        zipcodeTextBox.Text = "";
                        citynameTextBox.Text = "";
                    }
                }
                template?.Update();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        /// <summary>
        /// Creates a fresh list view with fixed unit sizes and hooks its key, list and item-click
        /// events; Hide removes these same three handlers. Exceptions are only logged.
        /// </summary>
        public void CreateListV()
        {
            Log.Start();

            try
            {
                providerlistV = new ListV("P_ListV_01")
                {
                    Name = "providerlistV",
                    UnitSize = new UnitSize(125, 40),
                    MaximumUnitSize = new UnitSize(125, 80),
                    MinimumUnitSize = new UnitSize(125, 40),
                    BackgroundColor = Tizen.NUI.Color.Transparent,
                    PressFeedbackEnabled = true,
                    BounceBackWithFocusMovementEnabled = true,
                    ItemDividerGap = 0,
                    ScrollbarGap = 7,
                    Padding = new Tizen.NUI.Extents(8, 0, 3, 3),
                };
                // Height follows the items, so the list grows with the number of providers shown.
                providerlistV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                providerlistV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                providerlistV.ExpandingClippingArea = new ClippingArea()
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Tizen.NUI.Extents(2, 2, 0, 0)
                };

                providerlistV.KeyEvent += OnListVKeyEvent;
                providerlistV.ListEvent += OnListVEvent;
                providerlistV.ItemClickEvent += OnListVItemClickEvent;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the list bridge from a fresh filter result and chooses the preselected index.
        /// Each lineup becomes one text item showing its display name. selectedIdx becomes the
        /// first index whose display name and headend city equal the primary settings, provided the
        /// primary and current settings share a source type. A null result gives an empty list,
        /// because comparing against a null count ends the loop at once.
        /// </summary>
        public void UpdateProviderListItem()
        {
            try
            {
                Log.Start();
                var tempLineupList = CSServiceProvider.Filter.Filter.Instance.GetFilterResult();

                var splItemList = new List<SingleLineTextItemData>();
                SettingViewInfo primarySetInfo = CommonData.primarySettingViewInfo;
                SettingViewInfo curSetInfo = CommonData.curSettingViewInfo;
                // Reset first so that an earlier selection cannot survive when no entry matches.
                selectedIdx = -1;
                focusedIdx = 0;

                for (int i = 0; i < tempLineupList?.Count; i++)
                {
                    // Only the first match is kept; later items with the same name and city are
                    // not selected.
                    if (selectedIdx < 0)
                    {
                        if ((primarySetInfo?.eTvSourceType == curSetInfo?.eTvSourceType) &&
                            (tempLineupList[i].deviceDisplayName == primarySetInfo?.strProviderName) &&
                            (tempLineupList[i].headendCity == primarySetInfo?.strHeadEndCity))
                        {
                            selectedIdx = i;
                        }
                    }
                    SingleLineTextItemData spItemData = new SingleLineTextItemData(tempLineupList[i].deviceDisplayName, false);
                    splItemList.Add(spItemData);
                }

                listBridge = new ListVBridge<SingleLineTextItemData, ProviderListTile>(splItemList);
                providerlistV.SetBridge(listBridge);
                providerlistV.UpdateLayout();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Marks or unmarks both the tile view and the bound data item at selectedIdx in group 0,
        /// and only when the bridge says the index is valid. Marking assigns false and then true,
        /// so the final assignment is always a change from false even if the item was already
        /// selected. Unmarking also sets selectedIdx to -1, which is why OnListVItemClickEvent
        /// assigns the new index only after calling it.
        /// </summary>
        private void SetSelectedStatus(bool bIsSelected)//tile
        {
            Log.Err($"bIsSelected = {bIsSelected},focusedIdx={focusedIdx},selectedIdx={selectedIdx}");
            if (bIsSelected)
            {
                if (listBridge.IsValidItemIndex(0, selectedIdx))
                {
                    // The view can be null when the tile is not loaded, so the data item is
                    // updated separately as well.
                    TextTileSingleLine tile = providerlistV.GetLoadedItemView(0, selectedIdx) as TextTileSingleLine;
                    if (tile != null)
                    {
                        tile.Selected = false;
                        tile.Selected = true;
                    }

                    SingleLineTextItemData data = listBridge.GetData(0, selectedIdx);
                    if (data != null)
                    {
                        data.isSelected = false;
                        data.isSelected = true;
                    }
                }
            }
            else
            {
                if (listBridge.IsValidItemIndex(0, selectedIdx))
                {
                    TextTileSingleLine tile = providerlistV.GetLoadedItemView(0, selectedIdx) as TextTileSingleLine;
                    if (tile != null)
                    {
                        tile.Selected = false;
                    }

                    SingleLineTextItemData data = listBridge.GetData(0, selectedIdx);
                    if (data != null)
                    {
                        data.isSelected = false;
                    }

                    selectedIdx = -1;
                }
            }
        }

        /// <summary>
        /// On key down, Back or Left goes to the previous page and Right confirms the current
        /// selection through SelectConfig. Handled keys return true; other keys, key-up states and
        /// exceptions return false.
        /// </summary>
        private bool OnListVKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Log.Start();

            try
            {
                Log.Err($"KeyPressedName: {e.Key.KeyPressedName},State: {e.Key.State}");
                if (e.Key.State == Tizen.NUI.Key.StateType.Down)
                {
                    // Back, Left and Right are compared after this mapping, not against the raw
                    // key name.
                    string strKeyName = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                    if (strKeyName == "XF86Back" || strKeyName == "Left")
                    {
                        SwitchPage("ProviderSelPage", NextStepType.NEXT_STEP_BACK);
                        return true;
                    }
                    else if (strKeyName == "Right")
                    {
                        SelectConfig();
                        return true;
                    }
                }
            }
            catch (Exception e1)
            {
                Log.All(e1.ToString());
            }
            return false;
        }

        /// <summary>
        /// Clicked and selected events are only logged. Focus events update focusedIdx, speak text
        /// and reapply the selected mark.
        /// </summary>
        private void OnListVEvent(object sender, ListEventArgs e)
        {
            try
            {
                Log.Start();

                var listv = sender as ListV;
                if (listv != null)
                {
                    Log.Err($"EventType: {e.EventType}");
                    if (e.EventType == ListEventType.DataClicked)
                    {
                        Log.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                    }
                    else if (e.EventType == ListEventType.DataSelected)
                    {
                        Log.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                    }
                    else if (e.EventType == ListEventType.DataFocused)
                    {
                        Log.Err($"preFocus itemIndex: {e.param[1]}, curFocus itemIndex: {e.param[3]}");
                        // param[3] is the newly focused index and is -1 when focus leaves the
                        // list; in that case the previous index in param[1] is kept. For example,
                        // moving off item 4 leaves focusedIdx at 4.
                        focusedIdx = (e.param[3] == -1) ? e.param[1] : e.param[3];

                        if (e.param[3] != -1)
                        {
                            // The first focus after Create or Hide speaks the whole page
                            // introduction; later moves speak only the focused provider name.
                            if (bIsFirstEnter)
                            {
                                GetFirstEnterTTS();
                                TtsUtil.Instance.Play(firstEnterTTS);
                                bIsFirstEnter = false;
                            }
                            else
                            {
                                string speakMsg = listBridge.GetData(0, e.param[3]).singleLineText;
                                TtsUtil.Instance.Play(speakMsg);
                            }
                        }
                        // Runs on every focus event, so the selected mark at selectedIdx is
                        // restored whenever focus moves.
                        SetSelectedStatus(true);
                    }
                }
            }
            catch (Exception e1)
            {
                Log.All(e1.ToString());
            }
        }

        /// <summary>
        /// A click moves the selection to the clicked item and then confirms it at once through
        /// SelectConfig.
        /// </summary>
        private void OnListVItemClickEvent(object sender, ItemClickEventArgs e)
        {
            if (e == null)
            {
                Log.Err($"e is null");
                return;
            }
            try
            {
                Log.Err($"selectedIdx = {e.ItemIndex}");
                var listv = sender as ListV;
                if (listv != null)
                {
                    // Unmarking the old item first also sets selectedIdx to -1 before the new
                    // index is assigned.
                    SetSelectedStatus(false);
                    selectedIdx = e.ItemIndex;
                    SetSelectedStatus(true);
                    SelectConfig();
                }
            }
            catch (Exception e1)
            {
                Log.All(e1.ToString());
            }
        }

        /// <summary>
        /// Backs up data when moving forward and resets the first-enter speech flag. It then
        /// removes every title, subtitle, location and list item that CreatePage and the base page
        /// placed in the template.
        /// </summary>
        public override void Hide()
        {
            Log.Start();

            try
            {
                BackupBnrData();

                bIsFirstEnter = true;

                UIUtil.RemoveTemplateItem(ref this.template, "NECK", this.titleTextBox);
                UIUtil.RemoveTemplateItem(ref this.template, "NECK", this.subtitle1TextBox);
                UIUtil.RemoveTemplateItem(ref this.template, "NECK", this.subtitle2TextBox);

                UIUtil.RemoveTemplateItem(ref this.template, "BODY", zipcodeTextBox);
                UIUtil.RemoveTemplateItem(ref this.template, "BODY", citynameTextBox);

                if (providerlistV != null)
                {
                    // Handlers are removed before the list leaves the template, so the old
                    // instance no longer calls into this page once CreateListV makes a new one.
                    providerlistV.KeyEvent -= OnListVKeyEvent;
                    providerlistV.ListEvent -= OnListVEvent;
                    providerlistV.ItemClickEvent -= OnListVItemClickEvent;

                    UIUtil.RemoveTemplateItem(ref this.template, "BODY", providerlistV);
                }

                base.Hide();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// The list is rebuilt first because UpdateProviderListItem recomputes selectedIdx, which
        /// then decides the focus target. Focus is set only when loading is not showing,
        /// bIfSetFocus is true, and the focused app is this app or the native app.
        /// </summary>
        public void Update(bool bIfSetFocus = true)
        {
            try
            {
                Log.Start();
                UpdateProviderListItem();
                UpdateDynamicText();
                template.Update();
                template.Show();
                if (selectedIdx >= 0)
                {
                    // Focus starts on the preselected provider instead of the last focused item.
                    focusedIdx = selectedIdx;
                    SetSelectedStatus(true);
                }
                if (!isLoadingShowing)
                {
                    if (bIfSetFocus == true && (UIUtil.GetFocusedAppId() == CommonData.curAppID || UIUtil.GetFocusedAppId() == CommonData.nativeAppID))
                    {
                        providerlistV.SetFocusTo(0, focusedIdx);
                    }
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// A second Show while the page is showing only refreshes it. Otherwise pageSupport from
        /// CheckToSkip picks the path. NotSupported tells the wizard and switches away after a
        /// one-second timer. Supported builds the page from data already held. Any other value
        /// requests the lineup and builds the page in ProviderListRequestCB.
        /// </summary>
        public override void Show()
        {
            if (bIsPageShowing == true)
            {
                Log.Err($"Page is showing.");
                if (template != null)
                {
                    Update(true);
                }
            }
            else
            {
                bIsPageShowing = true;
                Log.Err($"pageSupport = {pageSupport}");

                if (pageSupport == PageSupported.NotSupported)
                {
                    TimerUtil.StartTimer(ref pageWaitingTimer, 1000, TimerDelaySwitchCB);
                    MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                }
                else
                {
                    if (pageSupport == PageSupported.Supported)
                    {
                        CreatePage();
                        HideNativeLoading("ProviderSelPage");
                        Update();
                    }
                    else
                    {
                        // in order to get provider list.
                        ServerApiType apiType = (ServerApiType)((true == CommonData.curSettingViewInfo.bAllLocSelected) ? 1 : 2);
                        Log.Err("SendRequest called.");
                        // The cast gives value 1 when all locations are selected and 2 otherwise;
                        // the stored zip code is passed in both cases.
                        ApiRequest.Instance.SendRequest(apiType, ProviderListRequestCB, true, CommonData.curSettingViewInfo.strCityZipCode);
                    }
                    // Sent on both the Supported and the request path, without a callback.
                    ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null, false);
                }
            }
        }

        /// <summary>
        /// Entry point for each visit. It stores the direction and step counters, records the page
        /// start time, resets page flags and the selection, decides pageSupport through CheckToSkip
        /// and then calls Show. isLoadingShowing starts true, so Update does not move focus while
        /// it stays set. Any exception switches straight on in the requested direction.
        /// </summary>
        public override void Create(string pageDirection, string totalStepCount, string currentStepNum)
        {
            try
            {
                Log.Start();

                LaunchManager.Instance.kpiData.startPageTime = DateTime.UtcNow;

                this.pageDirection = pageDirection;
                this.totalStepCount = totalStepCount;
                this.currentStepNum = currentStepNum;

                // Cleared so that the Show below takes the first-show path rather than only
                // refreshing.
                bIsPageShowing = false;

                bIsFirstEnter = true;

                isLoadingShowing = true;
                selectedIdx = -1;
                pageSupport = CheckToSkip();

                Show();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
                SwitchPage("ProviderSelPage", GetNextStepType(pageDirection));
            }
        }
        /// <summary>
        /// Builds the introduction spoken on first focus. It starts with the step text when both
        /// step values are present, then adds the title, both subtitles, the zip code, the city
        /// name and a usage guide, each joined by ConcatTtsText. Any {0} left in the result is
        /// replaced with the item count, for example 5 when five providers are listed.
        /// </summary>
        private void GetFirstEnterTTS()
        {
            try
            {
                if (!String.IsNullOrEmpty(currentStepNum) && !String.IsNullOrEmpty(totalStepCount))
                {
                    // The format receives totalStepCount as its first argument and currentStepNum
                    // as its second.
                    firstEnterTTS = string.Format(CSSPTextResources.TextResources.Resources.TV_MIX_STEP_OF, totalStepCount, currentStepNum);
                }

                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, titleTextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, subtitle1TextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, subtitle2TextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, zipcodeTextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, citynameTextBox?.Text);

                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE);

                firstEnterTTS = firstEnterTTS?.Replace("{0}", (listBridge.GetTotalCount()).ToString());

                Log.Err("firstEnterTTS:" + firstEnterTTS);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Callback for the lineup request sent from Show. A missing or empty lineup ends loading,
        /// refreshes the texts and shows a request-failed popup. An OK status with more than two
        /// filtered entries builds and shows the page, while two or fewer schedule the automatic
        /// switch. Any other status builds only the title and shows an error popup.
        /// </summary>
        public void ProviderListRequestCB()
        {
            try
            {
                Log.Start();

                LineupResponse res = ApiRequest.Instance.GetLineupResp();
                if (res == null || res?.lineupList == null || res?.lineupList.Count <= 0)
                {
                    Log.Err($"no lineuplist.");
                    HideNativeLoading("ProviderSelPage");
                    UpdateDynamicText();
                    PopupMgr.Instance.ShowRequestFailedPopup(-1, "1015401", HandlePageEvent);
                    return;
                }

                Log.Err($"size= {res?.lineupList?.Count},e_status={res?.httpResult?.httpStatus},str_error_code={res?.err?.code},str_error_msg={res?.err?.msg}");
                if (HttpStatus.eHttp_OK == res?.httpResult?.httpStatus)
                {
                    Log.Err($"get success.");
                    lineupList = CSServiceProvider.Filter.Filter.Instance.GetFilterResult();
                    // Two or fewer entries hold no real provider. The page is left after one
                    // second by TimerDelaySwitchCB, with selectedIdx at -1.
                    if (lineupList == null || lineupList.Count <= 2)
                    {
                        Log.Err($"lineupList == null");
                        selectedIdx = -1;
                        TimerUtil.StartTimer(ref pageWaitingTimer, 1000, TimerDelaySwitchCB);
                        return;
                    }

                    CreatePage();

                    HideNativeLoading("ProviderSelPage");
                    Update();
                }
                else
                {
                    Log.Err("get failed");
                    CreatePage(false);
                    HideNativeLoading("ProviderSelPage");

                    // Lowercased so that invalid zipcode, invalid parameter and data not found
                    // match regardless of case; these three get the invalid zip code popup.
                    string strMsg = res?.err?.msg?.ToLowerInvariant();
                    Log.Err("failed MSG:" + strMsg);
                    if ("invalid zipcode" == strMsg || "invalid parameter" == strMsg || "data not found" == strMsg)
                    {
                        PopupMgr.Instance.ShowPopup(PopupID.PopupIdZipCodeIsInvalidForProvider, HandlePageEvent, 30, "P_PopupSmallBottom_01");
                    }
                    else
                    {
                        Log.Err("");
                        // Other failures pass the HTTP code, or 404 when it is missing, together
                        // with the server error code.
                        PopupMgr.Instance.ShowRequestFailedPopup(res?.httpResult?.httpCode ?? 404, res?.err?.code, HandlePageEvent);
                    }
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// An index inside lineupList stores that provider's configuration and moves on with the
        /// step type SetRemoteContentConfig returns. No selection, meaning -1, or an index beyond
        /// lineupList shows the skip-provider popup instead.
        /// </summary>
        private void SelectConfig()
        {
            Log.Err($"selectedIdx = {selectedIdx}");

            if (selectedIdx >= 0 && selectedIdx < lineupList.Count)
            {
                ProcessNextStep(ProviderSelPageUtil.SetRemoteContentConfig(selectedIdx));
            }
            else
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdSkipSettingProviderForProvider, HandlePageEvent, 30, "P_PopupSmallBottom_01");
            }
        }

        /// <summary>
        /// For the success, terminal, skip, not-listed and no-provider outcomes, logs a KPI event
        /// and writes a matching provider setup status key. The page KPI log and the switch follow
        /// for every value. The switch itself always uses NEXT_STEP_SUCESS; the outcome is recorded
        /// through the status key and the KPI logs.
        /// </summary>
        public override void ProcessNextStep(NextStepType eNextType)
        {
            Log.Err($"eOptType:{eNextType}");

            if (NextStepType.NEXT_STEP_SUCESS == eNextType || NextStepType.NEXT_STEP_TERMINAL == eNextType || NextStepType.NEXT_STEP_SKIP == eNextType
                 || NextStepType.NEXT_STEP_PROVIDER_NOT_LIST == eNextType || NextStepType.NEXT_STEP_HAVE_NO_PROVIDER == eNextType)
            {
                // The provider event is logged only when a real provider is selected, meaning an
                // index below Count - 2. With 5 entries, indices 0 to 2 qualify, while 3, 4 or -1
                // log the no-service event instead.
                if (lineupList != null && lineupList.Count > 0 && selectedIdx >= 0 && selectedIdx < lineupList.Count - 2)
                {
                    CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "N");
                }
                else
                {
                    CSSPKPILog.Instance.SendKpiEvent028Log("No service", "skip");
                }

                if (eNextType == NextStepType.NEXT_STEP_SUCESS)
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                }
                else if (NextStepType.NEXT_STEP_TERMINAL == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "network_disconnect");
                }
                else if (NextStepType.NEXT_STEP_PROVIDER_NOT_LIST == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_provider_not_listed");
                }
                else if (NextStepType.NEXT_STEP_HAVE_NO_PROVIDER == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_have_no_provider");
                }
                else
                {
                    // NEXT_STEP_SKIP is the only one of the five outcomes left for this last
                    // branch.
                    VconfUtil.SetString("db/provider_setup/status", "user_select_skip_provider");
                }

            }
            CSSPKPILog.Instance.SendKpiPG014PageLog(eNextType, LaunchManager.Instance.kpiData);
            SwitchPage("ProviderSelPage", NextStepType.NEXT_STEP_SUCESS);
        }

        /// <summary>
        /// Fires after the one-second wait set by Show or ProviderListRequestCB. Going forward, it
        /// stores the configuration for selectedIdx and switches with the step type that call
        /// returns; otherwise it goes back. It stops its own timer and returns false.
        /// </summary>
        private bool TimerDelaySwitchCB(object source, EventArgs e)
        {
            Log.Start();

            HideNativeLoading("ProviderSelPage");

            if (pageDirection == "next")
            {
                SwitchPage("ProviderSelPage", ProviderSelPageUtil.SetRemoteContentConfig(selectedIdx));
            }
            else
            {
                SwitchPage("ProviderSelPage", NextStepType.NEXT_STEP_BACK);
            }
            TimerUtil.StopTimer(ref pageWaitingTimer, TimerDelaySwitchCB);
            return false;
        }

        /// <summary>
        /// Tests skip conditions in a fixed order and stops at the first that holds: EWBS case,
        /// menu switch off, no MBR support, disclaimer not agreed, server setting off, no zip code,
        /// OOBE restart on this page, network off, then a general OOBE restart. The two restart
        /// branches do not skip but set bIsOobeRestart. The status key is written only when
        /// skipping while moving forward. bIsFirstShow is cleared, so the restart branches can
        /// match only on the first call.
        /// </summary>
        public bool CheckCommonCondition()
        {
            bool isTermination = false;
            string statusStr = "initialized_value";
            if (EwbsUtil.CheckIfEWBSCase())
            {
                Log.Err("country only support EWBS scene, skip the page");
                SettingViewInfo info = new SettingViewInfo();
                // The current zip code info is replaced with that of a new, empty SettingViewInfo
                // before skipping.
                CommonData.curSettingViewInfo.SetZipCodeInfo(info);
                statusStr = "only_support_zipcode";
                isTermination = true;
            }
            else if (ProviderSelPageUtil.CheckIfMenuSwitchOff())
            {
                Log.Err("Service Provider Settings is OFF in menu.");
                statusStr = "only_support_zipcode";
                isTermination = true;
            }
            else if (!FmsUtil.CheckIfSupportMBR())
            {
                Log.Err("don't support MBR, skip the ProviderSelPage");
                statusStr = "zipcode_not_support";
                isTermination = true;
            }
            else if (!VconfUtil.GetDisclaimerAgree())
            {
                Log.Err("dont agree with T&C, skip the ProviderSelPage");
                statusStr = "disclaimer_disagree";
                isTermination = true;
            }
            else if (!VconfUtil.CheckSupportSetting())
            {
                Log.Err("server setting vconf is No, skip the ProviderSelPage");
                statusStr = "zipcode_not_support";
                isTermination = true;
            }
            else if (!VconfUtil.CheckEnteredZipcode() )
            {
                Log.Err("it has no entered zipcode, skip the page.");
                statusStr = "user_select_skip_zipcode";
                isTermination = true;
            }
            else if (bIsFirstShow && CCommonUtil.isOOBERestarted && CCommonUtil.WizardFirstShowingPageName == "ProviderSelPage")
            {
                Log.Err("OOBErestart case.");
                BackupBnrData();
                bIsOobeRestart = true;
                isTermination = false;
            }
            else if (!CCommonUtil.IsNetworkEabled())
            {
                Log.Err("network disconnect, skip the page.");
                if (SliveProvider.Instance.CheckMsoSourceConnection())
                {
                    Log.Err("Reset Slive");
                }
                else
                {
                    Log.Err("Keep stored Slive");
                }
                statusStr = "network_disconnect";
                isTermination = true;
            }
            else if (!bIsZipCodePageShown && bIsFirstShow && CCommonUtil.isOOBERestarted)
            {
                Log.Err("OOBErestart case.");
                bIsOobeRestart = true;
                BackupBnrData();
                isTermination = false;
            }

            if (pageDirection == "next" && isTermination)
            {
                VconfUtil.SetString("db/provider_setup/status", statusStr);
            }
            bIsFirstShow = false;
            return isTermination;
        }

        /// <summary>
        /// Decides from lineup data whether the page is shown. InvalidStatus makes Show request the
        /// lineup. NotSupported skips the page, sometimes after storing a provider. Supported shows
        /// the page with the lineup already held.
        /// </summary>
        public PageSupported CheckServerData()
        {
            Log.Err($"bIsOobeRestart = {bIsOobeRestart}");
            if (bIsOobeRestart)
            {
                bIsOobeRestart = false;
                return PageSupported.InvalidStatus;
            }

            if (!ApiRequest.Instance.CheckLineupListAvailable())
            {
                return PageSupported.InvalidStatus;
            }
            lineupList = CSServiceProvider.Filter.Filter.Instance.GetFilterResult();
            // Two or fewer entries hold no real provider, so the MSO data is cleared and
            // no_valid_provider is recorded.
            if (lineupList == null || lineupList.Count <= 2)
            {
                Log.Err($"no valid provider, skip.");
                ProviderSelPageUtil.CleanMsoData();
                VconfUtil.SetString("db/provider_setup/status", "no_valid_provider");
                return PageSupported.NotSupported;
            }

            // autosetup and value not changed
            if (BnrUtil.Instance.isAutoSetupMode && CheckRestoreData())
            {
                Log.Err($"autosetup and value not changed,skip the ProviderSelPage");
                CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "Y");
                CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_SUCESS, LaunchManager.Instance.kpiData);
                VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                return PageSupported.NotSupported;
            }

            // With exactly one real provider, an antenna source in Antenna or Cable mode still
            // shows the page. This is checked before the automatic save below.
            if (lineupList.Count == 3
                && TvSourceType.eTvSourceAntenna == CSServiceProvider.Filter.Filter.Instance.filterData.eSourceType
                && (AntennaMode.Antenna == CSServiceProvider.Filter.Filter.Instance.filterData.antennaMode
                || AntennaMode.Cable == CSServiceProvider.Filter.Filter.Instance.filterData.antennaMode))
            {
                Log.Err($"show the page even if only 1 valid provdier.");
                return PageSupported.Supported;
            }

            // Any other single-provider case skips the page. Moving forward saves index 0 after
            // copying the popup method from the primary settings; moving backward only logs the
            // back step.
            if (lineupList.Count == 3)
            {
                Log.Err($"store data and switch to next page");

                if (pageDirection == "previous")
                {
                    Log.Err($"just switch to previous page.");
                    CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_BACK, LaunchManager.Instance.kpiData);
                }
                else
                {
                    Log.Err($"it will save data directly,and then switch to next page");
                    SettingViewInfo temp = CommonData.curSettingViewInfo;
                    var temp2 = CommonData.primarySettingViewInfo;
                    temp.strPopupMethod = temp2.strPopupMethod;
                    selectedIdx = 0;
                    SliveProvider.Instance.SetFixedMsoData(ref temp, selectedIdx);
                    CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "Y");
                    CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_SUCESS, LaunchManager.Instance.kpiData);
                    VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                }
                return PageSupported.NotSupported;
            }

            return PageSupported.Supported;
        }

        /// <summary>
        /// Copies the guide action and popup method from the cached MSO config into the current
        /// settings. It then looks for a real provider, meaning an index below Count - 2, whose
        /// source, guide action, MSO, headend, device, names and lineup ID all equal the restore
        /// data. The first match sets selectedIdx and stores that provider's data. No match returns
        /// false and leaves the copied fields in place.
        /// </summary>
        private bool CheckRestoreData()
        {
            Log.Err("");
            BnrRestoreData restoreData = BnrUtil.Instance.bnrRestoreData;
            SettingViewInfo curSetInfo = CommonData.curSettingViewInfo;
            curSetInfo.strGuideAct = CommonData.GetCacheMsoConfig().strGuideAct;
            curSetInfo.strPopupMethod = CommonData.GetCacheMsoConfig().strPopupMethod;
            int i = 0;

            for (i = 0; i < lineupList.Count - 2; i++)
            {
                if ((int)curSetInfo.eTvSource == restoreData.source.etvsource &&
                    (int)curSetInfo.eTvSourceType == restoreData.source.etvsourcetype &&
                    (int)curSetInfo.antennaMode == restoreData.source.antennamode &&
                    (int)curSetInfo.serviceMode == restoreData.source.servicemode &&
                    restoreData.strGuideAct == curSetInfo.strGuideAct &&
                    restoreData.mso.id == lineupList[i].msoID && restoreData.mso.name == lineupList[i].msoName
                    && restoreData.mso.type == lineupList[i].msoServiceType && restoreData.strHeadend == lineupList[i].headendID
                    && restoreData.strDeviceType == lineupList[i].deviceType && restoreData.strProviderName == lineupList[i].deviceDisplayName
                    && restoreData.strMbrName == lineupList[i].msoMbrName && restoreData.strLineUpID == lineupList[i].lineupID)
                {
                    Log.Err($"find same provider,skip directly: {i}");
                    selectedIdx = i;
                    SliveProvider.Instance.SetFixedMsoData(ref curSetInfo, i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Computes pageSupport for Create in stages. No valid TV source, or a common skip
        /// condition, clears MSO data and skips. In recommend-setup entry with a zip code, a single
        /// recommendation in recommendation mode stores index 0 and skips. Everything else is
        /// decided by CheckServerData. Each NotSupported result also calls BackupBnrData, which
        /// acts only when moving forward.
        /// </summary>
        public PageSupported CheckToSkip()
        {
            Log.Err($"bIsFirstShow = {bIsFirstShow},pageDirection = {pageDirection}");
            if (!CSServiceProvider.Filter.Filter.Instance.GetTvSource())
            {
                Log.Err($"No valid source, skip.");
                ProviderSelPageUtil.CleanMsoData();
                VconfUtil.SetString("db/provider_setup/status", "invalid_source");
                BackupBnrData();
                return PageSupported.NotSupported;
            }

            if (CheckCommonCondition())
            {
                Log.Err("Need to skip.");
                ProviderSelPageUtil.CleanMsoData();
                BackupBnrData();
                return PageSupported.NotSupported;
            }

            if (CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP
            && VconfUtil.CheckEnteredZipcode())
            {
                bool recoMode = false;
                var status = RecommenderUtil.Instance.CheckAIRecommendableForProvider(ref recoMode);
                // Multiple recommendations, like none, fall through to the server data check, so
                // the page can still be shown.
                if (status != ServiceProviderCommonDefines.SPACSRecoStatus.SP_NO_RECOMMENDATION)
                {
                    if (recoMode && ServiceProviderCommonDefines.SPACSRecoStatus.SP_SINGLE_RECOMMENDATION == status)
                    {
                        Log.Err($"SP_SINGLE_RECOMMENDATION,save & skip this page.");
                        if (pageDirection == "previous")
                        {
                            CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_BACK, LaunchManager.Instance.kpiData);
                        }
                        else
                        {
                            Log.Err($"it will save data directly,and then switch to next page");

                            SliveProvider.Instance.SetFixedMsoData(ref CommonData.curSettingViewInfo, 0);
                            BackupBnrData();
                            CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "Y");
                            CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_SUCESS, LaunchManager.Instance.kpiData);
                            VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                        }
                        return PageSupported.NotSupported;
                    }
                    Log.Err($"SP_RECOMMENDATION case,need to show the page.");
                }
                else
                {
                    Log.Err($"SP_NO_RECOMMENDATION,need to show server data.");
                }
            }

            PageSupported eSupport = CheckServerData();
            Log.Err($"eSupport: {eSupport}");
            if (PageSupported.NotSupported == eSupport)
            {
                Log.Err("Need to skip.");
                BackupBnrData();
            }

            return eSupport;
        }

        /// <summary>
        /// Backs up data only when moving forward; other directions do nothing.
        /// </summary>
        public void BackupBnrData()
        {
            Log.Err($"pageDirection: " + pageDirection);

            if (pageDirection == "next")
            {
                BnrUtil.Instance.Backup();
            }
        }

        /// <summary>
        /// Popup callback. Refresh events rebuild the page with or without focus, and terminal
        /// finishes the step as terminal. Skip clears the selection and focus, stores the
        /// configuration for index -1 and finishes as skip. Other events do nothing.
        /// </summary>
        private void HandlePageEvent(Component com, PageEvent eventType)
        {
            try
            {
                Log.Err($"eventType:{eventType}");

                switch (eventType)
                {
                    case PageEvent.PageRefreshFocus:
                        Update(true);
                        break;
                    case PageEvent.PageRefreshNoFocus:
                        Update(false);
                        break;
                    case PageEvent.PageTerminalApp:
                        ProcessNextStep(NextStepType.NEXT_STEP_TERMINAL);
                        break;
                    case PageEvent.PageSkipNextPage:
                        selectedIdx = -1;
                        focusedIdx = 0;
                        ProviderSelPageUtil.SetRemoteContentConfig(selectedIdx);
                        ProcessNextStep(NextStepType.NEXT_STEP_SKIP);
                        break;
                    case PageEvent.PageShowImeOrNumpad:
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
    }
}
