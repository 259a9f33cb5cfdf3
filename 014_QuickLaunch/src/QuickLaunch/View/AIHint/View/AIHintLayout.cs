/*
 * Hosts a horizontal hint list in a vertical, bottom-aligned layout and fills it from three fixed
 * item lists chosen by index. Data flows from MockAIHintItemDataMap through AIHintListBridge into
 * AIHintListView. The bridge holds the same item objects, so flag changes made here on the map's
 * items show after the list is rebound through UpdateAIHintListView. Focus changes come back from
 * the list view, are raised again as OnAIHintListEvent and spoken through TTSManager. Initialize
 * and Terminate pair up event subscriptions, and Destroy disposes the list view and the easing
 * function.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using QuickLaunch.Common.System;
using QuickLaunch.AIHint.View;
using QuickLaunch.AIHint.View.Model;
using QuickLaunch.System.AppLaunch;
using QuickLaunch.System.AutoRotation;
using QuickLaunch.TTS;

namespace QuickLaunch.AIHint.View
{
    internal class AIHintLayout : Layout
    {
        /// <summary>
        /// Indexes accepted by UpdateAIHintListView; each one maps to the dictionary key of the
        /// same name.
        /// </summary>
        private const int NumberOption = 0;
        private const int Settings = 1;
        private const int SmartThings = 2; 
        private AIHintListView recommendListView;
        private AIHintListBridge recommendBridge;
        /// <summary>
        /// Index of the list last shown; UpdateHighContrast and SetDisable reuse it to rebind the
        /// same list.
        /// </summary>
        private int lastIndex=0;
        private AlphaFunction alphaFunction;

        /// <summary>
        /// Item objects whose flags are changed in place, so any list built from them sees the same
        /// state.
        /// </summary>
        public Dictionary<string, List<AIHintItem>> MockAIHintItemDataMap = new Dictionary<string, List<AIHintItem>>(){
            {"NumberOption" , new List<AIHintItem>() {new AIHintItem("NumberOption Mock1"), new AIHintItem("NumberOption Mock2"),new AIHintItem("NumberOption Mock3") }},
            {"Settings" , new List<AIHintItem>() {new AIHintItem("QuickSetting Mock1"), new AIHintItem("QuickSetting Mock2") }},
            {"SmartThings" , new List<AIHintItem>() {new AIHintItem("SmartThings Mock1"), new AIHintItem("SmartThings Mock2") ,new AIHintItem("SmartThings Mock3"),new AIHintItem("SmartThings Mock4")}},
        };

        /// <summary>
        /// Starts with an empty handler so raising it with no subscribers does not throw.
        /// </summary>
        public event DelegateOnAIHintListEvent OnAIHintListEvent = (index) =>{};
        public delegate void DelegateOnAIHintListEvent(int index);


        public AIHintLayout() : base(LayoutTypes.Vertical)
        {
            UnitSize = new UnitSize(0, ViewConstants.AIHintListHeight);
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.Bottom;

            CreateUI();
            CreateAnimationPlayer();
            UpdateLayout();
            // Starts fully transparent; Terminate resets opacity to the same value.
            Opacity = 0.0f;
        }

        public void Initialize()
        {
            recommendListView.Initialize();
            recommendListView.OnAIHintListFocusChanged += OnAIHintListFocusChanged;

            AutoRotationController.GetInstance().OnChangeRotationState += OnRotationChanged;
            // Applies the current rotation right away, since the subscription above only reports
            // later changes.
            UpdateAIHintListWidth(AutoRotationController.GetInstance().GetRotationState());            
        }

        public void Terminate()
        {
            AutoRotationController.GetInstance().OnChangeRotationState -= OnRotationChanged;

            recommendListView.OnAIHintListFocusChanged -= OnAIHintListFocusChanged;
            recommendListView.Terminate();
            Opacity = 0.0f;
        }

        public void Destroy()
        {
            alphaFunction.Dispose();
            EraseUtil.DisposeAndErase<AIHintListView>(ref recommendListView); 
        } 
        public void UpdateHighContrast(bool isHighContrast)
        {
            Log.E($"UpdateHighContrast {isHighContrast}");
            // Flags every item in all three lists, then rebinds the last shown list so its views
            // pick up the matching plate images.
            foreach (KeyValuePair<string, List<AIHintItem>> kvp in MockAIHintItemDataMap)
            {
                foreach (AIHintItem item in kvp.Value)
                {
                    item.IsHighContrast = isHighContrast;
                }
            }
            UpdateAIHintListView(lastIndex);
        }
        
        private void OnRotationChanged(RotationState CurrentStateSensorAPI)
        {
            UpdateAIHintListWidth(CurrentStateSensorAPI);
            UpdateLayout();
        }

        private void UpdateAIHintListWidth(RotationState CurrentStateSensorAPI)
        {
            if (CurrentStateSensorAPI == RotationState.Portrait)
            {
                recommendListView.UnitSizeWidth = ViewConstants.ListWidthPortrait;
            }
            else
            {
                recommendListView.UnitSizeWidth = ViewConstants.ListWidthLandscape;
            }
        }

        public int GetHintCount()
        {
            // The bridge reports a single group, so group 0 holds every hint.
            return recommendBridge.GetItemCount(0);
        }

        public void SetFocus(int index)
        {
            recommendListView.SetFocusTo(0, index);
        }

        public void SetDisable(bool disable)
        {
            foreach (KeyValuePair<string, List<AIHintItem>> kvp in MockAIHintItemDataMap)
            {
                foreach (AIHintItem item in kvp.Value)
                {
                    item.Disable = disable;
                }
            }

            // Only re-enabling rebinds the list; when disabling, the flags change but the views
            // keep their look until the next rebind.
            if(!disable)
            {
                UpdateAIHintListView(lastIndex);
            }
        }


        private void CreateAnimationPlayer()
        {
            // Cubic Bezier easing with control points (0.3, 0) and (0.15, 1); it is disposed in
            // Destroy.
            alphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
        }

        private void CreateUI()
        {
            CreateAIHintListView();  
        }

        private void CreateAIHintListView()
        {
            recommendListView = new AIHintListView();
            recommendBridge = new AIHintListBridge();
            // The list view takes its item count and its item bindings from this bridge.
            recommendListView.SetBridge((Bridge)recommendBridge);
            Add(recommendListView);
        }        

        public void UpdateAIHintListView(int index)
        {
            Log.E($"Update AIHint List View : {index}");
            lastIndex=index;
            switch (index)
            {
                case NumberOption:
                {
                    recommendBridge.UpdateData(MockAIHintItemDataMap["NumberOption"]);
                    break;
                }
                case Settings:
                {
                    recommendBridge.UpdateData(MockAIHintItemDataMap["Settings"]);
                    break;
                }
                case SmartThings:
                {
                    recommendBridge.UpdateData(MockAIHintItemDataMap["SmartThings"]);
                    break;
                }
                // Any other index only logs; the bridge keeps its previous contents, though
                // lastIndex has already been updated.
                default:
                {
                    Log.E("something wrong");
                    break;
                }
            }
        }

        private void OnAIHintListFocusChanged(int index)
        {
            OnAIHintListEvent(index);
            // The bridge returns an empty string for an out-of-range index, and PlayButtonFocused
            // then skips speaking.
            TTSManager.GetInstance().PlayButtonFocused(recommendBridge.GetItemData(index));            
        }
    }
}
