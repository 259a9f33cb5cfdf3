using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.CommonSearch.StateMachine;
using static Tizen.TV.Service.CommonSearch.StateMachine.EntryViewState;
using static Tizen.TV.Service.CommonSearch.StateMachine.SearchResultViewState;

namespace Tizen.TV.Service.CommonSearch
{
    internal class LandingPageView : ScrollView
    {
        VoiceHintBanner banner = null;
        Layout contentLayout = null;
        ScrollItemLayout textContentLayout = null;

        RecentSearchSelectionList rsList = null;
        RecentSearchKeywordList keywordList = null;
        SearchOptionsList optionList = null;

        GotoTop gotoTop = null;

        List<UgList> ugLists = new List<UgList>();
        string firstInLandingPageTtsPrefix = SearchTextResources.TextResources.Resources.COM_TV_SID_SEARCH;

        public LandingPageView() : base("C_ScrollViewV_02")
        {
            SearchLogger.Log("in");
            Name = "landingPageScrollView";
            ExpandClippingWidthToUIArea = false;
            ScrollBarEnabled = false;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FromParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FromParent;
            CreateLandingView();
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, OnRecentSelectionChanged);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, OnRecentKeywordChanged);
        }
        private void OnRecentSelectionChanged(Object para)
        {
            SearchLogger.Log("---start---");

            if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() > 0)
            {
                SearchLogger.Log("---Show recent selection list---");
                rsList.Show();
            }
            else
            {
                SearchLogger.Log("---Hide recent selection list---");
                rsList.Hide();

                if (para != null)
                {
                    if (ugLists.Count > 0 && ugLists[0] != null)
                    {
                        SearchLogger.Log("---set focus to first uglist list----");
                        ugLists[0].SetFocus();
                    }
                    else if (keywordList.Visibility)
                    {
                        SearchLogger.Log("---set focus to history keyword list----");
                        keywordList.SetFocus();
                    }
                    else
                    {
                        SearchLogger.Log("---set focus to option list----");
                        optionList.SetFocus();
                    }
                }
            }
            UpdateLayout();

            SearchLogger.Log("---end---");
        }

        private void OnRecentKeywordChanged(Object para)
        {
            SearchLogger.Log("---start---");

            if (RecentKeywordCollection.Instance.GetKeywordsCount() > 0)
            {
                keywordList.Show();
            }
            else
            {
                keywordList.Hide();
                if (para != null && para as string == "DELETE_BUTTON")
                {
                    optionList.SetFocus();
                }
            }

            UpdateLayout();

            SearchLogger.Log("---end---");
        }

        private void CreateLandingView()
        {
            SearchLogger.Log("---start---");
            CommonFunction.ResetLandingPageImageloadedCount();

            banner = new VoiceHintBanner();
            Add(banner);
            firstInLandingPageTtsPrefix += banner.GetAllText();

            contentLayout = new Layout(LayoutTypes.LinearVertical);
            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FromParent;
            Add(contentLayout);

            rsList = new RecentSearchSelectionList();
            rsList.firstInLandingPageTtsPrefix = firstInLandingPageTtsPrefix;
            contentLayout.Add(rsList);
            if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() == 0)
                rsList.Hide();

            if (FunctionProvider.Instance.IsSupportUMD())
                RequestRecommendadData();

            textContentLayout = new ScrollItemLayout(LayoutTypes.LinearVertical);
            textContentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            textContentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FromParent;
            textContentLayout.ScrollType = ScrollItemLayout.ScrollTypes.Single;
            textContentLayout.UnitOffset = new Vector2(0f,CommonDefine.LANDING_PAGE_SCROLL_OFFSET);
            textContentLayout.LayoutParam.ItemGap = CommonDefine.LANDING_PAGE_SCROLL_ITEM_GAP;
            contentLayout.Add(textContentLayout);

            keywordList = new RecentSearchKeywordList();
            keywordList.firstInLandingPageTtsPrefix = firstInLandingPageTtsPrefix;
            textContentLayout.Add(keywordList);
            if (RecentKeywordCollection.Instance.GetKeywordsCount() == 0)
                keywordList.Hide();

            optionList = new SearchOptionsList();
            textContentLayout.Add(optionList);

            gotoTop = new GotoTop();
            gotoTop.KeyEvent += GotoTop_KeyEvent;
            gotoTop.gotoTopIcon.Execute += GotoTopIcon_Execute;
            textContentLayout.Add(gotoTop);
            gotoTop.Hide();

            FunctionProvider.Instance.UpdateLayout(textContentLayout);

            if (!FunctionProvider.Instance.IsSupportUMD()) {
                contentLayout.BackgroundImage = ResourceManager.GetSearchPromotionBg();
                contentLayout.LayoutParam.ItemGap = 0;
            } else {
                contentLayout.LayoutParam.ItemGap = CommonDefine.LANDING_PAGE_SCROLL_ITEM_GAP;
            }

            FunctionProvider.Instance.UpdateLayout(contentLayout);

            SearchLogger.Log("---end---");
        }

        private void GotoTopIcon_Execute(object sender, Component.ExecuteEventArgs e)
        {
            SearchLogger.Log("---start---");

            SetDefaultFocus();

            SearchLogger.Log("---end---");
        }

        private bool GotoTop_KeyEvent(object source, KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    SetDefaultFocus();
                    return true;
                }
                else
                {
                   return false;
                }
            }

            return false;
        }

        public void ShowView(bool isVoiceHintRowShown = true)
        {
            SearchLogger.Log("---start----");
            Show();

            KpiLogger.Instance.SendKpiPageOut("na", false);
            KpiLogger.Instance.UpdateKpiPGEnterTime(KpiConstants.PageName.LandingPage);

            SearchLogger.Log("---end----");
        }

        public void HideView()
        {
            SearchLogger.Log("---start----");
            Hide();

            KpiLogger.Instance.SendKpiPageOut("na", true);

            SearchLogger.Log("---end----");
        }

        public void DestoryView()
        {
            SearchLogger.Log("---start----");
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, OnRecentSelectionChanged);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, OnRecentKeywordChanged);

            banner.Unparent();
            banner.Dispose();

            rsList.Unparent();
            rsList.Dispose();
            rsList = null;

            if (FunctionProvider.Instance.IsSupportUMD())
            {
                foreach (UgList ugList in ugLists)
                {
                    ugList.Unparent();
                    ugList.Dispose();
                }
                ugLists.Clear();
            }

            contentLayout.Unparent();
            contentLayout.Dispose();

            optionList.Unparent();
            optionList.Dispose();

            gotoTop.KeyEvent -= GotoTop_KeyEvent;
            gotoTop.gotoTopIcon.Execute -= GotoTopIcon_Execute;
            gotoTop.Unparent();
            gotoTop.Dispose();

            keywordList.Unparent();
            keywordList.Dispose();
            keywordList = null;
            textContentLayout.Unparent();
            textContentLayout.Dispose();

            Unparent();
            Dispose();
            SearchLogger.Log("---end----");
        }

        public void ScreenAngleChangedReset()
        {
            if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
            {
                SearchLogger.Log("-------");
                return;
            }

            SearchLogger.Log("---start----");
            if (!FunctionProvider.Instance.IsSupportUMD()) {
                contentLayout.BackgroundImage = ResourceManager.GetSearchPromotionBg();
                contentLayout.MinimumUnitSize = new UnitSize(CommonDefine.SCREEN_W, CommonDefine.SCREEN_H - CommonDefine.ENTRY_VIEW_AREA_UNIT_H - CommonDefine.LANDING_PAGE_BANNER_H);
            }
            FunctionProvider.Instance.UpdateLayout(banner);
            FunctionProvider.Instance.UpdateLayout(rsList);
            FunctionProvider.Instance.UpdateLayout(keywordList);
            SearchLogger.Log("---end----");
        }

        public void RequestRecommendadData()
        {
            SearchLogger.Log("-----Start-----");

            if (!FunctionProvider.Instance.IsSupportUMD())
            {
                SearchLogger.Log("-----Do not showing ug recommend list if UG is not supported!");
                return;
            }

            if (RecommendationRowsCollection.Instance.GetRecommendationRowsCount() > 0)
            {
                SearchLogger.Log("-----ug recommend data already exists, not request again");
                OnUgDataReady(null);
                return;
            }

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);

            SearchLogger.Log("-----start");

            if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
            {
                SearchLogger.Log("----- CommonFunction.GetCallerID() != searchall !!! , don't request recommendad row !!! return !!! ");
                return;
            }

            RecommendAPI.RequestTerraRecommendadData();
            SearchLogger.Log("-----end");
        }

        private void OnUgDataReady(Object o)
        {
            FunctionProvider.Instance.PerformanceCheck("ON_UG_DATA_READY_START");

            SearchLogger.Log("-----start");
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);

            ShowUgListView();

            if (SearchResultViewState.shownViewType == Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE && !isIMEShown)
            {
                SetDefaultFocus();
            }

            SearchLogger.Log("-----end");

            FunctionProvider.Instance.PerformanceCheck("ON_UG_DATA_READY_END");
        }

        private void ShowUgListView()
        {
            FunctionProvider.Instance.PerformanceCheck("SHOW_UG_LIST_START");

            SearchLogger.Log("-----start");
            int recomListCount = RecommendationRowsCollection.Instance.GetRecommendationRowsCount();
            for (int index = 0; index < recomListCount; index++)
            {
                SearchLogger.Log("RecommendationRowsCollection.Instance.GetRecommendationData(" + index + ").Count " + RecommendationRowsCollection.Instance.GetRecommendationData(index)?.Count);

                if (ugLists.Count > index)
                {
                    DataBridge bridge = ugLists[index].GetList()?.GetBridge() as DataBridge;
                    bridge?.NotifyDataReset(true);
                    bridge?.SetTitleText(RecommendationRowsCollection.Instance.GetGroupTitle(index));
                    continue;
                }

                UgList ugList = new UgList("ug_" + index);
                DataBridge dataBridge = new DataBridge(RecommendationRowsCollection.Instance.GetRecommendationData(index));
                ugList.SetBridge(dataBridge);
                dataBridge.SetTitleText(RecommendationRowsCollection.Instance.GetGroupTitle(index));
#if (VD40U) || (VD40F) || (VD32U) || (VD32F) || (VD28U) || (VD28F) || (VD27U) || (VD27F) || (VD25U) || (VD25F)
                contentLayout.Insert((uint)(1+ index),ugList);
#else
                contentLayout.Insert(1+ index,ugList);
#endif
                ugLists.Add(ugList);

                if (index == 0)
                {
                    ugList.firstInLandingPageTtsPrefix = firstInLandingPageTtsPrefix;
                }
            }

            for (int index = ugLists.Count - 1; index >= recomListCount; index--)
            {
                ugLists[index].Unparent();
                ugLists[index].Dispose();
                ugLists.Remove(ugLists[index]);
            }

            FunctionProvider.Instance.UpdateLayout(contentLayout);
            FunctionProvider.Instance.UpdateLayout(this);
            SearchLogger.Log("-----end");

            FunctionProvider.Instance.PerformanceCheck("SHOW_UG_LIST_END");
        }

        public void SetDefaultFocus() 
        {
            if (!Visibility)
            {
                SearchLogger.Log("landing page view is not shown, not need set focus");
                return;
            }

            Tizen.NUI.FocusManager.Instance.ClearFocus();

            if (rsList.Visibility)
            {
                SearchLogger.Log("---set focus to recent search selection list----");
                rsList.SetFocusToFirstItem();
            }
            else if (ugLists.Count > 0 && ugLists[0].Visibility)
            {
                SearchLogger.Log("---set focus to ug list----");
                ugLists[0].SetFocusToFirstItem();
            }
            else if(RecentKeywordCollection.Instance.GetKeywordsCount() > 0)
            {
                SearchLogger.Log("---set focus to search keyword list----");
                keywordList.SetFocus();
            }

            if (Tizen.NUI.FocusManager.Instance.GetCurrentFocusView() == null)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, null);
                SearchLogger.Log("---landing page no focus----");
            }

            if (banner != null)
                RequestChildOnScreen(banner);
        }

        public void SetFocusFirstItem(bool isDefault = false)
        {
            SearchLogger.Log("---start----");
            if (!Visibility)
            {
                SearchLogger.Log("landing page view is not shown, not need set focus");
                return;
            }

            if (rsList.Visibility)
            {
                SearchLogger.Log("---set focus to recent search selection list----");
                rsList.SetFocus();
            }
            else if (ugLists.Count > 0 && ugLists[0].Visibility)
            {
                SearchLogger.Log("---set focus to ug list----");
                ugLists[0].SetFocus();
            }
            else if (keywordList.Visibility)
            {
                SearchLogger.Log("---set focus to history keyword list----");
                keywordList.SetFocus();
            }
            else
            {
                SearchLogger.Log("---set focus to option list----");
                optionList.SetFocus();
            }

            if (banner != null)
                RequestChildOnScreen(banner);
        }

        public void RestoreInitPosition()
        {
            SearchLogger.Log("");

            if (rsList != null)
            {
                rsList.MoveFocusToFirst();
            }

            if (ugLists.Count > 0)
            {
                foreach (UgList ugList in ugLists)
                {
                    ugList.MoveFocusToFirst();
                }
            }

            RequestChildOnScreen(banner, false);
        }

        public override bool OnKey(Key key)
        {
            SearchLogger.Log("e.Key.State : " + key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + key.KeyPressedName);
            if (key.State == Key.StateType.Down)
            {
                if (key.KeyPressedName == "Up")
                {
                    SearchLogger.Log("rsList.Visibility = " + rsList.Visibility);
                    SearchLogger.Log("FocusManager.Instance.GetCurrentFocusView().Name = " + FocusManager.Instance.GetCurrentFocusView()?.Name);
                    if ( (FocusManager.Instance.GetCurrentFocusView() == rsList.GetList()) ||
                        (!rsList.Visibility && (ugLists.Count > 0) && (FocusManager.Instance.GetCurrentFocusView() == ugLists[0].GetList())) ||
                        (!rsList.Visibility && (ugLists.Count == 0) && keywordList.IsFocused()) ||
                        (!rsList.Visibility && (ugLists.Count == 0) && !keywordList.Visibility && optionList.IsFocused()))
                    {
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, null);
                        return true;
                    }
                }
            }
            return base.OnKey(key);
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();

            if(gotoTop == null || contentLayout == null || textContentLayout == null)
            {
                return;
            }
            SearchLogger.Log("gotoTop.Visibility = " + gotoTop.Visibility);
            SearchLogger.Log("contentLayout.UnitSizeHeight = " + contentLayout.UnitSizeHeight);
            SearchLogger.Log("textContentLayout.UnitSizeHeight = " + textContentLayout.UnitSizeHeight);
            if (gotoTop.Visibility && contentLayout.UnitSizeHeight == textContentLayout.UnitSizeHeight)
            {
                SearchLogger.Log("Hide gotoTop");
                gotoTop.Hide();
            }
            else if (!gotoTop.Visibility && contentLayout.UnitSizeHeight > textContentLayout.UnitSizeHeight)
            {
                SearchLogger.Log("Show gotoTop");
                gotoTop.Show();
            }
        }

        public void CheckRecommendationData()
        {
            if (!FunctionProvider.Instance.IsSupportUMD())
            {
                return;
            }

            if (RecommendationRowsCollection.Instance.IsDataExpired())
            {
                SearchLogger.Log("Request new recommendad data.");
                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
                EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
                RecommendAPI.RequestTerraRecommendadData();
            }
        }
    }
}
