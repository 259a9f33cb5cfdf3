/*
 * Runs the zip-code step of a provider setup wizard on Tizen NUI. Create either schedules a
 * delayed switch away, renders the page at once, or first requests the configuration and renders
 * in ConfigurationReqCB. The page has an input field, an optional all-locations checkbox, an
 * example text and a single button, and loads data through ApiRequest requests whose callbacks
 * update the page. UpdateDynamicText is the common refresh: it sets the button text, tells the
 * wizard whether to show Skip or Next, and can move focus through SetPageFocus. Child, popup and
 * key events all go through PageBackEventCB.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Model;
using CSSPTextResources;
using com.quavilor.tv.CSSP.src.view;
using CSServiceProvider.Recommender;

using LayoutStyle = CSServiceProvider.Flux.LayoutStyle;
using Padding = CSServiceProvider.Flux.Padding;

namespace CSServiceProvider
{
    /// <summary>
    /// Page state is spread between this class, its base (template, flags, step numbers) and the
    /// static CommonData.curSettingViewInfo, which every step reads and writes as the user's
    /// current zip-code choice.
    /// </summary>
    internal class ZipCodePage: FluxBasePage
    {
        /// <summary>
        /// Scratch style reused by RenderBodyPart: it is overwritten before several CreateLayout
        /// calls, so after rendering it only holds the last style built and has no meaning of its
        /// own.
        /// </summary>
        protected LayoutStyle layoutStyle;

        // layout
        protected Layout bodyLayout = null;
        /// <summary>
        /// Receives the template's BODY area; the other layouts nest under it. In all-locations
        /// mode the chain is body, then layout_1_3_1 and layout_1_3_2, then layout_1_3_2_1 holding
        /// the input and example columns. Otherwise body holds layout_1_3_1 with both columns, and
        /// layout_1_3_2 and layout_1_3_2_1 stay null.
        /// </summary>
        protected Layout layout_1_3 = null;
        protected Layout layout_1_3_1 = null;
        protected Layout layout_1_3_2 = null;
        protected Layout layout_1_3_2_1 = null;
        protected Layout inputAreaLayout = null;
        protected Layout exampleLayout = null;
        protected Layout buttonsLayout = null;
        protected Layout checkBoxLayout = null;

        // button
        protected ButtonBasicText basicButton = null;
        // textbox
        protected TextBox example = null;
        // check box
        protected CSSPCheckBox allLocationbox = null;

        /// <summary>
        /// Created in RenderBodyPart and disposed and set to null in Hide. Several methods
        /// dereference it without a null check, so they must only run after RenderBodyPart and
        /// before Hide.
        /// </summary>
        protected CSSPInputFieldS csspInputFieldS = null;
        /// <summary>
        /// EMPTY after GetLocalData resets data, CHECKING while UpdateSavedProvider verifies a
        /// pre-configured zip code, NORMAL after a successful check or when SetCityInfoCB sends a
        /// user entry, INVALID when a check fails for a reason other than an invalid zip code.
        /// ProviderListRequestCB and UpdateZipCodeText branch on it.
        /// </summary>
        protected ZipCodeStatus zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_EMPTY;

        /// <summary>
        /// Builds the template, then the title area. The subtitle is computed from the input field
        /// and button, and the input field is null on first creation and after Hide, because Create
        /// calls this before RenderBodyPart. UpdateDynamicText later recomputes the subtitle once
        /// both controls exist.
        /// </summary>
        private void CreateTemplate()
        {
            Log.Start();
            CreateTemplate(new TemplateParam("StackUp1", 10, 28,49,13));
            RenderTitleArea(ZipCodePageUtil.GetTitleText(), ZipCodePageUtil.GetSubTitleText( csspInputFieldS, basicButton),"");
        }

        /// <summary>
        /// Called from Create for supported pages or from ConfigurationReqCB after the
        /// configuration arrives. It reads the display state once to pick the layout tree, then
        /// adds the input field, the checkbox (all-locations mode only) and the example box, and
        /// finally creates the button with the Later text.
        /// </summary>
        public void RenderBodyPart()
        {
            Log.Start();

            layout_1_3 = template.GetAreaLayout("BODY");
            // Zero padding on the BODY area so only the nested layouts' own paddings decide
            // spacing.
            layout_1_3.LayoutParam.Padding = Padding.Only(0, 0, 0, 0);

            // All-locations mode needs an extra horizontal row so the input column, which also
            // holds the checkbox, and the example column can sit side by side inside a wider row.
            if (SettingDataProvider.GetProviderDisPlayState() == DisplayState.PROVIDER_DISPLAY_ALL_LOC)
            {
                bodyLayout = CreateLayout(ref layout_1_3, new LayoutStyle(LayoutTypes.LAYOUT_TYPE_VBOX,
                    Aligns.CENTER, 0, RearrangeRules.ALL,
                    new UnitSize(-1, -1),
                    new UnitSize(-1, -1),
                    new UnitSize(-1, -1),
                    ResizePolicyTypes.FILL,
                    ResizePolicyTypes.FILL,
                    Padding.Only(0,0,15,0)));

                layout_1_3_1 = CreateLayout(ref bodyLayout, new LayoutStyle(LayoutTypes.LAYOUT_TYPE_VBOX,
                    Aligns.TOP, 0, RearrangeRules.ALL,
                    new UnitSize(15, 1),
                    new UnitSize(15, 1),
                    new UnitSize(15, 1),
                    ResizePolicyTypes.USE_STYLE,
                    ResizePolicyTypes.USE_STYLE,
                    Padding.Only(0, 0, 0, 0)));

                layout_1_3_2 = CreateLayout(ref bodyLayout, new LayoutStyle(LayoutTypes.LAYOUT_TYPE_HBOX,
                    Aligns.TOP, 0, RearrangeRules.ALL,
                    new UnitSize(204, -1),
                    new UnitSize(204, -1),
                    new UnitSize(104, -1),
                    ResizePolicyTypes.USE_NATURAL_SIZE,
                    ResizePolicyTypes.FILL,
                    Padding.Only(0, 0, 0, 0)));

                layout_1_3_2_1 = CreateLayout(ref layout_1_3_2, new LayoutStyle(LayoutTypes.LAYOUT_TYPE_HBOX,
                    Aligns.TOP, 2, RearrangeRules.ALL,
                    new UnitSize(-1, 17),
                    new UnitSize(-1, 17),
                    new UnitSize(-1, 17),
                    ResizePolicyTypes.FILL,
                    ResizePolicyTypes.USE_STYLE,
                    Padding.Only(0, 0, 0, 0)));
                


                inputAreaLayout = CreateLayout(ref layout_1_3_2_1, new LayoutStyle(LayoutTypes.LAYOUT_TYPE_VBOX,
                    Aligns.VCENTER, 4, RearrangeRules.ALL,
                    new UnitSize(160, 10),
                    new UnitSize(160, 10),
                    new UnitSize(104, 10),
                    ResizePolicyTypes.USE_NATURAL_SIZE,
                    ResizePolicyTypes.USE_STYLE,
                    Padding.Only(0, 0, 0, 0)));

                // The style is kept in the field and then used for the example column; its padding
                // differs from the input column's, which has none.
                layoutStyle = new LayoutStyle(LayoutTypes.LAYOUT_TYPE_VBOX,
                    Aligns.VCENTER, 0, RearrangeRules.ALL,
                    new UnitSize(160, 5),
                    new UnitSize(160, 10),
                    new UnitSize(104, 5),
                    ResizePolicyTypes.USE_NATURAL_SIZE,
                    ResizePolicyTypes.USE_STYLE,
                    Padding.Only(3, 0, 0, 0));

                exampleLayout = CreateLayout(ref layout_1_3_2_1, layoutStyle);
            }
            else
            {
                bodyLayout = CreateLayout(ref layout_1_3, new LayoutStyle(LayoutTypes.LAYOUT_TYPE_VBOX,
                    Aligns.TOP, 0, RearrangeRules.ALL,
                    new UnitSize(-1, -1),
                    new UnitSize(-1, -1),
                    new UnitSize(-1, -1),
                    ResizePolicyTypes.FILL,
                    ResizePolicyTypes.FILL,
                    Padding.Only(0, 0, 15, 0)));

                // Without the checkbox one horizontal row is enough: the input column and the
                // example column are both created directly inside layout_1_3_1.
                layoutStyle = new LayoutStyle(LayoutTypes.LAYOUT_TYPE_HBOX,
                    Aligns.TOP, 2, RearrangeRules.ALL,
                    new UnitSize(118, 17),
                    new UnitSize(118, 17),
                    new UnitSize(118, 17),
                    ResizePolicyTypes.USE_STYLE,
                    ResizePolicyTypes.USE_STYLE,
                    Padding.Only(0, 0, 0, 0));

                layout_1_3_1 = CreateLayout(ref bodyLayout, layoutStyle);

                layoutStyle = new LayoutStyle(LayoutTypes.LAYOUT_TYPE_VBOX,
                    Aligns.VCENTER, 0, RearrangeRules.ALL,
                    new UnitSize(118, 10),
                    new UnitSize(118, 10),
                    new UnitSize(118, 10),
                    ResizePolicyTypes.USE_STYLE,
                    ResizePolicyTypes.USE_STYLE,
                    Padding.Only(0, 0, 0, 0));

                inputAreaLayout = CreateLayout(ref layout_1_3_1, layoutStyle);

                layoutStyle = new LayoutStyle(LayoutTypes.LAYOUT_TYPE_VBOX,
                    Aligns.VCENTER, 0, RearrangeRules.ALL,
                    new UnitSize(112, 5),
                    new UnitSize(112, 5),
                    new UnitSize(112, 5),
                    ResizePolicyTypes.USE_STYLE,
                    ResizePolicyTypes.USE_STYLE,
                    Padding.Only(3, 0, 0, 0));

                exampleLayout = CreateLayout(ref layout_1_3_1, layoutStyle);
            }
            

            // The same input field is built in both layout branches. Its three events feed the
            // page: PageBackEventCB gets page-level events, FocusGainedEvent drives speech output,
            // and SetCityInfoEvent fires when an entry is confirmed and starts the lineup request.
            csspInputFieldS = new CSSPInputFieldS(new UnitSize(118, 10),
                new UnitSize(118, 10),
                new UnitSize(67, 10), "", "",
                InputBox.InputMethodTypes.INPUT_METHOD_TYPE_LOCATION,
                "C_InputFieldS_01");

            csspInputFieldS.PageBackEventCB += PageBackEventCB;
            csspInputFieldS.FocusGainedEvent += InputFieldFocusedCB;
            csspInputFieldS.SetCityInfoEvent += SetCityInfoCB;

            // inputAreaLayout is a vertical box, so in all-locations mode the checkbox added next
            // ends up below the input field in the same column.
            inputAreaLayout.Add(csspInputFieldS);

            if (SettingDataProvider.GetProviderDisPlayState() == DisplayState.PROVIDER_DISPLAY_ALL_LOC)
            {
                // Its initial checked state comes from curSettingViewInfo.bAllLocSelected. Outside
                // all-locations mode allLocationbox stays null, and Mouseclick, PagePressRightKey
                // and GetFirstEnterTTS behave differently depending on that.
                allLocationbox = new CSSPCheckBox(new UnitSize(38, 8),
                    new UnitSize(38, 8),
                    new UnitSize(33, 8), CSSPTextResources.TextResources.Resources.TV_SID_ALL_LOCATIONS,
                    CommonData.curSettingViewInfo.bAllLocSelected,
                    "C_TextTileSingleLine_01");

                inputAreaLayout.Add(allLocationbox);
                allLocationbox.PageBackEventCB += PageBackEventCB;
            }

            // Starts empty; UpdateZipCodeText later fills it with the sample zip code or clears it
            // again.
            example = UIUtil.CreateTextBox(new TextBoxInfor(
                new UnitSize(112, 5),
                new UnitSize(76, 5),
                new UnitSize(112, 5),
                "QuavilorOneUI_400", "CC_Basic160",
                Constant.T24, string.Empty, ResizePolicyTypes.USE_NATURAL_SIZE, ResizePolicyTypes.USE_STYLE),
                "CTextBoxSingleLine01");

            exampleLayout?.Add(example);

            // The body layout is updated before the button is added to the separate BUTTONS area;
            // template.Update then applies both.
            layout_1_3.UpdateLayout();

            // The button starts with the Later text, which UpdateDynamicText treats as the Skip
            // state when it tells the wizard which button to show.
            CreateButton(CSSPTextResources.TextResources.Resources.SID_LATER);
            template.Update();

            Log.Err($"layout_1_3.width = {layout_1_3.UnitSizeWidth},layout_1_3.height = {layout_1_3.UnitSizeHeight}");

        }

        /// <summary>
        /// Reached from a mouse click and from Enter on the button (OnButtonKeyEvent passes
        /// basicButton with null args); a null sender does nothing. SelectConfig(false) proceeds
        /// only when an entered zip code is recorded and either a city zip code exists or the
        /// checkbox is ticked; otherwise SelectConfig(true) shows the skip popup, except in the
        /// EWBS case, which always proceeds.
        /// </summary>
        protected override void Mouseclick(object sender, Component.ExecuteEventArgs e)
        {
            Log.Err();

            if(sender != null)
            {
                Log.Err("basicButton clicked");

                bool bIsSkip = true;
                // Example: CheckEnteredZipcode true, strCityZipCode empty, checkbox present and
                // ticked gives bIsSkip false. The same state without the checkbox keeps bIsSkip
                // true and leads to the skip popup.
                if (VconfUtil.CheckEnteredZipcode() &&
                    (CommonData.curSettingViewInfo.strCityZipCode != string.Empty || (allLocationbox != null&&allLocationbox.Checked)))
                {
                    bIsSkip = false;
                }

                SelectConfig(bIsSkip);
            }

        }



        private void InputFieldFocusedCB(object source, System.EventArgs args)
        {
            // Setting bIsFocusSet makes Show pass false to UpdateDynamicText, so a later refresh
            // does not take focus away from the field. The first focus on the page plays the full
            // intro built by GetFirstEnterTTS; after that the field's text, or its hint when
            // empty, is spoken.
            Log.Err($"bIsFirstEnter:{bIsFirstEnter},showingOSDStyle: {csspInputFieldS.showingOSDStyle}");

            bIsFocusSet = true;
            csspInputFieldS.showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
            
            if (bIsFirstEnter)
            {
                GetFirstEnterTTS();
                TtsUtil.Instance.Play(firstEnterTTS);
                bIsFirstEnter = false;
            }
            else
            {
                // Nothing is spoken here while the automatic focused-to-selected change is
                // enabled; speech only plays when the flag is false.
                if (csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically == false)
                {
                    string str = "";
                    if (csspInputFieldS.Text != string.Empty)
                    {
                        str = csspInputFieldS.Text;
                    }
                    else
                    {
                        str = csspInputFieldS.HintText;
                    }
                    TtsUtil.Instance.Play(str);
                }
            }

        }

        /// <summary>
        /// Callback for the region-list request sent by PreparingData for KR. Only an HTTP OK
        /// response leads to a recommended zip code being written into
        /// CommonData.curSettingViewInfo; every other outcome is just logged and the page keeps its
        /// current data.
        /// </summary>
        public void VerifyRecommenderRegion()
        {
            try
            {
                Log.Start();

                RegionListResponse? resp = ApiRequest.Instance.GetRegionListResp();
                Log.Err($"e_status={resp?.httpResult?.httpStatus}," +
                           $"str_error_code={resp?.err?.code}," +
                           $"str_error_msg={resp?.err?.msg}");

                // Compared as nullable ints: a missing response or result makes the right side
                // null and the test false, so it counts as a failure rather than throwing.
                if ((int)HttpStatus.eHttp_OK == (int?)(resp?.httpResult?.httpStatus))
                {
                    RecommenderUtil.Instance.GetRecommendZipCode(ref CommonData.curSettingViewInfo);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Callback for the PageRequestRegionList request. The full-screen loading started in
        /// PageBackEventCB is stopped first so that no branch below leaves it on. Missing data
        /// gives the generic failure popup; an OK response with at least one region opens the
        /// location popup; anything else shows a failure popup with the server's code.
        /// </summary>
        public void RegionListRequestCB()
        {
            try
            {
                Log.Start();

                StopFullScreenLoading();

                RegionListResponse? resp = ApiRequest.Instance.GetRegionListResp();

                if (!ApiRequest.Instance.CheckRegionListAvailable())
                {
                    PopupMgr.Instance.ShowRequestFailedPopup(-1, "1015401", PageBackEventCB);
                    return;
                }

                Log.Err($"e_status={resp?.httpResult?.httpStatus}," +
                           $"str_error_code={resp?.err?.code}," +
                           $"str_error_msg={resp?.err?.msg}");

                // The lifted comparison Count > 0 is false when regionList is null, so a null list
                // and an empty list both go to the failure popup.
                if ((int)HttpStatus.eHttp_OK == (int?)(resp?.httpResult?.httpStatus) && (resp?.regionList?.Count > 0))
                {
                    csspInputFieldS.LaunchLocationPopup();
                }
                else
                {
                    // Falls back to 404 when no HTTP result is present, so the popup always gets a
                    // number.
                    PopupMgr.Instance.ShowRequestFailedPopup(resp?.httpResult?.httpCode ?? 404, resp?.err?.code, PageBackEventCB);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Handles lineup responses for both senders. UpdateSavedProvider sends while the status is
        /// CHECKING, to verify pre-configured data; SetCityInfoCB sends with the status NORMAL, for
        /// the user's own entry. On success the first case stays on the page and offers a provider
        /// change, while the second moves on at once through SelectConfig(false).
        /// </summary>
        public void ProviderListRequestCB()
        {
            try
            {
                Log.Err("zipCodeStatus: " + zipCodeStatus.ToString());

                LineupResponse? resp = ApiRequest.Instance.GetLineupResp();

                // A missing response or result is treated as a generic failure, with the same -1
                // and fixed code that RegionListRequestCB uses when the region list is
                // unavailable.
                if (null == resp || null == resp.httpResult)
                {
                    Log.Err("no lineuplist.");
                    PopupMgr.Instance.ShowRequestFailedPopup(-1, "1015401", PageBackEventCB);
                    return;
                }


                Log.Err($"size= {resp.lineupList?.Count},e_status={resp.httpResult.httpStatus}," +
                           $"str_error_code={resp.err?.code}," +
                           $"str_error_msg={resp.err?.msg}");

                if (HttpStatus.eHttp_OK == resp.httpResult.httpStatus)
                {
                    //如果获取list成功
                    StopFullScreenLoading();
                    HideNativeLoading("ZipCodePage");

                    // Only the pre-configure check reaches this branch. It marks the data valid,
                    // switches the button to Next, and offers the change-provider popup only when
                    // this app or the native app has focus.
                    if (ZipCodeStatus.ZIP_CODE_IS_CHECKING == zipCodeStatus)
                    {
                        zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_NORMAL;

                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT, true);

                        if ((UIUtil.GetFocusedAppId() == CommonData.curAppID) ||
                            (UIUtil.GetFocusedAppId() == CommonData.nativeAppID))
                        {
                            // isPopupShowing is set only when the popup really opened;
                            // SetPageFocus then refuses to move focus until PageBackEventCB clears
                            // the flag on the popup's event.
                            if (PopupMgr.Instance.ShowPopup(PopupID.PopupIdChangeProvider, PageBackEventCB, 30, "P_PopupBasicBottom_02"))
                            {
                                isPopupShowing = true;                                
                            }
                        }

                        // Persisting happens only here, after a verified pre-configured zip code:
                        // the cache first, then the entered-zip-code and provider vconf values.
                        CommonData.SetCacheMsoConfig(CommonData.curSettingViewInfo);
                        CCommonUtil.SetEnteredZipCodeVconf(CommonData.curSettingViewInfo);
                        CCommonUtil.SetProviderVconf(CommonData.curSettingViewInfo);

                    }
                    else
                    {
                        SelectConfig(false);
                    }
                }
                else
                {
                    // Lower-casing makes the message match below case-insensitive; a missing
                    // message gives null, which matches none of the three strings and falls into
                    // the else branch.
                    string? result = resp.err?.msg?.ToLowerInvariant();
                    Log.Err("failed MSG:" + result);

                    StopFullScreenLoading();
                    HideNativeLoading("ZipCodePage");

                    // The zip-code fields of the current info are overwritten from a freshly built
                    // SettingViewInfo, so RefreshPage and SetPageFocus no longer see the rejected
                    // values.
                    CommonData.curSettingViewInfo.SetZipCodeInfo(new SettingViewInfo());

                    //if 则search按钮要变成skip
                    if ("invalid zipcode" == result ||
                        "invalid parameter" == result ||
                        "data not found" == result
                        )
                    {
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, false);
                        PopupMgr.Instance.ShowPopup(PopupID.PopupIdZipCodeIsInvalid, PageBackEventCB, 30, "P_PopupSmallBottom_01");

                    }
                    else
                    {
                        // Other errors during a pre-configure check mark the zip code INVALID and
                        // let the user re-enter it; the same errors for a user entry only show the
                        // failure popup and leave the status unchanged.
                        if (ZipCodeStatus.ZIP_CODE_IS_CHECKING == zipCodeStatus)
                        {
                            zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_INVALID;

                            // Same sequence as in GetLocalData: close any common popup, enable the
                            // automatic state change, refresh with Later but without focus, then
                            // focus the field explicitly, clear it and open the numpad.
                            if (ZipCodePageUtil.ShowNumberDirect())
                            {
                                PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                                csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = true;
                                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, false);
                                FocusManager.Instance.SetCurrentFocusView(csspInputFieldS);
                                csspInputFieldS.SetText(string.Empty, string.Empty);
                                Log.Err("ShowNumpad called.");
                                csspInputFieldS.ShowNumpad();
                            }
                            else
                            {
                                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, true);
                            }

                        }
                        else
                        {
                            PopupMgr.Instance.ShowRequestFailedPopup(resp.httpResult.httpCode, resp.err?.code, PageBackEventCB);
                        }


                    }



                }



            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

        }

        /// <summary>
        /// Chooses Next when any of all-locations, zip code or city name is set, otherwise Later.
        /// Example: zip code empty, city name non-empty, all-locations false gives Next.
        /// </summary>
        private void RefreshPage(bool bIsSetFocus)
        {
            if ((CommonData.curSettingViewInfo.bAllLocSelected)
                     || (!string.IsNullOrEmpty(CommonData.curSettingViewInfo.strCityZipCode))
                     || (!string.IsNullOrEmpty(CommonData.curSettingViewInfo.strCityName))
                     )
            {
                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT, bIsSetFocus);
            }
            else
            {
                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, bIsSetFocus);
            }
        }

        private void PageBackEventCB(Component com, PageEvent eventType)
        {
            // Single dispatcher for events from the input field, the checkbox, popups and the key
            // handlers, which pass a null component. isPopupShowing is cleared first for every
            // event, so SetPageFocus may act again afterwards. The Focus and NoFocus variants of
            // one event differ only in the bSetFocus value they pass.
            try
            {
                Log.Err($"eventType:{eventType}");
                isPopupShowing = false;
                switch (eventType)
                {
                    case PageEvent.PageCheckBoxUnCheck:
                        CommonData.curSettingViewInfo.bAllLocSelected = false;
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, false);
                        // After the user unticks all locations, the button returns to Later and
                        // focus stays on the checkbox.
                        ZipCodePageUtil.SetFocus(allLocationbox);
                        break;
                    case PageEvent.PageCancelFocus:
                    case PageEvent.PageCancelNoFocus:
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, (eventType == PageEvent.PageCancelFocus));
                        break;
                    case PageEvent.PageDoneFocus:
                    case PageEvent.PageDoneNoFocus:
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT, (eventType == PageEvent.PageDoneFocus));
                        break;
                    case PageEvent.PageRefreshFocus:
                    case PageEvent.PageRefreshNoFocus:
                        // Refresh restores the zip-code data from primarySettingViewInfo before
                        // RefreshPage picks the button text from it.
                        CommonData.curSettingViewInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                        RefreshPage(eventType == PageEvent.PageRefreshFocus);
                        break;
                    case PageEvent.PageGoNextPage:
                        RefreshPage(false);
                        // Going next from a popup marks the remote content configuration and
                        // succeeds directly, without the background lineup fetch that
                        // SelectConfig(false) would start.
                        ZipCodePageUtil.SetRemoteContentConfig(true);
                        ProcessNextStep(NextStepType.NEXT_STEP_SUCESS);
                        break;
                    case PageEvent.PageGoNextPageAfterEnter:
                        // Treated as if the input field had confirmed its entry; SetCityInfoCB
                        // does not read its source or args, so this and null are enough.
                        SetCityInfoCB(this, null);
                        break;
                    case PageEvent.PageSkipNextPage:
                        RefreshPage(false);                                                                
                        // SelectConfig(true) shows the skip popup, or in the EWBS case proceeds
                        // straight to success.
                        SelectConfig(true);
                        break;

                    case PageEvent.PageGoPrePage:
                        ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        break;
                    case PageEvent.PageShowImeOrNumpad:
                        // The field is cleared and switched to automatic selection before the
                        // numpad (numeric zip codes) or the IME view (all others) is opened.
                        csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = true;
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER);
                        csspInputFieldS.SetText(string.Empty, string.Empty);
                        if (SettingDataProvider.IsNumZipCode())
                        {
                            Log.Err("ShowNumpad called.");
                            csspInputFieldS.ShowNumpad();
                        }
                        else
                        {
                            csspInputFieldS.ShowImeView();
                        }
                        break;
                    case PageEvent.PageTerminalApp:
                        ProcessNextStep(NextStepType.NEXT_STEP_TERMINAL);
                        break;
                    case PageEvent.PageRequestRegionList:
                        // Loading is shown before the request and stopped in RegionListRequestCB,
                        // which is the callback passed here.
                        PlayFullScreenLoading("");
                        Log.Err("SendRequest called.");
                        ApiRequest.Instance.SendRequest(ServerApiType.RegionList, RegionListRequestCB, true, "", false);
                        break;
                    case PageEvent.PagePressReturnKey:
                        // Return leaves the wizard when it was entered through provider setup or
                        // hot plug; in every other entry mode it goes back one step.
                        if (SettingActiveData.PROVIDER_SETUP_SETTING == CCommonUtil.wizardEntryMode
                          || SettingActiveData.HOT_PLUG_SETTING == CCommonUtil.wizardEntryMode)
                        {
                            ProcessNextStep(NextStepType.NEXT_STEP_EXIT);
                        }
                        else
                        {
                            ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        }
                        break;
                    case PageEvent.PagePressRightKey:
                        // Any open IME is closed first. From the checkbox or button, Right means
                        // proceed or skip. From the input field or a null component (OnKeyEvent),
                        // it moves focus to the checkbox when there is one, and otherwise proceeds
                        // in the same way. This test uses bAllLocSelected, while Mouseclick reads
                        // the checkbox's Checked state.
                        csspInputFieldS?.HandleImeEvent(null, new ImeEntryViewArgs(InputFieldEventType.HideByOthers, ""));
                        // Example in all-locations mode: the first Right from the input field
                        // focuses the checkbox, and a second Right from the checkbox runs the
                        // skip-or-proceed check.
                        if (com == allLocationbox || com == basicButton)
                        {
                            bool bIsSkip = true;
                            if (VconfUtil.CheckEnteredZipcode() &&
                                (CommonData.curSettingViewInfo.strCityZipCode != string.Empty || CommonData.curSettingViewInfo.bAllLocSelected))
                            {
                                bIsSkip = false;
                            }
                            SelectConfig(bIsSkip);
                        }
                        else
                        {
                            if(allLocationbox != null)
                            {
                                FocusManager.Instance.SetCurrentFocusView(allLocationbox);
                            }
                            else
                            {
                                bool bIsSkip = true;
                                if (VconfUtil.CheckEnteredZipcode() &&
                                    (CommonData.curSettingViewInfo.strCityZipCode != string.Empty || CommonData.curSettingViewInfo.bAllLocSelected))
                                {
                                    bIsSkip = false;
                                }
                                SelectConfig(bIsSkip);
                            }
                        }
                        break;
                    case PageEvent.PagePressLeftKey:
                        // Left from the input field or button goes back a step; from anything
                        // else, such as the checkbox, focus returns to the input field. Left from
                        // OnKeyEvent does not come here, since it calls ProcessNextStep directly.
                        if (com == csspInputFieldS || com == basicButton)
                        {
                            ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        }
                        else
                        {
                            FocusManager.Instance.SetCurrentFocusView(csspInputFieldS);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        //获取第一次进入设置的TTS信息
        private void GetFirstEnterTTS()
        {
            // Builds firstEnterTTS piece by piece: the step text when both step values are known,
            // then title and subtitle, then a part that depends on the data. Without a zip code it
            // reads either the checked checkbox and button, or the example, hint and text-box
            // role. With a zip code it reads the field, text-box role, button and button role. An
            // exception leaves whatever text was built so far.
            Log.Start();
            try
            {
                firstEnterTTS = string.Empty;

                if (!string.IsNullOrEmpty(currentStepNum) &&
                    !string.IsNullOrEmpty(totalStepCount))
                {
                    // The format receives totalStepCount before currentStepNum; the resource text
                    // decides where each appears.
                    firstEnterTTS = string.Format((string)CSSPTextResources.TextResources.Resources.TV_MIX_STEP_OF, totalStepCount, currentStepNum);
                }

                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, titleTextBox?.Text, ", ");
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, subtitle1TextBox?.Text, ", ");

                SettingViewInfo? pSettingViewInfo = CommonData.curSettingViewInfo;

                // Location data is refreshed before choosing the wording, so the branch below
                // reflects stored location information and not only the field's current text.
                CCommonUtil.GetLocationInfor(ref pSettingViewInfo);

                if (string.IsNullOrEmpty(pSettingViewInfo.strCityZipCode))
                {
                    if (pSettingViewInfo.bAllLocSelected)
                    {
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, allLocationbox.MainText, ", ");
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC, ", ");
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.COM_TV_SID_SELECTED_KR_SELECT, ", ");
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, basicButton.Text, ", ");
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
                    }
                    else
                    {
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, example?.Text, ", ");
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, csspInputFieldS.HintText, ", ");
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.TV_SID_TEXT_BOX, ", ");
                    }
                }
                else
                {
                    Log.Err("it has previous configure");

                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, csspInputFieldS.Text, ", ");
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.TV_SID_TEXT_BOX, ", ");
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, basicButton.Text, ", ");
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            Log.End();
        }

        // 发送配置文件请求
        private void ConfigurationReqCB()
        {
            // Callback for the Configuration request that Create sends when page support is
            // undetermined. The provider handles the response first and loading is hidden; then
            // network, access token and support are checked in that order, and the first failing
            // check shows its popup or leaves the page. Only when all pass is the body rendered
            // and data prepared.
            Log.Start();

            SettingDataProvider.ConfigurationRequestCB();
            HideNativeLoading("ZipCodePage");

            if (false == CCommonUtil.IsNetworkEabled())
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdNetworkError, PageBackEventCB, 30, "P_PopupSmallBottom_01");
            }
            else if (false == VconfUtil.CheckATokenAvailable())
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdATokenNotAvailable, PageBackEventCB, 30, "P_PopupSmallBottom_01");
            }
            else if (false == VconfUtil.CheckSupportSetting())
            {
                if (pageDirection == "next")
                {
                    // The unsupported status is written only when moving forward; going back just
                    // switches the page.
                    VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                }
                
                SwitchPage("ZipCodePage", GetNextStepType(pageDirection));
            }
            else
            {
                //zipcode情况下，还是需要加载配置文件展示信息供用户选择
                RenderBodyPart();
                PreparingData();

            }
        }

        private void PreparingData()
        {
            // In the EWBS case only the automatic state change is disabled and loading hidden,
            // with no data fetched. Otherwise location data is filled in when no zip code is set,
            // KR gets a recommended zip code, and the PNP mode decides between skipping the page
            // at once (mode 3) and GetLocalData.
            Log.Start();

            if (!EwbsUtil.CheckIfEWBSCase())
            {
                try
                {
                    SettingViewInfo? pSettingViewInfo = CommonData.curSettingViewInfo;

                    if (string.IsNullOrEmpty(pSettingViewInfo.strCityZipCode))
                    {
                        CCommonUtil.GetLocationInfor(ref pSettingViewInfo);
                        Log.Err($"strCityName:{pSettingViewInfo.strCityName}," +
                                   $"bAllLocSelected:{pSettingViewInfo.bAllLocSelected}");
                    }

                    if (VconfUtil.GetCountryCode() == "KR")
                    {
                        Log.Err("SendRequest called.");

                        //韩国先尝试获取推荐邮编，只能在zipcode 界面获取，无法再region获取过程获取.
                        if (csspInputFieldS != null)
                        {
                            csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                        }

                        // With a cached region list the recommendation is computed right away;
                        // otherwise it is computed later in VerifyRecommenderRegion once the
                        // region request returns.
                        if (!ApiRequest.Instance.CheckRegionListAvailable())
                        {
                            ApiRequest.Instance.SendRequest(ServerApiType.RegionList, VerifyRecommenderRegion, true, "", false);
                        }
                        else
                        {
                            RecommenderUtil.Instance.GetRecommendZipCode(ref CommonData.curSettingViewInfo);
                        }
                    }
                          
                    PnpMode mode = SettingDataProvider.GetPnpMode();

                    // Mode 3 hides loading and proceeds as if the entry were confirmed; the return
                    // keeps GetLocalData from running afterwards.
                    if (mode == PnpMode.PNP_LOC_MODE3)
                    {
                        Log.Err("pnp_mode equal to 3, just skip the zipcode page directly");
                        HideNativeLoading("ZipCodePage");
                        SelectConfig(false);
                        return;
                    }

                    GetLocalData(mode);
                }
                catch (Exception e)
                {
                    Log.Err(e.ToString());
                }
            }
            else
            {
                csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                HideNativeLoading("ZipCodePage");
            }
        }

        private void GetLocalData(PnpMode mode)
        {
            Log.Start();
            // Debug.Assert only runs in debug builds; in release builds a NONE mode still reaches
            // the sequence check below.
            Debug.Assert(PnpMode.PNP_LOC_NONE != mode);

            CHECK_DATA_SEQUENCE eCheckStep = ZipCodePageUtil.GetCheckSequence();

            // Pre-configured data is verified against the server in UpdateSavedProvider, with
            // automatic selection disabled so the field does not start editing.
            if (CHECK_DATA_SEQUENCE.CHECK_PRE_CONFIGURE == eCheckStep)
            {
                csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                // pg08.1N-001 STEP1-3: Pre-Configure 데이터 존재 시 홈체널 자동 입력
                UpdateSavedProvider();
            }
            else
            {
                // Without pre-configured data both the current and the primary info are reset, so
                // a later PageRefresh event restores an empty state.
                zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_EMPTY;
                CommonData.curSettingViewInfo.Reset();
                CommonData.primarySettingViewInfo.Reset();
                HideNativeLoading("ZipCodePage");

                // The numpad opens directly only when ShowNumberDirect allows it and this app or
                // the native app has focus; otherwise the page shows Later and takes focus
                // normally.
                if(ZipCodePageUtil.ShowNumberDirect() &&
                    (UIUtil.GetFocusedAppId() == CommonData.curAppID ||
                     UIUtil.GetFocusedAppId() == CommonData.nativeAppID))
                {
                    PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                    UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, false);
                    FocusManager.Instance.SetCurrentFocusView(csspInputFieldS);
                    csspInputFieldS.SetText(string.Empty, string.Empty);
                    csspInputFieldS.ShowNumpad();
                }
                else
                {
                    csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                    UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, true);
                }
              
            }



        }

        private void UpdateSavedProvider()
        {
            // Fills in missing zip code or city name from stored location data. Without a cached
            // lineup it sets CHECKING and sends the lineup request, so the result arrives in
            // ProviderListRequestCB and loading stays visible until then. With a cached lineup it
            // moves straight to NORMAL; unlike the callback's success path, this branch writes no
            // cache or vconf values.
            try
            {
                Log.Start();

                SettingViewInfo? pSettingViewInfo = CommonData.curSettingViewInfo;
                if (pSettingViewInfo.strCityZipCode == string.Empty || pSettingViewInfo.strCityName == string.Empty)
                {
                    Log.Err("refresh zipcode and cityname");
                    CCommonUtil.GetLocationInfor(ref pSettingViewInfo);
                }

                // Serialising and then parsing through JObject produces an indented JSON dump for
                // the log.
                Log.All(JObject.Parse(JsonConvert.SerializeObject(pSettingViewInfo)).ToString());

                if (!ApiRequest.Instance.CheckLineupListAvailable())
                {
                    zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_CHECKING;
                    ServerApiType eApiType = SettingDataProvider.UpdateHeadendType(pSettingViewInfo.strCityZipCode);

                    Log.Err("SendRequest called.");
                    ApiRequest.Instance.SendRequest(eApiType, ProviderListRequestCB, true, pSettingViewInfo.strCityZipCode, false);
                }
                else
                {
                    zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_NORMAL;
                    HideNativeLoading("ZipCodePage");

                    UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT, true);

                    if ((UIUtil.GetFocusedAppId() == CommonData.curAppID) ||
                             (UIUtil.GetFocusedAppId() == CommonData.nativeAppID))
                    {
                        if (PopupMgr.Instance.ShowPopup(PopupID.PopupIdChangeProvider, PageBackEventCB, 30, "P_PopupBasicBottom_02"))
                        {
                            isPopupShowing = true;

                        }
                    }
                }

            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        public override void ProcessNextStep(NextStepType eNextType)
        {
            // Success, terminal and skip each send the manual KPI event and record their own
            // status string; EXIT records the skip status only when nothing was chosen; BACK
            // records nothing. Every type then sends the page KPI and switches page; after the
            // switch, ProviderSelPage is told it is unsupported when there is no zip code and no
            // all-locations choice, or in the EWBS case.
            Log.Err($"eOptType:{eNextType}");

            //zipcode skip
            if (NextStepType.NEXT_STEP_SUCESS == eNextType ||
                NextStepType.NEXT_STEP_TERMINAL == eNextType ||
                NextStepType.NEXT_STEP_SKIP == eNextType)
            {
                //send KPI
                CSSPKPILog.Instance.SendKpiEvent082Log(CommonData.curSettingViewInfo.strCityZipCode, "manual");

                if(eNextType == NextStepType.NEXT_STEP_SUCESS)
                {
                    VconfUtil.SetString("db/provider_setup/status", "only_support_zipcode");
                }
                else if(NextStepType.NEXT_STEP_TERMINAL == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "network_disconnect");
                }
                else
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_skip_zipcode");
                }
            }
            else if(NextStepType.NEXT_STEP_EXIT == eNextType)
            {
                // Example: EXIT with an empty zip code and all-locations false writes the skip
                // status; with all-locations true nothing is written.
                if(!CommonData.curSettingViewInfo.bAllLocSelected && CommonData.curSettingViewInfo.strCityZipCode ==string.Empty )
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_skip_zipcode");
                }
            }


            CSSPKPILog.Instance.SendKpiPG024PageLog(eNextType, LaunchManager.Instance.kpiData);

            SwitchPage("ZipCodePage", eNextType);

            Log.Err($"ZipCode = " + CommonData.curSettingViewInfo.strCityZipCode);
            Log.Err($"bAllLocSelected = {CommonData.curSettingViewInfo.bAllLocSelected}");

            if ((CommonData.curSettingViewInfo.strCityZipCode == string.Empty && CommonData.curSettingViewInfo.bAllLocSelected == false) || EwbsUtil.CheckIfEWBSCase())
            {
                MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
            }
        }



        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down events are handled. Back and Right go through PageBackEventCB with a
            // null component, Left goes back directly, More opens the input field unless the
            // numpad is showing, and Color is swallowed. Returning true consumes the key; false
            // leaves it to other handlers.
            try
            {
                DisplayState eDisPlayState = SettingDataProvider.GetProviderDisPlayState();
                Log.Err($"keyName: {e.Key.KeyPressedName},keyState: {e.Key.State}");

                if (e.Key.State == Key.StateType.Down)
                {
                    switch (UIUtil.ReverseKey(e?.Key?.KeyPressedName))
                    {
                        case "XF86Back":
                            PageBackEventCB(null, PageEvent.PagePressReturnKey);

                            return true;

                        case "Left":
                            ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                            return true;

                        case "Right":
                            PageBackEventCB(null, PageEvent.PagePressRightKey);
                            return true;

                        case "XF86More":
                            // if more key pressed when location|cityname showing
                            if (csspInputFieldS.showingOSDStyle == FUNCTIONOSD_STATUS.NUMPAD_SHOW)
                            {
                                Log.Err("NumPad is showing,forbidden KEY_MORE.");
                                return true;
                            }
                            // The More key opens the input field only in the all-locations or
                            // no-location display states, or when zip codes are numeric; in every
                            // other case the key is still consumed.
                            if (DisplayState.PROVIDER_DISPLAY_ALL_LOC == SettingDataProvider.GetProviderDisPlayState()
                              || DisplayState.PROVIDER_DISPLAY_NO_LOC == SettingDataProvider.GetProviderDisPlayState()
                              || SettingDataProvider.IsNumZipCode())
                            {
                                csspInputFieldS.OnInputFieldClick();
                            }

                            return true;

                        case "XF86Color":
                            Log.Err("forbidden KEY_COLOR.");
                            return true;

                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// 创建按钮
        /// </summary>
        /// <param name="strBtnText">按钮文本内容</param>
        private void CreateButton(string strBtnText)
        {
            // The button is built once while basicButton is null, with its key, mouse and focus
            // handlers; every call, including the first, then sets the text and updates the
            // BUTTONS layout.
            Log.Err("strBtnText: " + strBtnText);
            if (null == basicButton)
            {
                Log.Err("create button.");
                buttonsLayout = template.GetAreaLayout("BUTTONS");

                basicButton = new ButtonBasicText("C_ButtonBasicText_01",null)
                {
                    UnitSize = new UnitSize(49, 10),
                    Focusable = true,
                };

                basicButton.KeyEvent += OnButtonKeyEvent;

                mouseSupport.SetMouseEvent(basicButton);

                // Like InputFieldFocusedCB: the first focus on the page plays the intro from
                // GetFirstEnterTTS, later focus reads the button text followed by the button role.
                basicButton.FocusGained += (o, e) =>
                {
                    Log.Err("basicButton.FocusGained");

                    bIsFocusSet = true;
                    if (bIsFirstEnter)
                    {
                        GetFirstEnterTTS();
                        TtsUtil.Instance.Play(firstEnterTTS);
                        bIsFirstEnter = false;
                    }
                    else
                    {
                        string str = basicButton.Text;
                        str = TtsUtil.Instance.ConcatTtsText(str, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
                        TtsUtil.Instance.Play(str);
                    }
                };

                buttonsLayout.Add(basicButton);
            }

            basicButton.Text = strBtnText;

            buttonsLayout.UpdateLayout();
        }

        /// <summary>
        /// 更新按钮
        /// </summary>
        /// <param name="strBtnText">按钮文本内容</param>
        private void UpdateDynamicText(string strBtnText = "", bool bSetFocus = true)
        {
            // An empty strBtnText keeps the current button text, as Show relies on. The wizard is
            // told Skip exactly when the text is Later, otherwise Next. Mode NONE then forces Skip
            // and blanks subtitle, field and example; any other mode refreshes the zip text
            // (unless the display state has no input) and recomputes the subtitle. Finally the
            // checkbox, the template and, when requested, focus are updated.
            try
            {
                if (!string.IsNullOrEmpty(strBtnText) && null != basicButton)
                {
                    basicButton.Text = strBtnText;
                }

                PnpMode mode = SettingDataProvider.GetPnpMode();
                Log.Err($"bSetFocus: {bSetFocus},btnText: {basicButton?.Text}-{strBtnText}," +
                           $"PnpMode:{mode}");

                // Example: a call with SID_NEXT in mode 1 sends Show_Next_Btn; a call with an
                // empty text while the button still reads Later sends Show_Skip_Btn.
                if(basicButton?.Text == CSSPTextResources.TextResources.Resources.SID_LATER)
                {
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Show_Skip_Btn");
                }
                else
                {
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Show_Next_Btn");
                }

                // In mode NONE this Skip message follows the one sent above, so the wizard's last
                // instruction is Skip whatever the button text is.
                if (mode == PnpMode.PNP_LOC_NONE)
                {
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Show_Skip_Btn");
                    UIUtil.SetTextBoxText(ref subtitle1TextBox, CSSPTextResources.TextResources.Resources.TV_SID_CONNECTING_SERVER_PROVIDRS_LOAD);
                    ZipCodePageUtil.SetInputFieldText(ref csspInputFieldS, string.Empty);
                    UIUtil.SetTextBoxText(ref example, string.Empty);

                }
                else
                {
                    SettingViewInfo? pSettingViewInfo = CommonData.curSettingViewInfo;
                    Log.All(JObject.Parse(JsonConvert.SerializeObject(pSettingViewInfo)).ToString());

                    if (!(DisplayState.PROVIDER_DISPLAY_NO_INPUT == SettingDataProvider.GetProviderDisPlayState()))
                    {
                        Log.Start();
                        UpdateZipCodeText();

                    }

                    UIUtil.SetTextBoxText(ref subtitle1TextBox, ZipCodePageUtil.GetSubTitleText(csspInputFieldS, basicButton));

                }

                allLocationbox?.UpdateAllLocStatus();

                template?.Update();
                template?.Show();

                if (bSetFocus)
                {
                    SetPageFocus();
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

        }

        /// <summary>
        /// 遥控器按键事件处理函数
        /// </summary>
        /// <param name="source">对象</param>
        /// <param name="e">事件信息</param>
        private bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            // Enter keys act like a mouse click on the button; Right is sent as coming from the
            // button, so PagePressRightKey takes its skip-or-proceed branch instead of moving
            // focus.
            Log.Start();
            try
            {
                Log.Err($"KeyPressedName: {e.Key.KeyPressedName},State: {e.Key.State}");

                if (e.Key.State == Key.StateType.Down)
                {
                    switch (UIUtil.ReverseKey(e?.Key?.KeyPressedName))
                    {
                        case "Return":
                        case "KP_Enter":
                            Mouseclick(basicButton, null);
                            return true;

                        case "Right":
                            PageBackEventCB(basicButton, PageEvent.PagePressRightKey);
                            return true;

                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }

            return false;
        }

        public override void Create(string pageDirection, string totalStepCount, string currentStepNum)
        {
            try
            {
                // Records the KPI start time and step values, then CheckToSkip decides support and
                // can update bIsFirstShow. The flags are reset for a fresh visit: the intro is
                // spoken again, isLoadingShowing blocks SetPageFocus, and no focus is recorded.
                // Unsupported pages leave after a timer, supported ones render at once, and
                // undetermined ones wait for the configuration request. Any exception leaves the
                // page and reports both pages as unsupported.
                Log.Start();

                LaunchManager.Instance.kpiData.startPageTime = DateTime.UtcNow;

                this.pageDirection = pageDirection;
                this.totalStepCount = totalStepCount;
                this.currentStepNum = currentStepNum;

                pageSupport = ZipCodePageUtil.CheckToSkip(ref bIsFirstShow);

                bIsFirstEnter = true;
                isLoadingShowing = true;
                bIsFocusSet = false;

                if (pageSupport == PageSupported.NotSupported)
                {
                    // The switch is delayed by a 1000 ms timer handled in TimerDelaySwitchCB,
                    // while the wizard is told at once that neither page is supported.
                    TimerUtil.StartTimer(ref pageWaitingTimer, 1000, TimerDelaySwitchCB);
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "NotSupport");
                    MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                }
                else
                {
                    CreateTemplate();
                    if (pageSupport == PageSupported.Supported)
                    {
                        RenderBodyPart();
                        PreparingData();
                        MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Support");
                        // ProviderSelPage support follows the EWBS check, while this page itself
                        // is always reported as supported here.
                        if (!EwbsUtil.CheckIfEWBSCase())
                        {
                            MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "Support");
                        }
                        else
                        {
                            MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                        }
                    }
                    else
                    {
                        Log.Err("SendRequest called.");
                        ApiRequest.Instance.SendRequest(ServerApiType.Configuration, ConfigurationReqCB, true, "", false);
                    }
                }

            }
            catch (Exception e)
            {
                Log.All(e.ToString());

                SwitchPage("ZipCodePage", GetNextStepType(pageDirection));
                MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "NotSupport");
                MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");

            }
        }

        public override void Show()
        {
            try
            {
                // Refreshes without changing the button text and takes focus only if nothing on
                // the page has taken it yet.
                Log.Start($"inputfield edit status: {csspInputFieldS?.EnableChangeStateFromFocusedToSelectedAutomatically}");
                UpdateDynamicText("", !bIsFocusSet);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        public override void Hide()
        {
            // Removes the title texts and the button from the template and unhooks the button's
            // mouse and key handlers. It then closes the IME, resets the OSD state, disposes the
            // input field and clears the reference, disposes the checkbox, and finally runs the
            // base Hide.
            Log.Start();

            try
            {
                UIUtil.RemoveTemplateItem(ref template, "NECK", titleTextBox);
                UIUtil.RemoveTemplateItem(ref template, "NECK", subtitle1TextBox);
                UIUtil.RemoveTemplateItem(ref template, "NECK", subtitle2TextBox);

                mouseSupport?.RemoveMouseEvent(basicButton);

                if (null != basicButton)
                {
                    basicButton.KeyEvent -= OnButtonKeyEvent;
                }

                UIUtil.RemoveTemplateItem(ref template, "BUTTONS", basicButton);

                if (null != csspInputFieldS)
                {
                    csspInputFieldS.DestroyImeView();
                    csspInputFieldS.showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
                    csspInputFieldS.Dispose();
                    csspInputFieldS = null;
                }

                allLocationbox?.Dispose();

                base.Hide();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        private void UpdateZipCodeText()
        {
            // While a pre-configure check is running only the example is cleared. A known zip code
            // with no OSD showing puts the zip code or the city name into the field, depending on
            // IsSupportLocationCity. Otherwise the example shows the configuration's sample zip
            // code in modes 1 and 3, and the field gets the sample zip code as well.
            try
            {
                Log.Err($"zipCodeStatus = {zipCodeStatus}");

                if(zipCodeStatus == ZipCodeStatus.ZIP_CODE_IS_CHECKING)
                {
                    UIUtil.SetTextBoxText(ref example, string.Empty);
                    return;
                }
                SettingViewInfo? pSettingViewInfo = CommonData.curSettingViewInfo;
                ConfigurationResponse? resp = ApiRequest.Instance.GetConfigurationResp();

                Log.Err("strCityZipCode:" + pSettingViewInfo?.strCityZipCode + ",strCityName:" + pSettingViewInfo?.strCityName);

                if (!string.IsNullOrEmpty(pSettingViewInfo?.strCityZipCode) && csspInputFieldS?.showingOSDStyle == FUNCTIONOSD_STATUS.OSD_HIDDEN)
                {
                    //show location or zipcode
                    if (false == ZipCodePageUtil.IsSupportLocationCity())
                    {
                        ZipCodePageUtil.SetInputFieldText(ref csspInputFieldS, pSettingViewInfo?.strCityZipCode);
                    }
                    else
                    {
                        ZipCodePageUtil.SetInputFieldText(ref csspInputFieldS, pSettingViewInfo?.strCityName);
                    }


                    UIUtil.SetTextBoxText(ref example, string.Empty);

                }
                else
                {
                    Log.Start();

                    UIUtil.SetTextBoxText(ref example, string.Empty);

                    PnpMode mode = SettingDataProvider.GetPnpMode();
                    // Example: mode 1 with sample_zipcode "12345" sets the example to the example
                    // label followed by ": 12345"; with an empty sample the example stays blank.
                    if ((PnpMode.PNP_LOC_MODE1 == mode
                            || PnpMode.PNP_LOC_MODE3 == mode)
                            && !string.IsNullOrEmpty(resp?.sp_config?.sample_zipcode))
                    {
                        UIUtil.SetTextBoxText(ref example, CSSPTextResources.TextResources.Resources.COM_MIS_TEXT_FTP_EXAMPLE_P + ": " + resp?.sp_config?.sample_zipcode);
                    }

                    allLocationbox?.UpdateAllLocStatus();

                    ZipCodePageUtil.SetSampleZipcode(ref csspInputFieldS);
                }

                Log.Err($"EnableChangeStateFromFocusedToSelectedAutomatically = {csspInputFieldS?.EnableChangeStateFromFocusedToSelectedAutomatically}");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }


        public void SetPageFocus()
        {
            // Focus is left alone while a popup, loading or an OSD is showing. In the EWBS case
            // the field gets focus when the zip code is empty or the button reads Later, otherwise
            // the button does. In other cases the field gets focus when the button reads Later, or
            // when no entered zip code is recorded and the zip code is empty; otherwise the button
            // gets it.
            Log.Start($"isLoadingShowing = {isLoadingShowing}" +
                $",showingOSDStyle = {csspInputFieldS?.showingOSDStyle}");

            SettingViewInfo? pSettingViewInfo = CommonData.curSettingViewInfo;

            //执行dp，更新页面前，如果popup在显示或者zipcode list在获取，不执行dp。
            if (!isPopupShowing && !isLoadingShowing &&
                csspInputFieldS?.showingOSDStyle == FUNCTIONOSD_STATUS.OSD_HIDDEN)
            {
                // Defaults to Later when no button exists, so focus then goes to the input field.
                string strBottonText = CSSPTextResources.TextResources.Resources.SID_LATER;

                if (null != basicButton)
                {
                    strBottonText = basicButton.Text;
                }

                if (EwbsUtil.CheckIfEWBSCase())
                {
                    Log.Err("strCityZipCode:" + pSettingViewInfo.strCityZipCode);

                    if (csspInputFieldS != null && (string.Empty == pSettingViewInfo.strCityZipCode || strBottonText == CSSPTextResources.TextResources.Resources.SID_LATER))
                    {
                        Log.Err("InputField SetFocus");
                        ZipCodePageUtil.SetFocus(csspInputFieldS);
                    }
                    else
                    {
                        if (null != basicButton)
                        {
                            ZipCodePageUtil.SetFocus(basicButton);
                        }
                    }
                }
                else
                {
                    if (csspInputFieldS != null && strBottonText == CSSPTextResources.TextResources.Resources.SID_LATER)
                    {
                        Log.Err("Set Focus to inputfield");
                        ZipCodePageUtil.SetFocus(csspInputFieldS);
                    }
                    else if (csspInputFieldS != null && !VconfUtil.CheckEnteredZipcode() && pSettingViewInfo.strCityZipCode == string.Empty)
                    {
                        Log.Err("Set Focus to inputfield");
                        ZipCodePageUtil.SetFocus(csspInputFieldS);
                    }
                    else if (null != basicButton)
                    {
                        Log.Err("Set Focus to button.");
                        ZipCodePageUtil.SetFocus(basicButton);
                    }
                }
            }
            else
            {
                Log.Err("Don't set focus.");
            }

        }

        private bool TimerDelaySwitchCB(object source, EventArgs e)
        {
            // Runs after the delay set in Create for unsupported pages: it hides loading, leaves
            // in the direction the page was entered from, and stops its own timer.
            Log.Start();
            HideNativeLoading("ZipCodePage");
            SwitchPage("ZipCodePage", GetNextStepType(pageDirection));

            TimerUtil.StopTimer(ref pageWaitingTimer, TimerDelaySwitchCB);

            return false;
        }

        private void SelectConfig(bool isShowSkipPopup)
        {
            // In the EWBS case the zip code is stored for EWBS and the page succeeds at once. When
            // asked to skip, only the skip popup is shown and its events decide what follows.
            // Otherwise a lineup request without a callback is started if none is cached, and the
            // page succeeds without waiting for it.
            Log.Err($"isShowSkipPopup is {isShowSkipPopup}");

            if(EwbsUtil.CheckIfEWBSCase())
            {
                EwbsUtil.SetEWBSZipCode(CommonData.curSettingViewInfo.strCityZipCode);
                ZipCodePageUtil.SetRemoteContentConfig(true);
                ProcessNextStep(NextStepType.NEXT_STEP_SUCESS);
            }
            else if (isShowSkipPopup)
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdSkipSettingProvider, PageBackEventCB, 30, "P_PopupSmallBottom_01");
            }
            else
            {
                // isShowSkipPopup is always false in this branch, so the remote content
                // configuration is set to false here.
                ZipCodePageUtil.SetRemoteContentConfig(isShowSkipPopup);
                //如果缓存数据里的info不可用的情况下，单独主动获取
                if (!ApiRequest.Instance.CheckLineupListAvailable())
                {
                    ServerApiType eApiType = SettingDataProvider.UpdateHeadendType(CommonData.curSettingViewInfo.strCityZipCode);
                    Log.Err("SendRequest called.");

                    ApiRequest.Instance.SendRequest(eApiType, null, false, CommonData.curSettingViewInfo.strCityZipCode, false);
                }

                ProcessNextStep(NextStepType.NEXT_STEP_SUCESS);
            }
        }

        private void SetCityInfoCB(object source, System.EventArgs args)
        {
            // Runs when an entry is confirmed. EWBS stores the zip code and shows Next with focus,
            // without a server request. Otherwise an empty entry gets the empty popup; a non-empty
            // one switches to Next without focus, shows loading and asks for the lineup of that
            // zip code.
            SettingViewInfo infor = CommonData.curSettingViewInfo;
            Log.Err($"strCityZipCode:{infor.strCityZipCode}," +
                       $"strCityName:{infor.strCityName}," +
                       $",bAllLocSelected:{infor.bAllLocSelected}");

            if (EwbsUtil.CheckIfEWBSCase())
            {
                EwbsUtil.SetEWBSZipCode(CommonData.curSettingViewInfo.strCityZipCode);                
                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT, true);
            }
            else
            {
                if (infor.strCityZipCode == string.Empty  && infor.strCityName == string.Empty && infor.bAllLocSelected == false)
                {
                    PopupMgr.Instance.ShowPopup(PopupID.PopupIdZipCodeIsEmpty, PageBackEventCB, 30, "P_PopupSmallBottom_01");
                }
                else
                {
                    ServerApiType eApiType = SettingDataProvider.UpdateHeadendType(CommonData.curSettingViewInfo.strCityZipCode);

                    UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT, false);

                    PlayFullScreenLoading("");

                    Log.Err("SendRequest called.");

                    // NORMAL is set before sending so ProviderListRequestCB treats the reply as a
                    // user entry and proceeds through SelectConfig(false) instead of running the
                    // pre-configure path.
                    zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_NORMAL;
                    ApiRequest.Instance.SendRequest(eApiType, ProviderListRequestCB, true, CommonData.curSettingViewInfo.strCityZipCode, false);
                }
             }
        }

        public override void HidePopupIfFocusOut()
        {
            try
            {
                Log.Start();
                // Closes the common popup, cancels the location popup and IME, and clears focus;
                // resetting bIsFocusSet lets the next Show take focus again.
                PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                // This function is used only CSSPInputField triggers showing popup
                csspInputFieldS?.HandleLocationPopupEvent(null, new InputFieldData(InputFieldEventType.CancelEvent, "", ""));
                csspInputFieldS?.HandleImeEvent(null, new ImeEntryViewArgs(InputFieldEventType.CancelEvent, ""));
                FocusManager.Instance.ClearFocus();
                bIsFocusSet = false;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
     }
}
