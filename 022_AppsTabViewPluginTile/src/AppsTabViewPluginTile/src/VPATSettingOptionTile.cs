/*
 * Builds a settings-category tile from an ImageTileBottom template: its "MainInfo" element shows
 * the title, and its "AdditionalInfo2" element hosts an animated frame icon. UpdateView parses the
 * entity's UI JSON, sets the title, resolves the focused and unfocused icon paths through
 * rmInstance.GetLocalPath, and loads the focused one into the icon. It then calls UpdateSize,
 * which resizes the tile, the text height, the icon background and the icon, based on PortraitMode
 * and the icon file name. On focus the icon plays frames 1 to 60 once, and on unfocus it is
 * stopped and reset to frame 0. Hover events drive the same two paths. Subclasses can override the
 * virtual size properties and UpdateSize.
 */
namespace Tizen.TV.Service.ViewPlugin
{
    using CoBA.BPI;
    using CoBA.Common;
    using ViewPlugin.Common;
    using TV.FLUX.Component;
    using TV.FLUX;
    using AppsCommon;
    using global::Tizen.NUI;
    using NUI = global::Tizen.NUI;
    using System;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// VPATSettingOptionTile.
    /// </summary>
    internal class VPATSettingOptionTile : VPATTileView
    {
        /// <summary>
        /// VPATSettingOptionTile can check currently class instance of doxygen
        /// </summary>
        public static readonly string CLASS_ID = "VPATSettingOptionTile";
        /// <summary>
        /// VPATSettingOptionTile's doxygen
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATSettingOptionTile in Apps Tab.";
        protected UnitPosition additionalAreaPosition = new UnitPosition(0, 0);
        protected ImageTileBottom imageTile = null;
        protected FrameImageBox iconImage = null;

        /// <summary>
        /// Parent image tile of the setting icon
        /// </summary>
        private ImageTileBasic SettingIconParentIT = null;

        /// <summary>
        /// Returns size of the tile corresponding to the design
        /// </summary>
        /// UnitSize
        protected override UnitSize TileSize
        {
            // Both this and TileSize_Portraited return the same constants, so the tile size does
            // not change with orientation unless a subclass overrides one of them.
            get { return new UnitSize(AppsCommonDefine.SETTING_CATEGORY_TILE_W, AppsCommonDefine.SETTING_CATEGORY_TILE_H); }
        }

        /// <summary>
        /// Returns potrait size of the tile corresponding to the design
        /// </summary>
        /// UnitSize
        protected override UnitSize TileSize_Portraited
        {
            get { return new UnitSize(AppsCommonDefine.SETTING_CATEGORY_TILE_W, AppsCommonDefine.SETTING_CATEGORY_TILE_H); }
        }

        /// <summary>
        /// Returns UnitSize Height value of MainText in Setting tile
        /// </summary>
        /// int
        protected virtual int Text_TileHight
        {
            // The main text is 10 units high in both orientations by default.
            get { return 10; }
        }

        /// <summary>
        /// Returns UnitSize Height value of MainText in Setting tile of potrait mode
        /// </summary>
        /// int
        protected virtual int Text_TileHight_Portraited
        {
            get { return 10; }
        }

        /// <summary>
        /// Returns UnitSize value of Icon Background Tile
        /// </summary>
        /// UnitSize
        protected virtual UnitSize IconBGTileUnitSize
        {
            // All four icon size properties return the same width and height constants by default.
            get { return new UnitSize(AppsCommonDefine.SETTING_CATEGORY_ICON_W, AppsCommonDefine.SETTING_CATEGORY_ICON_H); }
        }

        /// <summary>
        /// Returns UnitSize value of Icon Background Tile of potrait mode
        /// </summary>
        /// UnitSize
        protected virtual UnitSize IconBGTileUnitSize_Portraited
        {
            get { return new UnitSize(AppsCommonDefine.SETTING_CATEGORY_ICON_W, AppsCommonDefine.SETTING_CATEGORY_ICON_H); }
        }

        /// <summary>
        /// Returns UnitSize value of Icon Tile
        /// </summary>
        /// UnitSize
        protected virtual UnitSize IconTileUnitSize
        {
            get { return new UnitSize(AppsCommonDefine.SETTING_CATEGORY_ICON_W, AppsCommonDefine.SETTING_CATEGORY_ICON_H); }
        }

