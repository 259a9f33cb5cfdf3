/*
 * Builds a translucent dim overlay on a root layout kept above the default window layer. RenderDim
 * chooses its shape: a full-screen dim for loading and popups, a fixed-size dim for deleting an
 * app item, or a long-press frame of dim bands around a transparent hole over a scaled item. Init
 * must run first, because RenderDim logs and returns while the root is still null. RenderDim
 * stores the type and parameters, builds the matching view and attaches the shared pan gesture
 * detector to it. If a view was built, it then lays out the root and raises it. DestroyDim lowers
 * the root, detaches the detector and disposes every piece; each render path calls it first when a
 * dim view already exists.
 */
using System;
using System.Globalization;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.TV.FLUX;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Holds at most one dim view at a time, because every render path replaces the current one.
    /// </summary>
    public class DimView
    {
        /// <summary>
        /// Shared instance returned by Instance, created when the class is first used.
        /// </summary>
        static DimView instance = new DimView();

        /// <summary>
        /// Created once by Init and reused afterwards; DestroyDim lowers it to the bottom but keeps
        /// it.
        /// </summary>
        RootLayout dimRoot = null;
        /// <summary>
        /// Current dim container, or null when no dim is shown. Render paths check it to tear down
        /// the old dim, and RenderDim checks it to decide whether to lay out and raise the root.
        /// </summary>
        Layout dimView = null;
        /// <summary>
        /// Long-press frame pieces: topDim sits above the item, midDim is a row holding leftDim,
        /// transparentLayout (the hole) and rightDim, and bottomDim sits below.
        /// </summary>
        Layout topDim = null;
        Layout midDim = null;
        Layout bottomDim = null;
        Layout leftDim = null;
        Layout rightDim = null;
        Layout transparentLayout = null;

        /// <summary>
        /// Single dim surface used by the popup and delete-item shapes.
        /// </summary>
        Component dimCom = null;
        /// <summary>
        /// Dim surfaces inside the frame bands. Their Execute handlers are attached only when touch
        /// or mouse pointing is supported.
        /// </summary>
        Component topComp = null;
        Component bottomComp = null;
        Component leftComp = null;
        Component rightComp = null;
        CommonDefines.DimType dimType = CommonDefines.DimType.eDimTypeNone;
        /// <summary>
        /// Replaced by RenderDim's param on every call, so it can become null.
        /// </summary>
        JsonData dimParams = new JsonData();
        /// <summary>
        /// Created on first use and reused for every later dim view.
        /// </summary>
        PanGestureDetector panGestureDetector = null;
        public static DimView Instance
        {
            get
            {
                return instance;
            }
        }
        public DimView()
        {
        }

        /// <summary>
        /// Must be called before RenderDim. Repeated calls keep the first root, because
        /// RenderDimRoot builds it only while it is null.
        /// </summary>
        public void Init()
        {
            RenderDimRoot();
        }
        private void RenderDimRoot()
        {
            if (dimRoot == null)
            {
                // Transparent, so only the dim children show. It is raised so it sits above
                // content already on the default layer.
                dimRoot = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Linear);
                dimRoot.BackgroundColor = Color.Transparent;
                dimRoot.Name = "dimRoot";
                dimRoot.RaiseToTop();
                dimRoot.Focusable = true;
            }
        }
        /// <summary>
        /// Returns null and logs an error until Init has run.
        /// </summary>
        public RootLayout GetDimRoot()
        {
            if (dimRoot != null)
            {
                return dimRoot;
            }
            else
            {
                AppsLogger.Log("dimRoot is null", AppsLogger.LogLevel.LOG_ERROR);
                return null;
            }
        }

        /// <summary>
        /// Returns null and logs an error whenever no dim is currently shown.
        /// </summary>
        public Layout GetDimView()
        {
            if (dimView != null)
            {
                return dimView;
            }
            else
            {
                AppsLogger.Log("dimView is null", AppsLogger.LogLevel.LOG_ERROR);
                return null;
            }
        }
        /// <summary>
        /// parentView is used only by eDimDeleteAppItem, and param only by the long-press shape. A
        /// type not listed in the switch builds nothing and leaves any previous dimView in place.
        /// </summary>
        public void RenderDim(CommonDefines.DimType dimType, View parentView = null, JsonData param = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if(null == dimRoot)
            {
                AppsLogger.Log("dimRoot is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            this.dimType = dimType;
            // Overwritten even with null, and in that case a long-press request builds no view.
            dimParams = param;

            switch(this.dimType)
            {
                case CommonDefines.DimType.eDimLoading:
                case CommonDefines.DimType.eDimPopup:
                    {
                        // Covers the whole multi-screen area and is added to the root.
                        RenderPopupDimView(OSDDefines.Multi_SCREEN_W, OSDDefines.Multi_SCREEN_H);
                        break;
                    }
                case CommonDefines.DimType.eDimDeleteAppItem:
                    {
                        // Sized for a list item and added to parentView when one is given,
                        // otherwise to the root.
                        RenderPopupDimView(OSDDefines.DELETE_APP_POPUP_LIST_ITEM_DIM_W, OSDDefines.DELETE_APP_POPUP_LIST_ITEM_H, parentView);
                        break;
                    }
                case CommonDefines.DimType.eDimLongpress:
                    {
                        RenderLongPressDimView();
                        break;
                    }
            }
            AddPanGestureDetector();
            // The root is raised again here because other views may have been raised above it
            // since Init.
            if (dimView != null)
            {
                CommonFunctions.UpdateLayout(dimRoot, "");
                dimRoot.RaiseToTop();
            }
        }

        /// <summary>
        /// Attaches the one shared detector to the current dimView and enables horizontal and
        /// vertical panning. The handler it registers only logs the event.
        /// </summary>
        private void AddPanGestureDetector()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if(null == panGestureDetector)
            {
                panGestureDetector = new PanGestureDetector();
            }
            if(null != panGestureDetector)
            {
                panGestureDetector.Attach(dimView);
                panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
                panGestureDetector.AddDirection(PanGestureDetector.DirectionVertical);
                panGestureDetector.Detected += PanGestureDetectorDetected;
            }
        }
        private void PanGestureDetectorDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            AppsLogger.Log("e:" + e, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Order matters: the root is lowered first so it no longer covers the app. Next the frame
        /// pieces and the popup component are disposed. The detector is detached from dimView
        /// before that view is disposed. All fields end null, so the next render starts from
        /// scratch on the same root.
        /// </summary>
        public void DestroyDim()
        {
            AppsLogger.Log("dimView:" + dimView, AppsLogger.LogLevel.LOG_ERROR);
            if (dimRoot != null)
            {
                dimRoot.LowerToBottom();
            }
            Destory4DimWgt();
            if (dimCom != null)
            {
                CommonFunctions.ComponentDispose(dimCom);
                dimCom = null;
            }

            if (dimView != null)
            {
                if (panGestureDetector != null)
                {
                    // Detaching first keeps the shared detector from still referring to a disposed
                    // view when it is attached to the next one.
                    panGestureDetector.Detach(dimView);
                    panGestureDetector.Detected -= PanGestureDetectorDetected;
                }
                CommonFunctions.ComponentDispose(dimView);
                dimView = null;
            }
        }
        /// <summary>
        /// Unsubscribes each band's touch handler under the same touch or mouse condition used when
        /// subscribing. It then disposes components and layouts and nulls every field. The popup
        /// path never sets these fields, so there they are already null.
        /// </summary>
        private void Destory4DimWgt()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // top
            if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
            {
                if (topComp != null)
                {
                    topComp.Execute -= OnDimViewTouchEvent;
                }
            }
            CommonFunctions.ComponentDispose(topComp);
            topComp = null;

            // bottom
            if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
            {
                if (bottomComp != null)
                {
                    bottomComp.Execute -= OnDimViewTouchEvent;
                }
            }
            CommonFunctions.ComponentDispose(bottomComp);
            bottomComp = null;

            // right
            if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
            {
                if (rightComp != null)
                {
                    rightComp.Execute -= OnDimViewTouchEvent;
                }
            }
            CommonFunctions.ComponentDispose(rightComp);
            rightComp = null;

            // left
            if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
            {
                if (leftComp != null)
                {
                    leftComp.Execute -= OnDimViewTouchEvent;
                }
            }
            CommonFunctions.ComponentDispose(leftComp);
            leftComp = null;

            CommonFunctions.ComponentDispose(topDim);
            topDim = null;
            CommonFunctions.ComponentDispose(transparentLayout);
            transparentLayout = null;
            CommonFunctions.ComponentDispose(leftDim);
            leftDim = null;
            CommonFunctions.ComponentDispose(rightDim);
            rightDim = null; 
            CommonFunctions.ComponentDispose(midDim);
            midDim = null;
            CommonFunctions.ComponentDispose(bottomDim);
            bottomDim = null;
        }

        /// <summary>
        /// Builds a full-fill container holding one dim component at the 50% dim colour chip,
        /// enabled for tap and touch. No Execute handler is attached here, so tapping this dim
        /// raises no event from this class.
        /// </summary>
        private void RenderPopupDimView(int x, int y, View parentView = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (dimView != null)
            {
                DestroyDim();
            }

            dimView = new Layout(LayoutTypes.Linear);
            dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            dimView.LayoutParam.ExpandWidthToUIArea = true;
            

            dimCom = new Component();
            dimCom.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            dimCom.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            dimCom.ThemeBackgroundColorChip = OSDDefines.BACKGROUND_COLOR_CHIP_DIM_50;
            dimCom.InputEnabler["Tap"] = true;
            dimCom.InputEnabler["Touch"] = true;

            // Add Component to View
            dimView.Add(dimCom);

            // A parent lets the dim cover just one item inside another view rather than the whole
            // root.
            if (parentView != null)
            {
                parentView.Add(dimView);
            }
            else
            {
                dimRoot.Add(dimView);
            }

            AppsLogger.Log("end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Returns without building anything when no parameters were given. The container is
        /// transparent with zero item gap, so the bands abut and only they are dimmed. It is added
        /// to the root before the bands are built.
        /// </summary>
        private void RenderLongPressDimView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == dimParams)
            {
                return;
            }
            if (dimView != null)
            {
                DestroyDim();
            }

            dimView = new Layout(LayoutTypes.Linear);
            dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            dimView.LayoutParam.ExpandWidthToUIArea = true;
            dimView.BackgroundColor = Color.Transparent;

            dimView.LayoutParam.ItemGap = 0;
            

            dimRoot.Add(dimView);
            Render4DimWgt();
        }

        /// <summary>
        /// Raised by any frame band on tap. Exceptions thrown by listeners of the hide-menu event
        /// are logged and swallowed, so they do not escape the touch callback.
        /// </summary>
        private void OnDimViewTouchEvent(object source, Component.ExecuteEventArgs e)
        {
            try
            {
                AppsLogger.Log("OnDimViewTouchEvent : Hide the longpress menu.", AppsLogger.LogLevel.LOG_ERROR);
                EventMediator.Trigger("EVENT_PRESSDIM_HIDE_MENU", null);
            }
            catch(Exception ex)
            {
                AppsLogger.Log("Exception : " + ex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Reads itemIndex, X, Y and scaleValue from dimParams; itemIndex is only logged.
        /// Non-numeric values make Parse throw before any band is created.
        /// </summary>
        private void Render4DimWgt()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            int itemIndex = int.Parse(dimParams["itemIndex"].ToString(), CultureInfo.InvariantCulture);
            AppsLogger.Log("itemIndex: " + itemIndex + ",posX : " + dimParams["X"], AppsLogger.LogLevel.LOG_ERROR);

            double posX = double.Parse(dimParams["X"].ToString());
            double posY = double.Parse(dimParams["Y"].ToString());
            float scaleValue = float.Parse(dimParams["scaleValue"].ToString());
            AppsLogger.Log("scaleValue =" + scaleValue, AppsLogger.LogLevel.LOG_ERROR);

            // Side of the hole is the item width in pixels times the scale. For example, a 200 px
            // item at scale 1.5 gives 300, so the offset is 100.
            float midDimViewWH = DisplayMetrics.Instance.UnitToPixel(OSDDefines.MAIN_DOWNLOAD_ITEM_W) * scaleValue;
            float offset = midDimViewWH - DisplayMetrics.Instance.UnitToPixel(OSDDefines.MAIN_DOWNLOAD_ITEM_W);
            AppsLogger.Log("offset = " + offset + ",Math.Ceiling(offset) =" + Math.Ceiling(offset), AppsLogger.LogLevel.LOG_ERROR);
            // The hole grows equally on both sides of the item's unscaled position. With offset
            // 100 and X=500 it starts at 450. Ceiling rounds a fractional offset such as 15.2 up
            // to 16, so the shift is 8.
            float itemPositionX = (float)((posX - Math.Ceiling(offset)/2));
            float itemPositionY = (float)((posY - Math.Ceiling(offset)/2));
            AppsLogger.Log("itemPositionX: " + itemPositionX + ",itemPositionY : " + itemPositionY, AppsLogger.LogLevel.LOG_ERROR);

            // Height equals the hole's top position, so this band spans from the top of the
            // container to the hole.
            topDim = new Layout(LayoutTypes.Flex);
            topDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;           
            topDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToSiblings;
            topDim.SizeHeight = itemPositionY;
            
            topComp = new Component();
            topComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            topComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            topComp.ThemeBackgroundColorChip = OSDDefines.BACKGROUND_COLOR_CHIP_DIM_50;
            topComp.InputEnabler["Tap"] = true;
            topComp.InputEnabler["Touch"] = true;
            if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
            {
                topComp.Execute += OnDimViewTouchEvent;
            }

            topDim.Add(topComp);
            
            dimView.Add(topDim);

            // Row exactly as tall as the hole, arranged horizontally, holding the left band, the
            // hole and the right band.
            midDim = new Layout(LayoutTypes.Flex);
            midDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            midDim.LayoutParam.Rearrange = RearrangeRules.Horizontal;
            midDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToSiblings;
            midDim.SizeHeight = midDimViewWH;
            midDim.BackgroundColor = Color.Transparent;
            midDim.LayoutParam.ItemGap = 0;
            midDim.Name = "midDim";
            dimView.Add(midDim);

            // Takes whatever height remains below the mid row.
            bottomDim = new Layout(LayoutTypes.Flex);
            bottomDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bottomDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToRemainingSpace;

            bottomComp = new Component();
            bottomComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bottomComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bottomComp.ThemeBackgroundColorChip = OSDDefines.BACKGROUND_COLOR_CHIP_DIM_50;
            bottomComp.InputEnabler["Tap"] = true;
            bottomComp.InputEnabler["Touch"] = true;
            if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
            {
                bottomComp.Execute += OnDimViewTouchEvent;
            }

            bottomDim.Add(bottomComp);
            dimView.Add(bottomDim);

            // The root is laid out here, before the mid row gets its children, and the mid row
            // size logged next is read after this update.
            CommonFunctions.UpdateLayout(dimRoot, "");

            AppsLogger.Log("midDim.UnitSizeWidth :" + midDim.UnitSizeWidth + ",midDim.UnitSizeHeight:" + midDim.UnitSizeHeight, AppsLogger.LogLevel.LOG_ERROR);

            leftDim = new Layout(LayoutTypes.Flex);
            leftDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToSiblings;
            leftDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // When the device is reversed, this band's width is the space between the hole and the
            // opposite edge. For example, if the screen converts to 1920 px, with X=450 and a 300
            // px hole it is 1920-450-300=1170.
            if (DeviceInfo.Instance.IsReversed)
            {
                leftDim.SizeWidth = DisplayMetrics.Instance.UnitToPixel(OSDDefines.Multi_SCREEN_W) - itemPositionX - midDimViewWH;
                leftDim.SizeHeight = midDimViewWH;
            }
            else
            {
                leftDim.SizeWidth = itemPositionX;
                leftDim.SizeHeight = midDimViewWH;
            }
            leftComp = new Component();
            leftComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            leftComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            leftComp.ThemeBackgroundColorChip = OSDDefines.BACKGROUND_COLOR_CHIP_DIM_50;
            leftComp.InputEnabler["Tap"] = true;
            leftComp.InputEnabler["Touch"] = true;
            if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
            {
                leftComp.Execute += OnDimViewTouchEvent;
            }

            leftDim.Add(leftComp);
            midDim.Add(leftDim);

            transparentLayout = new Layout(LayoutTypes.Flex);
            // Transparent square the size of the scaled item, with no input enabled, so the item
            // beneath stays visible. The size is truncated to int.
            transparentLayout.Size2D = new Size2D((int)midDimViewWH, (int)midDimViewWH);
            transparentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToSiblings;
            transparentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            transparentLayout.BackgroundColor = Color.Transparent;

            midDim.Add(transparentLayout);

            rightDim = new Layout(LayoutTypes.Flex);
            // Takes the width left in the row after the first band and the hole.
            rightDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToRemainingSpace;
            rightDim.SizeHeight = midDimViewWH;

            rightComp = new Component();
            rightComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rightComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rightComp.ThemeBackgroundColorChip = OSDDefines.BACKGROUND_COLOR_CHIP_DIM_50;
            rightComp.InputEnabler["Tap"] = true;
            rightComp.InputEnabler["Touch"] = true;
            if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
            {
                rightComp.Execute += OnDimViewTouchEvent;
            }

            rightDim.Add(rightComp);
            midDim.Add(rightDim);

            
            // The mid row is laid out again so the right band's remaining-space width is resolved
            // before it is logged.
            CommonFunctions.UpdateLayout(midDim, "");

            AppsLogger.Log("rightDim.UnitSizeWidth :" + rightDim.UnitSizeWidth + ",rightDim.UnitSizeHeight:" + rightDim.UnitSizeHeight, AppsLogger.LogLevel.LOG_ERROR);
        }

    }
}
