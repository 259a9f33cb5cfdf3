/*
 * Shows one app content item as an ImageTileBottom, filled from the entity's UI JSON: the focused
 * icon as main image, the title, and the extension's app icon as sub image. Create builds and lays
 * out the tile, adds it to the view, calls the base Create, then runs UpdateView and sets the
 * install state. Update repeats that sequence without rebuilding. The install state comes from
 * "extra_app_id": an installed app gets the localized installed label as its subtitle and its
 * progress hidden. Every other case clears the subtitle, so the JSON subtitle set in UpdateView is
 * always replaced. Image URLs are held in fields and applied by UpdateImageBasedOnDummy, which
 * blanks them for dummy tiles.
 */
using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using static Tizen.TV.Service.ViewPlugin.EntityUtil;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPATAppContentTile : VPATTileView
    {
        /// <summary>
        /// Factory uses this as the registration key, and Alloc passes it as this instance's class
        /// ID.
        /// </summary>
        public static readonly string CLASS_ID = "VPATAppContentTile";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATAppContentTile in GameApp.\n" +
            "@Required Item : focused_icon. title\n";
        /// <summary>
        /// Created in Create and used by every later update, so Create must run before Update,
        /// UpdateInstallStatus or UpdateProgressCircle.
        /// </summary>
        protected Tizen.TV.FLUX.Component.ImageTileBottom imageTile;

        /// <summary>
        /// A fixed unit size from constants, applied to the tile in Create and to MyFluxView on
        /// each UpdateView.
        /// </summary>
        protected override UnitSize TileSize
        {
            get
            {
                return new UnitSize(AppsCommonDefine.APPS_CONTENT_CATEGORY_TILE_W, AppsCommonDefine.APPS_CONTENT_CATEGORY_TILE_H);
            }
        }
        public VPATAppContentTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            AppsCommonLogger.Debug("");
        }
        public override void Create(FluxView myView, Entity entity)
        {
            AppsCommonLogger.Debug("");

            imageTile = new ImageTileBottom("C_ImageTileBottom_02");
            imageTile.Name = "AppsTab_AppContent_ImageTile";

            imageTile.UnitSize = TileSize;
            imageTile.ThemeBackgroundColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_220;

            imageTile.CheckBoxVisibility = false;

            // With fixed-with-unit policies the tile keeps TileSize instead of resizing to its
            // content.
            imageTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedWithUnit;
            imageTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedWithUnit;
            imageTile.InputEnabler["Touch"] = false;
            imageTile.InputEnabler["Tap"] = false;

            // If MainInfo or its InfoArea is missing or of another type, the padding is left as it
            // is. Both sides use the same left-padding constant.
            if (imageTile.GetElement("MainInfo") is Tizen.TV.FLUX.Component.TextTileDoubleLine textTileMainInfo)
            {
                if (textTileMainInfo.GetElement("InfoArea") is Layout infoLayout)
                {
                    infoLayout.LayoutParam.Padding.Left = AppsCommonDefine.APPS_APP_LIST_MAININFO_LEFT_PADING;
                    infoLayout.LayoutParam.Padding.Right = AppsCommonDefine.APPS_APP_LIST_MAININFO_LEFT_PADING;
                }
            }

            myView.Add(imageTile);

            // The tile must already be in the view here, because UpdateView then writes texts and
            // images into imageTile.
            base.Create(myView, entity);
            AppsCommonLogger.Debug("before UpdateView");
            UpdateView(entity);

            JObject contents = JObject.Parse(entity?.CurrentElement?.UIJson);

            // A missing "extra_app_id" is treated as not installed.
            if ((object)contents["extra_app_id"] != null)
            {
                if (WasWrapper.IsInstalledApp(contents["extra_app_id"]?.ToString()))
                {
                    UpdateInstallStatus(true);
                }
                else
                {
                    UpdateInstallStatus(false);
                }
            }
            else
            {
                UpdateInstallStatus(false);
            }
        }

        /// <summary>
        /// Matches the DelegateFork that Factory wraps in a ViewPluginAgent, and always builds the
        /// tile with CLASS_ID.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATAppContentTile(parent, CLASS_ID, instanceId);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            AppsCommonLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            AppsCommonLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void Update(Entity entity)
        {
            AppsCommonLogger.Debug("Update");
            base.Update(entity);
            UpdateView(entity);
            JObject obj = JObject.Parse(entity?.CurrentElement?.UIJson);

            if ((object)obj["extra_app_id"] != null)
            {
                if (WasWrapper.IsInstalledApp(obj["extra_app_id"]?.ToString()))
                {
                    UpdateInstallStatus(true);
                }
                else
                {
                    UpdateInstallStatus(false);
                }
            }
            else
            {
                UpdateInstallStatus(false);
            }
        }

        private void UpdateView(Entity entity)
        {
            AppsCommonLogger.Debug("UpdateView");
            JObject content = JObject.Parse(entity?.CurrentElement?.UIJson);

            // Only the focused icon's local path is kept as the main image. The resolved unfocused
            // path is discarded.
            rmInstance.GetLocalPath(entity, content["focused_icon"]?.ToString(), content["unfocused_icon"]?.ToString(), out string mainImageResource, out string _);

            if (this.mainImageResource != mainImageResource)
            {
                this.mainImageResource = mainImageResource;
            }

            // Texts are only assigned when they differ from what the tile already shows.
            if (imageTile.MainText != content["title"]?.ToString())
            {
                imageTile.MainText = content["title"]?.ToString();
            }
            if (imageTile.SubText1 != content["subtitle"]?.ToString())
            {
                imageTile.SubText1 = content["subtitle"]?.ToString();
            }

            Extension contentsExtension = content["extension"]?.ToObject<Extension>();
            // The sub image comes from the "extension" object's appicon. A null resolved path
            // leaves the previous icon in place.
            rmInstance.GetLocalPath(entity, contentsExtension.appicon, out string appIconResource);
            if (appIconResource != null && subAppIconResource != appIconResource)
            {
                subAppIconResource = appIconResource;
            }

            MyFluxView.UnitSize = TileSize;
            // Pushes the freshly resolved paths to the tile, or blanks them if this is a dummy
            // tile.
            UpdateImageBasedOnDummy();

            // Without round-corner support, corners are switched off on the tile and any exception
            // is only logged. Otherwise SetRoundCorner styles the inner elements.
            if (!AppsDeviceInfo.Instance.IsRoundCornerSupport())
            {
                try
                {
                    imageTile.RoundCornerEnabled = false;
                }
                catch (Exception ex)
                {
                    AppsCommonLogger.Error("Exception = " + ex.Message);
                }
            }
            else
            {
                SetRoundCorner();
            }

            imageTile.UpdateLayout();
        }

        /// <summary>
        /// Installed: the progress is hidden and the subtitle becomes the localized installed text.
        /// Not installed: the subtitle is cleared. The base handling runs afterwards in both cases.
        /// </summary>
        protected override void UpdateInstallStatus(bool bInstalled)
        {
            AppsCommonLogger.Debug("currentAppId = " + currentAppId + ", bInstalled = " + bInstalled);
            if (bInstalled)
            {
                HideProgress();
                imageTile.SubText1 = AppsLanguageResources.GetText("COM_TV_SID_INSTALLED");
            }
            else
            {
                imageTile.SubText1 = "";
            }
            base.UpdateInstallStatus(bInstalled);
        }

        protected override void UpdateProgressCircle(AppInstallEventData installEvent)
        {
            AppsCommonLogger.Debug("UpdateProgressCircle " + ClassID + " - " + InstanceID);
            int progressValue = installEvent.progress;
            // Values outside 0 to 100 are ignored. For example, 45 creates the progress on
            // imageTile and sets it to 45, while -1 changes nothing.
            if (progressValue >= 0 && progressValue <= 100)
            {
                CreateProgress(imageTile);
                SetProgressValue(progressValue);
            }
        }

        public override void Destroy()
        {
            // Disposes the tile and clears the field through ref before the base teardown runs.
            EraseUtil.DisposeAndEraseComponent(ref imageTile);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
        public override void UpdateImageBasedOnDummy()
        {
            // The base runs first because isDummy is read right after it.
            base.UpdateImageBasedOnDummy();
            if (isDummy)
            {
                AppsCommonLogger.Debug("set resource null");
                imageTile.MainImageResourceURL = "";
                imageTile.SubImageResourceURL = "";
            }
            else
            {
                AppsCommonLogger.Debug("set resource URL");
                imageTile.MainImageResourceURL = mainImageResource;
                imageTile.SubImageResourceURL = subAppIconResource;
            }
        }
        /// <summary>
        /// Inside MainInfo this sets the plane color preset and the InfoArea item gap, and turns on
        /// vertical round corners for MainImage. Separately, it turns on the image stroke of the
        /// "TextTile" element. Each element that is missing or of another type is skipped, and a
        /// failing round-corner or stroke setter is only logged.
        /// </summary>
        private void SetRoundCorner()
        {
            if (imageTile != null)
            {
                if (imageTile.GetElement("MainInfo") is Tizen.TV.FLUX.Component.TextTileDoubleLine textTileMainInfo)
                {
                    textTileMainInfo.ThemeColor["PlaneColorInternal"].ColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_110;
                    if (textTileMainInfo.GetElement("InfoArea") is Layout infoLayout)
                    {
                        infoLayout.LayoutParam.ItemGap = AppsCommonDefine.APPS_APP_LIST_MAININFO_ITEM_GAP;
                    }

                    if (textTileMainInfo.GetElement("MainImage") is ImageBox image)
                    {
                        try
                        {
                            image.RoundCornerEnabled = true;
                            image.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Vertical;
                        }
                        catch (Exception ex)
                        {
                            AppsCommonLogger.Error("Exception = " + ex.Message);
                        }
                    }
                }
            }
            if (imageTile?.GetElement("TextTile") is Tizen.TV.FLUX.Component.TextTileDoubleLine textTile)
            {
                try
                {
                    textTile.MainImageStrokeEnabled = true;
                }
                catch (Exception ex)
                {
                    AppsCommonLogger.Error("Exception = " + ex.Message);
                }
            }
        }
    }
}
