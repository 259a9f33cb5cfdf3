/*
 * Builds a guide card that shows a multi-line title and a fixed-size text button inside one
 * left-aligned layout, sized for landscape or portrait. Create builds the layout and its two
 * children, adds them to the plugin view, and then calls Update. Update reads the entity's current
 * element UI JSON and copies "title" into the text box and "subtitle" into the button label. Focus
 * is passed to the button, and a touch or an execute on the button both lead to OnSelected.
 * Destroy unhooks the button handlers before it disposes the components.
 */
namespace Tizen.TV.Service.ViewPlugin
{
    using CoBA.BPI;
    using CoBA.Common;
    using ViewPlugin.Common;
    using TV.FLUX;
    using TV.FLUX.Component;
    using global::Tizen.NUI;
    using NUI = global::Tizen.NUI;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// VPATPreviewGuide_CLASS_NAME.
    /// </summary>
    ///
    internal class VPATPreviewGuide : ViewPluginBase
    {
        /// <summary>
        /// VPATPreviewGuide_CLASS_NAME can check currently class instance of doxygen
        /// </summary>
        public static readonly string CLASS_ID = "VPATPreviewGuide";
        /// <summary>
        /// VPATPreviewGuide_CLASS_NAME's doxygen
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATPreviewGuide in AppsTab";

        private Layout bgLayout;
        private TextBox title;
        private ButtonBasicText button;

        /// <summary>
        /// Landscape size, applied to both the plugin view and the layout; because it is
        /// expression-bodied, each read creates a new UnitSize.
        /// </summary>
        protected UnitSize TileSize => new UnitSize(217, 35);
        protected UnitSize titleSize = new UnitSize(110, 10);
        /// <summary>
        /// In portrait mode this single size is used for both the plugin view and the layout, in
        /// place of TileSize.
        /// </summary>
        protected UnitSize bgSize_Portrait = new UnitSize(100, 35);
        protected UnitSize titleSize_Portrait = new UnitSize(90, 10);

        public VPATPreviewGuide(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug();
        }

        /// <summary>
        /// Make an instance of VPATPreviewGuide_CLASS_NAME.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATPreviewGuide(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override void Create(FluxView myView, Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            FSLogger.Debug("Create: " + this.ClassID + ",InstanceID :" + this.InstanceID);
            base.Create(myView, entity);

            bgLayout = new Layout(LayoutTypes.Layout_Guidecard_01_026)
            {
                Name = "VPATPreviewGuide",
                UnitSize = TileSize
            };
            // Left padding 9, top and bottom padding 2, and a gap of 4 between the title and the
            // button.
            bgLayout.LayoutParam.Align = Aligns.Left;
            bgLayout.LayoutParam.Padding.Left = 9;
            bgLayout.LayoutParam.Padding.Top = 2;
            bgLayout.LayoutParam.Padding.Bottom = 2;
            bgLayout.LayoutParam.ItemGap = 4;

            myView.Add(bgLayout);

            title = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = titleSize,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_500",
                PointSize = TV.FLUX.Component.Constant.T24,
                VerticalAlign = NUI.VerticalAlignment.Center,
                HorizontalAlign = NUI.HorizontalAlignment.Begin
            };

            // The title ignores touch, tap and hover, so pointer input on the card is handled only
            // through the button.
            title.InputEnabler["Touch"] = false;
            title.InputEnabler["Tap"] = false;
            title.InputEnabler["Hover"] = false;

            title.OverflowOption = 3;
            bgLayout.Add(title);

            // The same size is used as the unit, minimum and maximum size, so the layout is held
            // at 43x9 units.
            UnitSize unitSize = new UnitSize(43, 9);
            button = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Name = "ATPreviewButton",
                UnitSize = unitSize,
                MinimumUnitSize = unitSize,
                MaximumUnitSize = unitSize,
                ThemeBackgroundColorPreset = "CP_Plane110"
            };

            button.InputEnabler["Touch"] = false;
            button.InputEnabler["Tap"] = false;
            // Hover is enabled only on the button, unlike touch and tap.
            button.InputEnabler["Hover"] = true;
            // A touch on the button and an execute on the button both end in OnSelected.
            button.TouchEvent += OnTouchEvent;
            button.Execute += OnExecute;
            button.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            button.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

            bgLayout.Add(button);

            // Going through Update rather than UpdateView also runs the base class update for the
            // initial entity.
            Update(entity);
        }

        private void OnExecute(object sender, Component.ExecuteEventArgs e)
        {
            this.OnSelected();
        }

        private bool OnTouchEvent(object source, NUI.BaseComponents.View.TouchEventArgs e)
        {
            this.OnSelected();
            // Returning true marks the touch as consumed.
            return true;
        }

        public override void Update(CoBA.BPI.Entity entity)
        {
            FSLogger.Debug("Update " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
            return;
        }

        private void UpdateView(Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            FSLogger.Debug("UpdateView:" + entity?.CurrentElement?.UIJson);
            // UIJson must hold a JSON object; if a "title" or "subtitle" key is missing, the ?.
            // operators turn it into null text.
            JObject json = Newtonsoft.Json.Linq.JObject.Parse(entity?.CurrentElement?.UIJson);
            FSLogger.Debug("title: " + json["title"]?.ToString() + ", subtitle: " + json["subtitle"]?.ToString());

            if (title != null)
            {
                // The text is assigned only when it differs, so an unchanged value does not reset
                // the text box.
                if (title.Text != json["title"]?.ToString())
                {
                    title.Text = json["title"]?.ToString();
                }
                // For example, in portrait mode the title becomes 90x10 units instead of 110x10.
                title.UnitSize = PortraitMode ? titleSize_Portrait : titleSize;
                title.UpdateLayout();
            }

            if (button != null)
            {
                if (button.Text != json["subtitle"]?.ToString())
                {
                    button.Text = json["subtitle"]?.ToString();
                }
                button.UpdateLayout();
            }
            // Landscape gives 217x35 units and portrait gives 100x35, for both the view and the
            // layout.
            this.MyFluxView.UnitSize = PortraitMode ? bgSize_Portrait : TileSize;

            if (bgLayout != null)
            {
                this.bgLayout.UnitSize = PortraitMode ? bgSize_Portrait : TileSize;
                this.bgLayout.UpdateLayout();
            }
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + InstanceID);
            base.OnFocused(notifyEvent);
            // Card focus is mirrored onto the button so the button shows the focus state.
            button?.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            button?.KillFocus();
        }

        public override void OnSelected()
        {
            base.OnSelected();
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + InstanceID);
            // Destroy expects Create to have run, because it detaches handlers from button without
            // a null check.
            button.TouchEvent -= this.OnTouchEvent;
            button.Execute -= this.OnExecute;

            // The children are disposed before the layout that contains them.
            EraseUtil.DisposeAndErase(ref title);
            EraseUtil.DisposeAndErase(ref button);
            EraseUtil.DisposeAndErase(ref bgLayout);

            base.Destroy();
        }
    }
}