        /// <summary>
        /// Returns UnitSize value of Icon Tile of potrait mode
        /// </summary>
        /// UnitSize
        protected virtual UnitSize IconTileUnitSize_Portraited
        {
            get { return new UnitSize(AppsCommonDefine.SETTING_CATEGORY_ICON_W, AppsCommonDefine.SETTING_CATEGORY_ICON_H); }
        }

        /// <summary>
        /// Return to display title on top if true.
        /// </summary>
        protected virtual bool TitleTopAlign
        {
            get { return false; }
        }

        /// <summary>
        /// Layouting Image height
        /// </summary>
        protected virtual int ImageLayoutHeight
        {
            get { return 20; }
        }

        /// <summary>
        /// Frame range that OnFocused replays, matching the 1 to 60 range set when the icon is
        /// created.
        /// </summary>
        private int startPlayIndex = 1;
        private int endPlayIndex = 60;
        /// <summary>
        /// Focused icon path stored by UpdateView. UpdateSize calls Contains on it, so it must hold
        /// a path before UpdateSize runs.
        /// </summary>
        private string focusedIconSrc = null;

        /// <summary>
        /// VPATSettingOptionTile implementation
        /// </summary>
        /// It is used when creating an instance, generally only in ViewPluginManager.CreateViewPluginInstance.
        ///
        public VPATSettingOptionTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            AppsCommonLogger.Debug();
        }

        public override void Create(FluxView myView, Entity entity)
        {
            // The base class tile is created first, and then this tile's components are built on
            // top of it.
            base.Create(myView, entity);
            AppsCommonLogger.Debug();

            // The template tile is not focusable itself; focus reaches this plugin through
            // OnFocused and OnUnfocused.
            imageTile = new ImageTileBottom("C_ImageTileBottom_06")
            {
                Name = "AppsTab_SettingOption_imageTile",
                UnitSize = PortraitMode ? TileSize_Portraited : TileSize,
                Focusable = false
            };

            //Disable touch and tap for component level, handle it in view plugin
            imageTile.InputEnabler["Touch"] = false;
            // With touch and tap off, hover is the only pointer input this tile reacts to, through
            // OnHoverEvent.
            imageTile.InputEnabler["Tap"] = false;
            imageTile.HoverEvent += this.OnHoverEvent;

            // The as-cast yields null when the element is missing or has another type, so the
            // background change is skipped in that case.
            TextTileDoubleLine textTileDoubleLine = imageTile.GetElement("MainInfo") as TextTileDoubleLine;
            if (textTileDoubleLine != null)
            {
                textTileDoubleLine.BackgroundColor = NUI.Color.Transparent;
            }

            // When this element is absent, SettingIconParentIT and iconImage both stay null.
            ImageTileBasic iconBGTile = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;

            if (iconBGTile != null)
            {
                this.SettingIconParentIT = iconBGTile;
                this.SettingIconParentIT.UnitSize = PortraitMode ? IconBGTileUnitSize_Portraited : IconBGTileUnitSize;
                this.SettingIconParentIT.ThemeColor["PlaneColorInternal"].ColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_110;

                // Setting ParentOrigin, PivotPoint and PositionUsesPivotPoint to center places the
                // icon in the middle of its background tile.
                iconImage = new FrameImageBox()
                {
                    Name = "AppsSetting-Icon",
                    ParentOrigin = NUI.ParentOrigin.Center,
                    PositionUsesPivotPoint = true,
                    PivotPoint = NUI.PivotPoint.Center
                };

                // With one loop, each focus plays the frame range once and then stops.
                iconImage.LoopCount = 1;
                iconImage.ScaleType = FrameImageBox.ScaleTypes.FitCenter;
                iconImage.SetMinandMaxFrame(1, 60);
                iconBGTile.Attach(iconImage);
            }

            // The template is laid out before it is added to the view.
            imageTile.UpdateLayout();

            myView.Add(imageTile);

            // Calls UpdateView rather than Update, so the base class update does not run during
            // Create.
            UpdateView(entity);
        }

        /// <summary>
        /// Make an instance of VPATSettingOptionTile.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATSettingOptionTile(parent, CLASS_ID, instanceId);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            AppsCommonLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);

