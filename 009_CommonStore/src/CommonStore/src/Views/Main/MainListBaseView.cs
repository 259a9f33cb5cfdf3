/*
 * Holds one horizontal list row of the main screen and wires that row to focus, click and rotation
 * events. RenderView stores the row's data, calls the RenderListView hook, where a derived class
 * must assign listHView, and then configures that list and subscribes its handlers. Focus changes
 * reported by the list feed a genre KPI log and, when TTS is on, a spoken description built by
 * PlayVoiceGuide. Rotation events let the row holding focus tell others whether the ad view should
 * show. DestroyView removes the handlers RenderView added and disposes the list.
 */
using LitJson;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.CommonStore.MainViewCollection;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Base for the main-screen rows; derived classes supply the list through RenderListView and
    /// may extend DestroyView and OnListItemPressed.
    /// </summary>
    internal class MainListBaseView : IBaseView
    {
        protected Layout parentLayout;
        protected CategoryItem categoryItem;
        protected ListHEx listHView;

        /// <summary>
        /// Reads and writes the same field RenderView sets; writing it later does not update
        /// listHView.MainListIndex, which keeps the value given at render time.
        /// </summary>
        public int ListIndex
        {
            set
            {
                listIndex = value;
            }
            get
            {
                return listIndex;
            }
        }

        public ListHEx ListHView
        {
            get
            {
                return listHView;
            }
        }

        /// <summary>
        /// Reads categoryItem directly, so calling it before RenderView has stored a CategoryItem
        /// throws NullReferenceException.
        /// </summary>
        public string TitleText
        {
            get
            {
                return categoryItem.title;
            }
        }

        public CategoryItem CategoryItem
        {
            get
            {
                return categoryItem;
            }
        }

        protected List<List<object>> dataList = new List<List<object>>();
        protected List<object> collection;
        protected int listIndex;
        /// <summary>
        /// Number of rows on the main screen as passed to RenderView; RotateChangeEvent compares it
        /// with 4 in Sero mode.
        /// </summary>
        protected int totalListCount;
        /// <summary>
        /// Read by PlayVoiceGuide, which matches substrings such as "PromotedAppsList",
        /// "CategoryList" or "GenreList" to choose the spoken wording; it must be non-null before a
        /// focus event reaches that method, since Contains is called on it.
        /// </summary>
        protected string ListName;
        /// <summary>
        /// Set by OnListEvent just before PlayVoiceGuide runs; true means focus moved within the
        /// same view, so only a short text is spoken.
        /// </summary>
        private bool inSameList;
        private string curListName = "";
        /// <summary>
        /// Titles indexed by listIndex with 15 slots; RenderView fills only this instance's own
        /// slot, and indices outside 0..14 are skipped both when storing and when reading.
        /// </summary>
        private string[] listTitleArray = new string[15];
        /// <summary>
        /// Compared by IsTheSameView with the prefix of the focused item's name; the starting value
        /// makes the first focus count as a new view, and OnListEvent sets it to "leave" when focus
        /// exits the list so that re-entry is also spoken in full.
        /// </summary>
        private string preViousName = "enterMain";

        public MainListBaseView()
        {
        }

        #region IBaseView track
        public void RenderView(ViewInfo viewInfo = null)
        {
        }

        public void ShowView(ViewInfo viewInfo = null)
        {
        }

        public void HideView(ViewInfo viewInfo = null)
        {
        }

        /// <summary>
        /// The null check lets this run more than once; after it, listHView is null, so any later
        /// use of the list in this instance throws.
        /// </summary>
        public virtual void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Remove("EVENT_ROTATION_CHANGED", new _EventHandler(RotateChangeEvent));
            if (listHView != null)
            {
                listHView.ItemClickEvent -= OnListItemPressed;
                listHView.ListEvent -= OnListEvent;
                CommonFunctions.ComponentDispose(listHView);
                listHView = null;
            }
        }

        public void ResumeView(ViewInfo viewInfo = null)
        {
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
        }
        #endregion

        /// <summary>
        /// Stores all arguments before calling RenderListView, so an override can read collection,
        /// categoryItem and totalListCount as well as the title it receives.
        /// </summary>
        public virtual void RenderView(Layout parentView, List<object> collection, CategoryItem categoryItem, int listIndex, int listCount)
        {
            parentLayout = parentView;
            AppsLogger.Log("RenderView", AppsLogger.LogLevel.LOG_ERROR);
            this.collection = collection;
            this.categoryItem = categoryItem;
            this.listIndex = listIndex;
            this.totalListCount = listCount;

            // The lines after this call dereference listHView at once, so the override must have
            // assigned it or RenderView throws NullReferenceException.
            RenderListView(this.categoryItem.title, listIndex);
            AppsLogger.Log("index value : " + listIndex, AppsLogger.LogLevel.LOG_ERROR);
            // Example: listIndex 2 stores the title in slot 2 for PlayVoiceGuide; listIndex 15 or
            // -1 stores nothing, and that row's voice text then starts with an empty title.
            if (listIndex >= 0 && listIndex < listTitleArray.Length)
            {
                listTitleArray[listIndex] = this.categoryItem.title;
                AppsLogger.Log("listTitle :" + listTitleArray[listIndex], AppsLogger.LogLevel.LOG_ERROR);
            }

            listHView.Padding = new Extents((ushort)OSDDefines.COMMON_PADDING_LEFT, (ushort)OSDDefines.COMMON_PADDING_RIGHT, (ushort)0, (ushort)0);
            listHView.LayoutParam.ExpandWidthToUIArea = true;
            listHView.ClippingEnabled = false;
            listHView.PressFeedbackEnabled = true;
            listHView.ListEvent += OnListEvent;
            listHView.CacheSize = 4;
            listHView.MainListIndex = listIndex;
            listHView.AutoFocusEnabled = false;
            listHView.Focusable = false;
            AddLinearEvent();
            // Removing before adding means calling RenderView again on the same instance leaves
            // one rotation handler, provided EventMediator matches an equal delegate.
            EventMediator.Remove("EVENT_ROTATION_CHANGED", new _EventHandler(RotateChangeEvent));
            EventMediator.On("EVENT_ROTATION_CHANGED", new _EventHandler(RotateChangeEvent));
        }

        /// <summary>
        /// Handles list events; from and to group indices are only logged, and work is done only
        /// for CurrentFocusChanged, whose data is an object array holding the focused component at
        /// index 1.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsLogger.Log("ListEventType : " + e.EventType, AppsLogger.LogLevel.LOG_ERROR);
            int fromGroup = e.param[0];
            int toGroup = e.param[2];
            AppsLogger.Log("listIndex = " + listIndex + ",FromGroupIndex = " + fromGroup + ",ToGroupIndex = " + toGroup, AppsLogger.LogLevel.LOG_ERROR);
            if (e.EventType == ListBase.ListEventType.CurrentFocusChanged)
            {
                Component currentFocus = (e.data as object[])[1] as Component;
                AppsLogger.Log("currentFocus : " + currentFocus, AppsLogger.LogLevel.LOG_ERROR);
                // A -1 in param[2] or param[3], or no focused component, is treated as focus
                // leaving this list.
                if (e.param[2] != -1 && e.param[3] != -1 && currentFocus != null)
                {
                    string curViewName = currentFocus.Name;
                    AppsLogger.Log("curViewName :" + curViewName, AppsLogger.LogLevel.LOG_ERROR);

                    // Example: for listIndex 2 the logged position is "3" when
                    // RecommendedAppsCollection has data and "2" when it is empty.
                    if (curViewName.Contains("Genre"))
                    {
                        JsonData logData = new JsonData();

                        if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
                        {
                            logData["categoryposition"] = (listIndex + 1).ToString();
                        }
                        else
                        {
                            logData["categoryposition"] = listIndex.ToString();
                        }
                        AppsKPILogger.AddEventLog("GENREFOCUSED", logData);
                    }

                    // IsTheSameView must run before PlayVoiceGuide because it updates preViousName
                    // and sets inSameList, which decides between the short and the full spoken
                    // text.
                    if (DeviceInfo.Instance.TTSOn)
                    {
                        AppsLogger.Log("preViewName : " + preViousName, AppsLogger.LogLevel.LOG_ERROR);
                        if (!IsTheSameView(currentFocus))
                        {
                            AppsLogger.Log("not same list, need read more information", AppsLogger.LogLevel.LOG_ERROR);
                            inSameList = false;
                        }
                        else
                        {
                            AppsLogger.Log("same list", AppsLogger.LogLevel.LOG_ERROR);
                            inSameList = true;
                        }
                        PlayVoiceGuide();
                        return;
                    }
                }
                else
                {
                    AppsLogger.Log("leave list ", AppsLogger.LogLevel.LOG_ERROR);
                    preViousName = "leave";
                }
            }
        }
        /// <summary>
        /// Acts only in the row that holds focus, where group and item indices are both
        /// non-negative; that row triggers EVENT_UPDATE_AD_VIEWABLE with -1, logged as show, or 1,
        /// logged as not show.
        /// </summary>
        private void RotateChangeEvent(object obj)
        {
            int groupIndex, itemIndex;
            listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);
            if (groupIndex >= 0 && itemIndex >= 0)
            {
                AppsLogger.Log("This list Has Focus,  listIndex = " + listIndex + ", focused item : (" + groupIndex + "," + itemIndex + ").", AppsLogger.LogLevel.LOG_ERROR);
                // Sero mode example: with 6 rows, focus in listIndex 3 sends 1 and focus in
                // listIndex 1 sends -1; with 4 or fewer rows every row sends -1.
                if (DeviceInfo.Instance.IsSeroMode)
                {
                    if (totalListCount <= 4)
                    {
                        AppsLogger.Log("ADView always show", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", -1);
                    }
                    else if(totalListCount > 4)
                    {
                        if (listIndex >= 3)
                        {
                            AppsLogger.Log("ADView not show", AppsLogger.LogLevel.LOG_ERROR);
                            EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", 1);
                        }
                        else if (listIndex < 3)
                        {
                            AppsLogger.Log("ADView show", AppsLogger.LogLevel.LOG_ERROR);
                            EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", -1);
                        }
                    }
                }
                else
                {
                    // Outside Sero mode only the first row sends -1; rows from index 1 on send 1,
                    // and a negative listIndex sends nothing.
                    if (listIndex == 0)
                    {
                        AppsLogger.Log("ADView show", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", -1);
                    }
                    else if(listIndex >= 1)
                    {
                        AppsLogger.Log("ADView not show", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", 1);
                    }
                }
            }
        }

        /// <summary>
        /// Builds and speaks the text for the focused item; it returns without speaking when a
        /// popup is shown, when the list has no ListHBridge, when either focus index is negative or
        /// when the bridge has no ListItemModel there.
        /// </summary>
        private void PlayVoiceGuide()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (PopupController.IsPopupShow())
            {
                AppsLogger.Log("popup is showing, no need play voice: ", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            AppsLogger.Log("previousViewName :" + preViousName, AppsLogger.LogLevel.LOG_ERROR);
            int groupIndex, itemIndex;
            listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);
            AppsLogger.Log("groupIndex & itemIndex :" + groupIndex + " & " + itemIndex, AppsLogger.LogLevel.LOG_ERROR);

            ListHBridge bridge = listHView.GetBridge() as ListHBridge;
            if (bridge == null)
            {
                return;
            }

            if (groupIndex < 0 || itemIndex < 0)
            {
                AppsLogger.Log("Index was out of range. Must be non-negative", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            ListItemModel data = bridge.GetData(groupIndex, itemIndex) as ListItemModel;
            if (data == null)
            {
                AppsLogger.Log("model is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            curListName = ListName;
            AppsLogger.Log("curListName :" + curListName, AppsLogger.LogLevel.LOG_ERROR);
            string guideForWidgetFocus = "";
            // Promoted lists announce the combined size of two collections; example: 5 basic and 3
            // recommended apps replace "{0}" with "8". Other lists use the item count of group 0
            // from the bridge.
            if (curListName.Contains("PromotedAppsList"))
            {
                int promoteCount = BasicAppsCollection.Instance.DataList.Count;
                int recommendedCount = RecommendedAppsCollection.Instance.DataList.Count;
                guideForWidgetFocus = StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", (promoteCount + recommendedCount).ToString()) + ", ";
            }
            else
            {
                guideForWidgetFocus = StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", bridge.GetItemCount(0).ToString()) + ", ";
            }
            StringBuilder stringBuilder = new StringBuilder();
            string voiceMainText = data.MainText;
            string voiceSubText = "";
            voiceSubText = data.SubText;
            AppsLogger.Log("subText: " + voiceSubText, AppsLogger.LogLevel.LOG_ERROR);
            string installedText = StoreResources.GetText("COM_TV_SID_INSTALLED") + ", ";
            string categoryText = StoreResources.GetText("COM_SID_CATEGORY_KR_CA") + ", ";
            string notAvailableText = StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_AVAIIL_ALL_APPS");
            string appId = data.Id;
            string listTitleVoiceText = "";
            if (listIndex >= 0 && listIndex < listTitleArray.Length)
            {
                listTitleVoiceText = listTitleArray[listIndex];
            }
            AppsLogger.Log("listTitleVoiceText : " + listTitleVoiceText, AppsLogger.LogLevel.LOG_ERROR);

            // Within the same view only the item is spoken: main and sub text joined with no
            // separator for category and genre lists, main text plus the installed label for
            // installed apps, otherwise main text alone.
            if (inSameList)
            {
                AppsLogger.Log("in same list ", AppsLogger.LogLevel.LOG_ERROR);
                if (curListName.Contains("CategoryList") || curListName.Contains("GenreList"))
                {
                    stringBuilder.Clear().Append(voiceMainText).Append(voiceSubText).Append(",");
                }
                else if (WasWrapper.IsInstalledApp(appId))
                {
                    stringBuilder.Clear().Append(voiceMainText).Append(",").Append(StoreResources.GetText("COM_TV_SID_INSTALLED"));
                }
                else
                {
                    stringBuilder.Clear().Append(voiceMainText);
                }
            }
            else
            {
                AppsLogger.Log("not in same list ", AppsLogger.LogLevel.LOG_ERROR);
                // VoiceGuideMgr is a shared instance, so clearing this flag means the app store
                // prefix is spoken only on the first full announcement after it is set, whichever
                // row produces it.
                if (VoiceGuideMgr.Instance.IsFirstEnterIntoApps)
                {
                    VoiceGuideMgr.Instance.IsFirstEnterIntoApps = false;
                    string appStoreText = StoreResources.GetText("COM_SID_APPSTORE_CDNOV_APPS") + ",";
                    if (curListName.Contains("CategoryList") || curListName.Contains("GenreList"))
                    {
                        stringBuilder.Clear().Append(appStoreText).Append(listTitleVoiceText).Append(" ").Append(categoryText).Append(guideForWidgetFocus).Append(voiceMainText).Append(",").Append(voiceSubText).Append(",").Append(notAvailableText);
                    }
                    else if(WasWrapper.IsInstalledApp(appId))
                    {
                        stringBuilder.Clear().Append(appStoreText).Append(listTitleVoiceText).Append(" ").Append(categoryText).Append(guideForWidgetFocus).Append(voiceMainText).Append(",").Append(installedText).Append(notAvailableText);
                    }
                    else
                    {
                        stringBuilder.Clear().Append(appStoreText).Append(listTitleVoiceText).Append(" ").Append(categoryText).Append(guideForWidgetFocus).Append(voiceMainText).Append(",").Append(notAvailableText);
                    }
                }
                else if (curListName.Contains("CategoryList") || curListName.Contains("GenreList"))
                {
                    stringBuilder.Clear().Append(listTitleVoiceText).Append(" ").Append(categoryText).Append(guideForWidgetFocus).Append(voiceMainText).Append(",").Append(voiceSubText).Append(",").Append(notAvailableText);
                }
                else if (WasWrapper.IsInstalledApp(appId))
                {
                    stringBuilder.Clear().Append(listTitleVoiceText).Append(" ").Append(categoryText).Append(guideForWidgetFocus).Append(voiceMainText).Append(",").Append(installedText).Append(notAvailableText);
                }
                else
                {
                    stringBuilder.Clear().Append(listTitleVoiceText).Append(" ").Append(categoryText).Append(guideForWidgetFocus).Append(voiceMainText).Append(",").Append(notAvailableText);
                }
            }

            AppsLogger.Log("voice text :" + stringBuilder, AppsLogger.LogLevel.LOG_ERROR);
            VoiceGuideMgr.Instance.VoiceGuide(stringBuilder.ToString(), false);
        }

        /// <summary>
        /// Compares the part of the component name before its first comma with preViousName; a name
        /// without a comma yields an empty prefix. Example: "A,2" gives "A"; if the stored name
        /// differs it becomes "A" and false is returned, so a following "A,5" returns true.
        /// </summary>
        private bool IsTheSameView(Component curComponent)
        {
            AppsLogger.Log("curComponent name : " + curComponent.Name, AppsLogger.LogLevel.LOG_ERROR);
            string curViewName = curComponent.Name;
            string subString = "";

            if (curViewName.Contains(","))
            {
                subString = curViewName.Substring(0, curViewName.IndexOf(','));
                AppsLogger.Log("subString : " + subString, AppsLogger.LogLevel.LOG_ERROR);
            }

            if (!preViousName.Equals(subString))
            {
                preViousName = subString;
                AppsLogger.Log("preViewName : " + preViousName, AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hook for derived classes to create listHView for this row; the base version only logs
        /// and leaves listHView unset.
        /// </summary>
        protected virtual void RenderListView(string titleText, int listIndex)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Subscribes the click handler that DestroyView later removes; RenderView calls it after
        /// configuring the list.
        /// </summary>
        protected void AddLinearEvent()
        {
            listHView.ItemClickEvent += OnListItemPressed;
        }

        /// <summary>
        /// Only "Execute" and "Click" events with a named item view are recorded; the name goes to
        /// RecommendedAppsCollection, shared by all rows, so the last clicked item from any row
        /// replaces the earlier one.
        /// </summary>
        protected virtual void OnListItemPressed(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e.Type == "Execute" || e.Type == "Click")
            {
                if (e.ItemView != null && e.ItemView.Name != null)
                {
                    AppsLogger.Log("Current clicked item name = " + e.ItemView.Name, AppsLogger.LogLevel.LOG_ERROR);
                    RecommendedAppsCollection.Instance.MainViewClickedItemName = e.ItemView.Name;
                }
            }
        }
    }
}
