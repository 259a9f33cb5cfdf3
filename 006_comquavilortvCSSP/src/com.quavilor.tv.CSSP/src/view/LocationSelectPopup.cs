/*
 * Shows a bottom popup for picking a location from two side-by-side lists, regions on the left and
 * the cities of a region on the right, with spoken guidance through TtsUtil. Create builds the
 * layout on its own layer, loads regions from ApiRequest, restores the location kept in cached
 * settings or vconf, and sets focus. The city list is rebuilt whenever focus moves within the
 * regions. Focused and selected indices for both lists live in fields that every list, key and
 * click handler updates, with -1 meaning no selection. The result leaves through popupKeyEvent in
 * one shared InputFieldData, as CancelEvent or DoneEvent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.NUI.Accessibility;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.Binding;
using CSServiceProvider.Model;

namespace CSServiceProvider
{
    public class LocationSelectPopup : PopupBottom
    {
        /// <summary>
        /// popup key event
        /// </summary>
        public event EventHandler<InputFieldData>? popupKeyEvent;

        /// <summary>
        /// Layer instance
        /// </summary>
        private Layer layer = null;

        /// <summary>
        /// UI component instance
        /// </summary>
        private FluxRootLayout rootLayout = null;
        /// <summary>
        /// The left list holds region names and the right list the cities of the focused region.
        /// Both are built in CreateList and disposed in HidePopup.
        /// </summary>
        private CSSPList listVLeft = null;
        private CSSPList listVRight = null;
        /// <summary>
        /// Horizontal container that holds both lists. Create places it in the popup's custom area.
        /// </summary>
        private Layout listLayout = null;

        /// <summary>
        /// Holds the button element from the last button event. Its LeftFocusableView points back
        /// into the city list.
        /// </summary>
        ButtonBasicText rightBtn;

        /// <summary>
        /// Selected indices mark the highlighted region and city, and -1 means nothing is selected.
        /// TtsPlay, GetCityItemByIndex and the click handlers read the city through
        /// regionList[regionListSelectedIdx].
        /// </summary>
        private int regionListSelectedIdx = 0;
        private int cityListSelectedIdx = 0;

        /// <summary>
        /// Bridges that feed item data to the two lists. The city bridge is replaced on every
        /// UpdateCityListItem call and stays null until the region list first reports a focus
        /// change.
        /// </summary>
        private ListVBridge<SingleLineTextItemData, LocationPopupListTile> regionListBridge = null;
        private ListVBridge<SingleLineTextItemData, LocationPopupListTile> cityListBridge = null;

        /// <summary>
        /// Regions with their cities, taken from the ApiRequest response. It is null when that
        /// response or its list is missing.
        /// </summary>
        private List<RegionInfor> regionList = null;

        /// <summary>
        /// Focused indices track the cursor in each list separately from the selection.
        /// SetListFocus returns focus to these positions, and UpdateCityListItem fills the right
        /// list from the focused region.
        /// </summary>
        private int regionListFocusedIdx = 0;
        private int cityListFocusedIdx = 0;

        /// <summary>
        /// Lets the city list be built and highlighted once, the first time focus enters the region
        /// list from outside.
        /// </summary>
        private bool isFirstShow = true;

        /// <summary>
        /// Stays true while Create sets the initial focus, so the right list's ItemFocused handler
        /// stays silent. TtsPlay then speaks the full introduction and clears the flag.
        /// </summary>
        private bool isFirstTTS = true;

        /// <summary>
        /// tmp selected city name for region
        /// </summary>
        private string tmpSelCityName = string.Empty;

        /// <summary>
        /// One result object is reused for every popupKeyEvent. The selection helpers fill in
        /// cityname and zipcode piece by piece before a DoneEvent is raised.
        /// </summary>
        InputFieldData inputFieldData = new InputFieldData();

        /// <summary>
        /// The layer is created and added to the window here, before Create puts the root layout on
        /// it. Dispose removes the layer again.
        /// </summary>
        public LocationSelectPopup(string style = "P_PopupExtraLargeRight_01") : base(style)
        {
            // HidePopup removes these same two subscriptions.
            this.KeyEvent += this.OnKeyEvent;
            this.ButtonEvent += this.OnBtnClickedEvent;

            // Create and add layer
            layer = new Layer();
            Window.Instance.AddLayer(layer);
        }

        /// <summary>
        /// dispose instances
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            Log.Info($"type = {type}");
            // Only an explicit dispose removes and frees the layer. Clearing the field afterwards
            // stops a second explicit call from touching it.
            if (type == DisposeTypes.Explicit)
            {
                if (layer != null)
                {
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Teardown runs in order: the popup handlers, then each list's three handlers before that
        /// list is disposed, then removal from the layer and disposal of the popup. The handlers
        /// are removed first, so no list event reaches this popup once its lists are gone.
        /// </summary>
        public void HidePopup()
        {
            Log.Info("Hide Popup");

            this.KeyEvent -= this.OnKeyEvent;
            this.ButtonEvent -= this.OnBtnClickedEvent;
            if (listVLeft != null)
            {
                listVLeft.ListEvent -= OnListEventLeft;
                listVLeft.KeyEvent -= OnKeyEventLeft;
                listVLeft.ItemClickEvent -= OnItemClickLeft;
                listVLeft.Dispose();
                listVLeft = null;
            }

            if (listVRight != null)
            {
                listVRight.ListEvent -= OnListEventRight;
                listVRight.KeyEvent -= OnKeyEventRight;
                listVRight.ItemClickEvent -= OnItemClickRight;
                listVRight.Dispose();
                listVRight = null;
            }

            this.layer.Remove(this);
            this.Dispose();
        }

        /// <summary>
        /// Key event in popup
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Err($"{source}: {e.Key.KeyPressedName} -> {e.Key.State}");
            // Only key-down is acted on. Back reports a cancel with empty zipcode and city name
            // and consumes the key. Left moves focus into the city list at cityListFocusedIdx.
            // Other keys return false, so default handling goes on.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    inputFieldData.type = InputFieldEventType.CancelEvent;
                    inputFieldData.zipcode = "";
                    inputFieldData.cityname = "";
                    this.popupKeyEvent?.Invoke(this, inputFieldData);
                    return true;
                }

                if (e.Key.KeyPressedName.Equals("Left"))
                {
                    SetListFocus(ref listVRight, ref cityListFocusedIdx);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Button click event
        /// </summary>
        private void OnBtnClickedEvent(object o, ButtonEventArgs e)
        {
            Log.Info($"OnClickedEvent, button index: {e.ButtonIndex}, event type: {e.EventType.ToString()}");

            // Button elements are named from 1, so ButtonIndex 0 looks up "Button1". The chained
            // assignment also stores the same element in rightBtn.
            ButtonBasicText? clickedButton = rightBtn = GetElement("Button" + (e.ButtonIndex+1).ToString()) as ButtonBasicText;
            if (clickedButton == null)
            {
                Log.Info("clickedButton is null");
                return;
            }
            // Left from the button leads to the city item at the index held by RegionAndCityList.
            clickedButton.LeftFocusableView = listVRight.GetLoadedItemView(0, RegionAndCityList.Instance.nCitySelectIndex);
            if (e.EventType == EventTypes.Clicked)
            {
                Log.Info($"ButtonClicked");
                // Only the first button cancels, and its result carries an empty zipcode and city
                // name.
                if (e.ButtonIndex == 0)
                {
                    inputFieldData.type = InputFieldEventType.CancelEvent;
                    inputFieldData.zipcode = "";
                    inputFieldData.cityname = "";
                    this.popupKeyEvent?.Invoke(this, inputFieldData);
                }
            }
            else if (e.EventType == EventTypes.FocusChanged)
            {
                // On a focus change, the left target moves to the tile of the currently selected
                // city whenever that lookup returns a tile. Otherwise the target set above is
                // kept.
                TextTileSingleLine cityView = listVRight.GetLoadedItemView(0, cityListSelectedIdx) as TextTileSingleLine;
                if (cityView != null)
                {
                    rightBtn.LeftFocusableView = cityView;
                }
                Log.Info($"ButtonFocusChanged");
                // Speaks the focused button's label followed by a resource string, joined with ",
                // ".
                string str = GetButtonText(FocusedButtonIndex);

                str = TtsUtil.Instance.ConcatTtsText(str, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
                TtsUtil.Instance.Play(str);
            }
        }

        /// <summary>
        /// Builds one announcement: title, message, then a guide resource whose {0} placeholder is
        /// filled with a count. Clearing isFirstTTS first lets later right-list focus events speak.
        /// Replace runs over the whole concatenated text, so a {0} in the title or message is
        /// filled too.
        /// </summary>
        private void TtsPlay()
        {
            Log.Start();
            isFirstTTS = false;

            string? msg = TitleText;
            msg = TtsUtil.Instance.ConcatTtsText(msg, MessageText, ", ");

            // if city is not selected
            if (cityListSelectedIdx == -1)
            {
                msg = TtsUtil.Instance.ConcatTtsText(msg, CSSPTextResources.TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE, ", ");
                msg = msg?.Replace("{0}", regionList.Count.ToString());

                msg = TtsUtil.Instance.ConcatTtsText(msg, regionList[regionListFocusedIdx].name, ", ");
            }
            else
            {
                msg = TtsUtil.Instance.ConcatTtsText(msg, CSSPTextResources.TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE, ", ");
                msg = msg?.Replace("{0}", regionList[regionListSelectedIdx].cityList.Count.ToString());

                msg = TtsUtil.Instance.ConcatTtsText(msg, regionList[regionListSelectedIdx].cityList[cityListSelectedIdx].name, ", ");
                msg = TtsUtil.Instance.ConcatTtsText(msg, CSSPTextResources.TextResources.Resources.COM_TV_SID_SELECTED_KR_SELECT, ", ");
            }

            TtsUtil.Instance.Play(msg);
        }

        /// <summary>
        /// create popup ui components
        /// </summary>
        public void Create(PopupInfor popupInfor)
        {
            // The steps run in a set order. The lists must exist before PrepareListData fills
            // them. The layout goes into the custom area and onto the raised layer before focus is
            // set. TtsPlay comes last and reads the indices that preselection and SetListFocus
            // leave behind.
            UnitSize = new UnitSize(10, 10);
            TitleText = popupInfor.titleText;
            MessageText = popupInfor.message;
            Log.Info($"MessageText: {MessageText}");
            
            ButtonCount = 1;
            SetButtonText(0, popupInfor.btnText1);

            TextBox msgBox = GetElement("Message") as TextBox;
            if (msgBox != null)
            {
                Log.Start();
                // Turns on markup for the message text box when that element exists.
                TextBox textView = GetElement("Message") as TextBox;
                if (textView != null)
                {
                    textView.EnableMarkup = true;
                }
            }

            rootLayout = new FluxRootLayout(this.layer, LayoutTypes.LAYOUT_STYLE_RELATIVE)
            {
                BackgroundColor = Color.Transparent,
                LayoutParam = {
                    Align = Aligns.CENTER,
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    ItemGap = 0,
                }
            };
            // The popup itself becomes the child of the transparent root layout under the key
            // "popup". The root fills the layer.
            rootLayout["popup"] = this;

            this.CreateList();

            PrepareListData();

            this.AddToCustom(listLayout);
            this.UpdateLayout();

            this.layer.Add(rootLayout);
            this.layer.RaiseToTop();
            rootLayout.UpdateLayout();

            this.Focusable = true;

            // Setting this before focus moves keeps right-list focus events from speaking over the
            // introduction.
            isFirstTTS = true;
            SetListFocus(ref listVLeft, ref regionListFocusedIdx);
            // The city list gets focus and a highlight only when preselection found a city;
            // otherwise focus stays on the regions. SetCityListSelectedStatus reads
            // cityListBridge, which only UpdateCityListItem assigns.
            if (cityListSelectedIdx >= 0)
            {
                SetListFocus(ref listVRight, ref cityListFocusedIdx);
                SetCityListSelectedStatus(true);
            }
            TtsPlay();
        }

        /// <summary>
        /// set focus to list
        /// </summary>
        private void SetListFocus(ref CSSPList list, ref int nFocusedIdx)
        {
            Log.Err($"nFocusedIdx = {nFocusedIdx}");
            // Moves focus to item nFocusedIdx in group 0 of the given list. A negative index is
            // replaced by 0 and written back through ref, which corrects the caller's field too.
            // For example, a cityListFocusedIdx of -1 becomes 0 and the first city gets focus.
            if (nFocusedIdx >= 0)
            {
                list.SetFocusTo(0, nFocusedIdx);
            }
            else
            {
                nFocusedIdx = 0;
                list.SetFocusTo(0, 0);
            }
        }

        /// <summary>
        /// create list with names and add it to layer
        /// </summary>
        private void CreateList()
        {
            Log.Start();
            // Both lists share the same sizes, style and clipping. SAME_WIDTH gives them equal
            // widths, with a gap of 6 between them.
            listLayout = new FluxLayout(LayoutTypes.LINEAR_HORIZONTAL)
            {
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                UnitSize = new UnitSize(104, 52),
                LayoutParam = 
                {
                    Rearrange = RearrangeRules.SAME_WIDTH,
                    Align = Aligns.LEFT,
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE,
                    ItemGap = 6
                }
            };
            listLayout["list-left"] = this.listVLeft = new CSSPList(new UnitSize(49, 52), new UnitSize(28, 52), "P_ListV_01")
            {
                Name = "ListV_Left",
                Focusable = false,
                BackgroundColor = Color.Transparent,
                PressFeedbackEnabled = true,
                BounceBackWithFocusMovementEnabled = true,
                ItemDividerGap = 0,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE,
                    HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE
                }
            };
            // The fixed clipping area extends 2 units to the left and right of each list and none
            // vertically.
            listVLeft.ExpandingClippingArea = new ListBase.ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(2, 2, 0, 0)
            };
            listLayout["list-Right"] = this.listVRight = new CSSPList(new UnitSize(49, 52), new UnitSize(28, 52), "P_ListV_01")
            {
                Name = "ListV_Right",
                Focusable = false,
                BackgroundColor = Color.Transparent,
                PressFeedbackEnabled = true,
                BounceBackWithFocusMovementEnabled = true,
                ItemDividerGap = 0,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE,
                    HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE
                }
            };
            listVRight.ExpandingClippingArea = new ListBase.ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(2, 2, 0, 0)
            };

            // HidePopup unsubscribes exactly these handlers, so any handler added here needs a
            // matching removal there.
            listVLeft.ListEvent += this.OnListEventLeft;
            listVLeft.KeyEvent += OnKeyEventLeft;
            listVLeft.ItemClickEvent += this.OnItemClickLeft;

            listVRight.ListEvent += this.OnListEventRight;
            listVRight.KeyEvent += OnKeyEventRight;
            listVRight.ItemClickEvent += this.OnItemClickRight;
            this.listLayout.UpdateLayout();
        }

        /// <summary>
        /// Prepare all data
        /// </summary>
        private void PrepareListData()
        {
            Log.Start();
            regionList = ApiRequest.Instance.GetRegionListResp()?.regionList;
            // Without a region list the method stops early. The left list gets no bridge, no
            // preselection runs, and the indices keep their earlier values.
            if (regionList == null)
            {
                Log.Err("regionList is null.");
                return;
            }
            GetPreSelectedItemIndex();
            this.UpdateRegionListItem();
        }

        /// <summary>
        /// Looks the index up among the cities of the selected region, not the focused one, and
        /// returns the name or the zipcode by type. An index outside 0..Count-1, or any other type,
        /// gives an empty string. regionListSelectedIdx must be a valid region index.
        /// </summary>
        private string GetCityItemByIndex(int index, CityParamter type)
        {
            List<CityInfor> cityList = regionList[regionListSelectedIdx].cityList;
            if (index < 0 || index >= cityList.Count)
            {
                return "";
            }

            if (type == CityParamter.CITY_NAME)
            {
                return cityList[index].name;
            }

            if (type == CityParamter.CITY_CODE)
            {
                return cityList[index].zipcode;
            }
            return "";
        }

        /// <summary>
        /// Get region and city list's preselect item index
        /// </summary>
        private void GetPreSelectedItemIndex()
        {
            string strCityZipcode = "";
            string strCityName = "";
            bool bResult = false;

            // Restores the saved location, kept as region and city joined by a space, such as
            // "Seoul Gangnam" with zipcode "06000". The text before the first space names the
            // region, and the city is found by zipcode rather than by name.
            SettingViewInfo mObj = CommonData.GetCacheMsoConfig(Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity.NOT_LIVE);
            strCityName = mObj.strCityName;
            strCityZipcode = mObj.strCityZipCode;

            // Both selections start out as none, and only the matches below set them.
            regionListSelectedIdx = -1;
            cityListSelectedIdx = -1;

            // A cached name without a space gives no region, so the vconf city name is tried
            // instead. The entered zipcode replaces the cached one only when it is not empty.
            int nPos = strCityName.IndexOf(' ');
            if (nPos == -1)
            {
                VconfUtil.GetCityName(ref bResult, ref strCityName);
                string strTemp = VconfUtil.GetString("db/provider_setup/entered_zipcode");
                if (strTemp != string.Empty)
                {
                    strCityZipcode = strTemp;
                }

                // parse the region and city list
                nPos = strCityName.IndexOf(' ');
            }
            Log.Err($"nPos ={nPos},strCityName ={strCityName},strCityZipCode ={strCityZipcode}");
            // Region names are compared with CompareTo, which is culture-sensitive. With no match,
            // the selection stays -1 and the focused index keeps its earlier value.
            if (nPos != -1)
            {
                string strRegion = strCityName.Substring(0, nPos);
                for (int i = 0; i < regionList.Count; i++)
                {
                    Log.Err($"regionList[{i}]={regionList[i].name}");
                    if (strRegion.CompareTo(regionList[i].name) == 0)
                    {
                        regionListSelectedIdx = i;
                        regionListFocusedIdx = i;
                        break;
                    }
                }
            }
            else
            {
                // With no space even after the fallback, every index resets, so focus starts on
                // the first region and the first city.
                regionListSelectedIdx = -1;
                cityListSelectedIdx = -1;
                regionListFocusedIdx = 0;
                cityListFocusedIdx = 0;
            }

            if (regionListSelectedIdx >= 0)
            {
                List<CityInfor> cityList = regionList[regionListSelectedIdx].cityList;
                int idx = 0;
                for (idx = 0; idx < cityList.Count; idx++)
                {
                    Log.Err("zipcode=" + cityList[idx].zipcode);
                    // Cities with an empty zipcode are skipped, and the loop stops at the first
                    // match.
                    if (cityList[idx].zipcode != string.Empty && cityList[idx].zipcode == strCityZipcode)
                    {
                        break;
                    }
                }

                // idx equals Count when no city matched. In that case the city stays unselected
                // while the region remains selected.
                if (idx < cityList.Count)
                {
                    cityListSelectedIdx = idx;
                    cityListFocusedIdx = idx;
                }
            }

            Log.Err($"regionListFocusedIdx={regionListFocusedIdx},cityListFocusedIdx={cityListFocusedIdx}");
            Log.Err($"regionListSelectedIdx={regionListSelectedIdx},cityListSelectedIdx={cityListSelectedIdx}");
        }

        /// <summary>
        /// update region list item
        /// </summary>
        private void UpdateRegionListItem()
        {
            Log.Start();
            try
            {
                // Builds one unselected item per region in list order and hands a new bridge to
                // the left list. Exceptions, including those from a null regionList, are logged
                // and not rethrown.
                List<SingleLineTextItemData> tempItems = new List<SingleLineTextItemData>();
                for (int i = 0; i < regionList.Count; i++)
                {
                    tempItems.Add(new SingleLineTextItemData(regionList[i].name, false));
                }
                regionListBridge = new ListVBridge<SingleLineTextItemData, LocationPopupListTile>(tempItems);
                listVLeft.SetBridge(regionListBridge);
                listVLeft.UpdateLayout();
                listLayout.UpdateLayout();
            }
            catch(Exception e)
            {
                Log.Err(e.ToString());
            }

            Log.End();
        }

        /// <summary>
        /// update city list item
        /// </summary>
        private void UpdateCityListItem()
        {
            Log.Start();
            try
            {
                // The old bridge's data is cleared, then the bridge is replaced. New items start
                // unselected, so any city highlight is dropped.
                cityListBridge?.ClearData();

                List<SingleLineTextItemData> tempItems = new List<SingleLineTextItemData>();
                // The cities come from the focused region, so the right list follows the cursor in
                // the left list rather than the selection.
                List<CityInfor> cityList = regionList[regionListFocusedIdx].cityList;
                for (int i = 0; i < cityList.Count; i++)
                {
                    Log.Info("add city" + cityList[i].name.ToString());
                    tempItems.Add(new SingleLineTextItemData(cityList[i].name, false));
                }

                cityListBridge = new ListVBridge<SingleLineTextItemData, LocationPopupListTile>(tempItems);
                listVRight.SetBridge(cityListBridge);

                listVRight.UpdateLayout();
                listLayout.UpdateLayout();
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
            Log.End();
        }

        /// <summary>
        /// clear list
        /// </summary>
        private void ClearList(ref ListVBridge<SingleLineTextItemData, LocationPopupListTile> tempList)
        {
            Log.Start();
            // Clears the data of the given bridge when one exists. The ref parameter is never
            // reassigned, so the caller keeps the same bridge.
            tempList?.ClearData();
        }

        /// <summary>
        /// List event for right list
        /// </summary>
        private void OnListEventRight(object sender, ListBase.ListEventArgs e)
        {
            try
            {
                Log.Start("Right-List");
                ListV list = sender as ListV;
                if (list != null)
                {
                    Log.Err($"EventType: {e.EventType}");
                    if (e.EventType == ListBase.ListEventType.ItemFocused)
                    {
                        Log.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");

                        // param[1] is the focused item index here. For example, a selected region
                        // with 25 cities and focus on index 4 speaks the guide with 25, then that
                        // region's cityList[4].name.
                        if (isFirstTTS == false)
                        {
                            string str = CSSPTextResources.TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE;
                            str = str?.Replace("{0}", regionList[regionListSelectedIdx].cityList.Count.ToString());
                            str = TtsUtil.Instance.ConcatTtsText(str, regionList[regionListSelectedIdx].cityList[e.param[1]].name, ", ");
                            TtsUtil.Instance.Play(str);
                        }
                    }
                    else if (e.EventType == ListBase.ListEventType.ItemSelected)
                    {
                        Log.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                    }
                    else if (e.EventType == ListBase.ListEventType.NewFocusImge)
                    {
                        // As the log states, param[1] is the previous item and param[3] the
                        // current one. A current value of -1 means focus left the list, and the
                        // previous index is kept. For example, moving from 2 to 3 stores 3, and
                        // leaving from 3 also keeps 3.
                        Log.Err($"Right-List:pre itemIndex: {e.param[1]}, current itemIndex: {e.param[3]}");
                        cityListFocusedIdx = e.param[3] == -1 ? e.param[1] : e.param[3];
                        // Only a real new item is spoken.
                        if (e.param[3] != -1)
                        {
                            string strMsg = regionList[regionListSelectedIdx].cityList[cityListFocusedIdx].name;
                            TtsUtil.Instance.Play(strMsg);
                        }

                        // Both indices valid means focus moved inside the list, so the highlight
                        // on cityListSelectedIdx is applied again.
                        if (this.cityListBridge.IsValidItemIndex(0, e.param[3]) && this.cityListBridge.IsValidItemIndex(0, e.param[1]))
                        {
                            Log.Err("move focus at cityList.");
                            SetCityListSelectedStatus(true);
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                Log.Err(e1.ToString());
            }
        }

        /// <summary>
        /// List event for left list
        /// </summary>
        private void OnListEventLeft(object sender, ListBase.ListEventArgs e)
        {
            try
            {
                Log.Start("Left-List");
                ListV list = sender as ListV;
                if (list != null)
                {
                    Log.Err($"EventType: {e.EventType}");
                    if (e.EventType == ListBase.ListEventType.ItemFocused)
                    {
                        // focused event
                        Log.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                        return;
                    }
                    else if (e.EventType == ListBase.ListEventType.ItemSelected)
                    {
                        Log.Err($"Move focus to citylist,groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                        // Selection moves in two steps: clearing the old highlight sets the index
                        // to -1, then the new index is highlighted.
                        SetRegionListSelectedStatus(false);
                        regionListSelectedIdx = e.param[1];
                        SetRegionListSelectedStatus(true);
                        return;
                    }
                    else if (e.EventType == ListBase.ListEventType.NewFocusImge)
                    {
                        Log.Err($"Left-List:pre itemIndex: {e.param[1]}, current itemIndex: {e.param[3]}");
                        // The region name is spoken even when focus leaves the list, using the
                        // previous index in that case.
                        regionListFocusedIdx = e.param[3] == -1 ? e.param[1] : e.param[3];
                        string strMsg = regionList[regionListFocusedIdx].name;
                        TtsUtil.Instance.Play(strMsg);

                        // Three cases follow: focus moved within the regions, focus entered them
                        // from outside, or focus left them.
                        if (this.regionListBridge.IsValidItemIndex(0, e.param[3]))
                        {
                            if (this.regionListBridge.IsValidItemIndex(0, e.param[1]))
                            {
                                Log.Err("move focus at regionList.");
                                // Moving within the regions clears the city highlight, resets city
                                // focus to 0 and rebuilds the city list for the newly focused
                                // region. The clear must come before the rebuild, because it works
                                // on the old bridge and index.
                                SetRegionListSelectedStatus(true);
                                SetCityListSelectedStatus(false);
                                cityListFocusedIdx = 0;
                                cityListSelectedIdx = -1;
                                UpdateCityListItem();

                            }
                            else
                            {
                                Log.Err("first show and set focus to regionList.");
                                // The first entry from outside builds the city list and highlights
                                // the preselected city. Later entries leave the shown list as it
                                // is.
                                if (this.isFirstShow == true)
                                {
                                    UpdateCityListItem();
                                    SetCityListSelectedStatus(true);
                                    isFirstShow = false;
                                }
                            }
                        }
                        else
                        {
                            // Focus leaving the regions needs nothing here, because OnKeyEventLeft
                            // already moved it to the cities.
                            if (this.regionListBridge.IsValidItemIndex(0, e.param[1]))
                            {
                                Log.Err("move focus to citylist,handled in OnKeyEventLeft.");
                            }
                            else
                            {
                                Log.Err("do nothing.");
                            }
                        }
                        return;
                    }
                }
            }
            catch (Exception e1)
            {
                Log.Err(e1.ToString());
            }
        }

        /// <summary>
        /// Key event for right list
        /// </summary>
        private bool OnKeyEventRight(object source, View.KeyEventArgs e)
        {
            Log.Err($"keyName = {e.Key.KeyPressedName}, keyState = {e.Key.State}");
            ListV? list = source as ListV;
            if (list != null)
            {
                ListVBridge<SingleLineTextItemData, LocationPopupListTile> bridge = list.GetBridge() as ListVBridge<SingleLineTextItemData, LocationPopupListTile>;
                if (bridge != null)
                {
                    Log.Start();
                    try
                    {
                        // The key name passes through UIUtil.ReverseKey before comparison. Left
                        // returns focus to the regions at their focused index. Up and Down apply
                        // the city highlight again and return true. Other keys and exceptions
                        // return false.
                        string _rotatedKey = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                        if (e.Key.State == Key.StateType.Down)
                        {
                            if (_rotatedKey == "Left")
                            {
                                Log.Info("goto Left List");
                                SetListFocus(ref listVLeft, ref regionListFocusedIdx);
                                return true;
                            }
                            else if (_rotatedKey == "Up" || _rotatedKey == "Down")
                            {
                                SetCityListSelectedStatus(true);
                                return true;
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        Log.Err(e1.ToString());
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Key event for left list
        /// </summary>
        private bool OnKeyEventLeft(object source, View.KeyEventArgs e)
        {
            Log.Start();
            ListV? list = source as ListV;
            if (list != null)
            {
                ListVBridge<SingleLineTextItemData, LocationPopupListTile> bridge = list.GetBridge() as ListVBridge<SingleLineTextItemData, LocationPopupListTile>;
                if (bridge != null)
                {
                    string keyName = e.Key.KeyPressedName;
                    Log.Err($"keyName = {keyName}, keyState = {e.Key.State.ToString()}");
                    // Raw key names are compared here, unlike in the right list's handler. Right
                    // makes the focused region the selected one, highlights it and moves focus
                    // into the cities at cityListFocusedIdx.
                    if (e.Key.State == Key.StateType.Down)
                    {
                        if(keyName == "Right")
                        {
                            SetRegionListSelectedStatus(false);
                            regionListSelectedIdx = regionListFocusedIdx;
                            SetRegionListSelectedStatus(true);
                            SetListFocus(ref listVRight, ref cityListFocusedIdx);
                            return true;
                        }
                        else if (keyName == "Up" || keyName == "Down")
                        {
                            // Up and Down reset city focus to 0 and the city selection index to
                            // -1, without clearing any shown highlight.
                            cityListFocusedIdx = 0;
                            cityListSelectedIdx = -1;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clicking a city finishes the popup. The city is selected, which sets tmpSelCityName and
        /// the zipcode when its tile is loaded, and then a DoneEvent is raised.
        /// </summary>
        private void OnItemClickRight(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e == null)
            {
                Log.Err("e is null");
                return;
            }

            try
            {
                Log.Err($"selectedIdx = {e.ItemIndex}");
                ListV? list = sender as ListV;
                if (list != null)
                {
                    Log.Info("goto next page");
                    cityListSelectedIdx = e.ItemIndex;

                    SetCityListSelectedStatus(true);
                    // The name takes the form "region city"; for example, "Seoul" and "Gangnam"
                    // give "Seoul Gangnam". GetPreSelectedItemIndex splits this same shape at the
                    // first space.
                    inputFieldData.cityname = regionList[regionListSelectedIdx].name + " " + tmpSelCityName;
                    inputFieldData.type = InputFieldEventType.DoneEvent;
                    this.popupKeyEvent?.Invoke(this, inputFieldData);
                }
            }
            catch(Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Clicking a region acts like the Right key in OnKeyEventLeft, but selects the clicked
        /// index instead of the focused one.
        /// </summary>
        private void OnItemClickLeft(object sender, ListBase.ItemClickEventArgs e)
        {
            if(e == null)
            {
                Log.Err("e is null");
                return;
            }

            try
            {
                Log.Err($"selectedIdx = {e.ItemIndex}");
                ListV? list = sender as ListV;
                if (list != null)
                {
                    SetRegionListSelectedStatus(false);
                    regionListSelectedIdx = e.ItemIndex;
                    SetRegionListSelectedStatus(true);
                    SetListFocus(ref listVRight, ref cityListFocusedIdx);
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// set highlight for region list item
        /// </summary>
        /// <param name="bIsSelected"></param>
        private void SetRegionListSelectedStatus(bool bIsSelected)
        {
            try
            {
                Log.Err($"bIsSelected = {bIsSelected},regionListFocusedIdx={regionListFocusedIdx},regionListSelectedIdx={regionListSelectedIdx}");
                // Both the loaded tile and its bridge data are updated. The tile is missing when
                // the item has no loaded view, and then the data flag alone holds the state.
                if (bIsSelected)
                {
                    if (regionListBridge.IsValidItemIndex(0, regionListSelectedIdx))
                    {
                        TextTileSingleLine itemTitle = listVLeft.GetLoadedItemView(0, regionListSelectedIdx) as TextTileSingleLine;
                        if (itemTitle != null)
                        {
                            Log.Err("using textTile.");
                            // Setting false and then true makes the value change even when it was
                            // already true.
                            itemTitle.Selected = false;
                            itemTitle.Selected = true;
                            // The region name written here is replaced by the full "region city"
                            // text in OnItemClickRight.
                            inputFieldData.cityname = itemTitle.MainText;
                        }
                        SingleLineTextItemData item = regionListBridge.GetData(0, regionListSelectedIdx);
                        if (item != null)
                        {
                            Log.Err("using data.");
                            item.isSelected = false;
                            item.isSelected = true;
                        }
                    }
                }
                else
                {
                    if (regionListBridge.IsValidItemIndex(0, regionListSelectedIdx))
                    {
                        TextTileSingleLine itemTitle = listVLeft.GetLoadedItemView(0, regionListSelectedIdx) as TextTileSingleLine;
                        if (itemTitle != null)
                        {
                            Log.Err("using textTile.");
                            itemTitle.Selected = false;
                        }
                        SingleLineTextItemData itemData = regionListBridge.GetData(0, regionListSelectedIdx);
                        if (itemData != null)
                        {
                            Log.Err("using data.");
                            itemData.isSelected = false;
                        }

                        // The index is reset only when it was valid, so callers clear the old
                        // highlight before assigning a new index and highlighting it.
                        regionListSelectedIdx = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Mirrors SetRegionListSelectedStatus for the city list. When a tile is loaded, selecting
        /// also records its text in tmpSelCityName and the zipcode in inputFieldData; otherwise
        /// both keep their earlier values.
        /// </summary>
        private void SetCityListSelectedStatus(bool bIsSelected)
        {
            try
            {
                Log.Err($"bIsSelected = {bIsSelected},cityListFocusedIdx={cityListFocusedIdx},cityListSelectedIdx={cityListSelectedIdx}");
                if (bIsSelected)
                {
                    if (cityListBridge.IsValidItemIndex(0, cityListSelectedIdx))
                    {
                        TextTileSingleLine itemTitle = listVRight.GetLoadedItemView(0, cityListSelectedIdx) as TextTileSingleLine;
                        if (itemTitle != null)
                        {
                            Log.Err("using textTile.");
                            itemTitle.Selected = false;
                            itemTitle.Selected = true;
                            tmpSelCityName = itemTitle.MainText;
                            // The zipcode comes from the selected region's cities, and the list
                            // shows the focused region's cities. The two match after Right or a
                            // region click, since both set selected to focused.
                            inputFieldData.zipcode = GetCityItemByIndex(cityListSelectedIdx, CityParamter.CITY_CODE);
                        }
                        SingleLineTextItemData item = cityListBridge.GetData(0, cityListSelectedIdx);
                        if (item != null)
                        {
                            Log.Err("using data.");
                            item.isSelected = false;
                            item.isSelected = true;
                        }
                    }
                }
                else
                {
                    if (cityListBridge.IsValidItemIndex(0, cityListSelectedIdx))
                    {
                        TextTileSingleLine itemTitle = listVRight.GetLoadedItemView(0, cityListSelectedIdx) as TextTileSingleLine;
                        if (itemTitle != null)
                        {
                            Log.Err("using textTile.");
                            itemTitle.Selected = false;
                        }
                        SingleLineTextItemData itemData = cityListBridge.GetData(0, cityListSelectedIdx);
                        if(itemData != null)
                        {
                            Log.Err("using data.");
                            itemData.isSelected = false;
                        }

                        // Clearing sets the city to unselected, which TtsPlay and Create treat as
                        // no city chosen.
                        cityListSelectedIdx = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }
    }
}