            if (iconImage != null)
            {
                AppsCommonLogger.Debug("OnFocused - TotalFrameCount" + iconImage.TotalFrameCount.ToString());

                // Stopping before changing the range makes each focus restart the animation from
                // startPlayIndex.
                iconImage.Stop();
                iconImage.SetMinandMaxFrame(startPlayIndex, endPlayIndex, true);
                iconImage.Play();
            }
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            AppsCommonLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} ");

            if (iconImage != null)
            {
                iconImage.Stop();
                // Narrowing the range to 0 to 0 and then playing leaves the icon resting on frame
                // 0.
                iconImage.SetMinandMaxFrame(0, 0);
                iconImage.Play();
            }
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            JObject json = JObject.Parse(entity?.CurrentElement?.UIJson);
            // A missing "title" key becomes an empty string instead of null.
            imageTile.MainText = json["title"]?.ToString() ?? string.Empty;


            // Both paths are resolved, but only the focused icon path is used here; it becomes the
            // icon's animation source.
            rmInstance.GetLocalPath(entity, json["focused_icon"]?.ToString(), json["unfocused_icon"]?.ToString(),
                out var focusedIcon, out var unFocusedIcon);
            focusedIconSrc = focusedIcon;
            AppsCommonLogger.Debug("focusedIcon = " + focusedIcon);

            if (iconImage != null)
            {
                iconImage.JsonFilePath = focusedIcon;
            }
            UpdateSize();
        }

        protected virtual void UpdateSize()
        {
            // Calls the base class size update first, then applies this tile's own sizes.
            UpdateTileSize();
            AppsCommonLogger.Debug();

            imageTile.UnitSize = PortraitMode ? TileSize_Portraited : TileSize;
            // Changes the height of the UnitSize object that the MainInfo element returns.
            imageTile.GetElement("MainInfo").UnitSize.Height = PortraitMode ? Text_TileHight_Portraited : Text_TileHight;

            imageTile.UpdateLayout();

            if (SettingIconParentIT != null)
            {
                AppsCommonLogger.Debug();
                SettingIconParentIT.UnitSize = PortraitMode ? IconBGTileUnitSize_Portraited : IconBGTileUnitSize;
                SettingIconParentIT.UpdateLayout();
            }

            // For example, a focused icon path ending in "apps_icon_appsettings.json" gets a
            // square SETTING_CATEGORY_ICON_W by SETTING_CATEGORY_ICON_W size; any other path gets
            // the SETTING_UNLOCK_ICON width and height.
            if (focusedIconSrc.Contains("apps_icon_appsettings.json"))
            {
                iconImage.UnitSize = new UnitSize(AppsCommonDefine.SETTING_CATEGORY_ICON_W, AppsCommonDefine.SETTING_CATEGORY_ICON_W);
                AppsCommonLogger.Debug("set size");
            }
            else
            {
                iconImage.UnitSize = new UnitSize(AppsCommonDefine.SETTING_UNLOCK_ICON_W, AppsCommonDefine.SETTING_UNLOCK_ICON_H);
            }

            iconImage.UpdateLayout();
        }

        private void OnDestroy()
        {
            // The icon and its parent element are disposed before the template tile, because
            // Destroy calls this method first.
            EraseUtil.DisposeAndEraseComponent(ref iconImage);
            EraseUtil.DisposeAndEraseComponent(ref SettingIconParentIT);
        }

        public override void Destroy()
		{
			OnDestroy();
            // The hover handler is removed before the tile it was attached to is disposed.
            imageTile.HoverEvent -= this.OnHoverEvent;
			EraseUtil.DisposeAndEraseComponent(ref imageTile);
			base.Destroy();
		}

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        private bool OnHoverEvent(object source, NUI.BaseComponents.View.HoverEventArgs e)
        {
            // Only the state of the first touch point, index 0, is checked.
            PointStateType stateType = e.Hover.GetState(0);
            AppsCommonLogger.Debug("stateType : " + stateType.ToString());
            // Both Started and Motion call OnFocused, which stops the icon, sets its range and
            // plays it again, and then runs the base focus handling.
            if (stateType == PointStateType.Motion || stateType == PointStateType.Started)
            {
                if (iconImage != null)
                {
                    this.OnFocused();
                }
            }
            if (stateType == PointStateType.Leave || stateType == PointStateType.Interrupted)
            {
                if (iconImage != null)
                {
                    this.OnUnfocused();
                }
            }
            // Returning false leaves the hover event unconsumed.
            return false;
        }
    }
}
