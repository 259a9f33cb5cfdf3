/*
 * Shows a downloaded app as a tile in the apps tab, with its image, status icons and an install
 * progress circle. Create adds an ImageTileBasic that fills the view, runs base.Create, and then
 * fills the tile through UpdateView and UpdateItemIcons. Update repeats those two steps after
 * base.Update. UpdateView turns the entity's UI JSON icon into a local path and applies it through
 * UpdateImageBasedOnDummy, which blanks the image while isDummy is set. The base class's install
 * events drive the progress circle, and Destroy disposes the inner tile before base teardown.
 */
using System.Collections.Generic;
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
  /// <summary>
  /// This ViewPlugin is used to display VPATDownloadaedAppTile in AppsTab.
  /// @Required Item : focused_icon. title
  /// </summary>
  internal class VPATDownloadaedAppTile : VPATTileView
  {
    public static readonly string CLASS_ID = "VPATDownloadaedAppTile";
    public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATDownloadaedAppTile in GameApp.\n" +
                                            "@Required Item : focused_icon. title\n";

    protected ImageTileBasic imageTile;

    /// <summary>
    /// The size comes from the download-category constants, and UpdateView also copies it onto
    /// MyFluxView.
    /// </summary>
    protected override UnitSize TileSize => new UnitSize(AppsCommonDefine.DOWNLOAD_CATEGORY_TILE_W, AppsCommonDefine.DOWNLOAD_CATEGORY_TILE_H);

    public VPATDownloadaedAppTile(ViewPluginBase parent, string classId, string instanceId)
      : base(parent, classId, instanceId)
    {
      AppsCommonLogger.Debug("");
    }

    public override void Create(FluxView myView, Entity entity)
    {
      AppsCommonLogger.Debug("");
      // The tile must exist before UpdateView and UpdateItemIcons run, because both dereference
      // imageTile (for example UpdateLayout) outside any null check.
      imageTile = new ImageTileBasic("C_ImageTileBasic_01")
      {
        Name = "AppsTab_Downloaded_ImageTile",
        UnitSize = TileSize,
        ThemeBackgroundColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_220,
        CheckBoxVisibility = false
      };

      imageTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
      imageTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
      // Touch and tap input are switched off on the inner tile only; focus handling goes through
      // the overrides below.
      imageTile.InputEnabler["Touch"] = false;
      imageTile.InputEnabler["Tap"] = false;
      myView.Add(imageTile);

      // Base setup runs after the tile is attached and before the tile is filled. The order is
      // base, then image and round corners, then the info-tray icons.
      base.Create(myView, entity);
      UpdateView (entity);

      UpdateItemIcons (entity);
    }

    /// <summary>
    /// Factory that builds an instance tagged with CLASS_ID.
    /// </summary>
    public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
    {
      AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
      return new VPATDownloadaedAppTile(parent, CLASS_ID, instanceId);
    }

    //--------------------------------------
    // Implement IHighLightable
    //--------------------------------------
    public override void OnFocused(bool notifyEvent = true)
    {
      AppsCommonLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
      base.OnFocused (notifyEvent);
    }

    public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
    {
      AppsCommonLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} ");
      base.OnUnfocused (selected, notifyEvent);
    }
    //--------------------------------------

    //--------------------------------------
    // Override
    // - Entity, Update & Sub-views
    //--------------------------------------
    public override void Update(Entity entity)
    {
      AppsCommonLogger.Debug("Update");
      base.Update (entity);
      UpdateView (entity);
      UpdateItemIcons (entity);
      imageTile.UpdateLayout();
    }

    private void UpdateView(Entity entity)
    {
      AppsCommonLogger.Debug("UpdateView");
      // UIJson must hold JSON object text, because its keys are read by name below.
      var uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);

      // Looks up local paths for the focused and unfocused icon keys; a missing key passes null.
      // Only the focused path is used afterwards.
      rmInstance.GetLocalPath(entity
                              , uiJson["focused_icon"]?.ToString()
                              , uiJson["unfocused_icon"]?.ToString()
                              , out string focusedIcon
                              , out string unfocusedIcon);
      AppsCommonLogger.Debug("focusedIcon = " + focusedIcon);
      if (mainImageResource != focusedIcon)
      {
        mainImageResource = focusedIcon;
      }

      // Pushes mainImageResource to the tile, or an empty URL when the entity is a dummy.
      UpdateImageBasedOnDummy();

      /* Round corner enable */
      try
      {
        if (AppsDeviceInfo.Instance.IsRoundCornerSupport())
        {
          imageTile.RoundCornerEnabled = true;
        }
        else
        {
          imageTile.RoundCornerEnabled = false;
        }
      }
      catch (Exception e)
      {
        AppsCommonLogger.Error("Exception = " + e.Message);
      }

      imageTile.UpdateLayout();
      MyFluxView.UnitSize = TileSize;
    }

    protected override void UpdateInstallStatus(bool bInstalled)
    {
      AppsCommonLogger.Debug("currentAppId = " + currentAppId + ", bInstalled = " + bInstalled.ToString());
      // Only a finished install hides the progress circle; false leaves any existing circle as it
      // is.
      if (bInstalled)
      {
        HideProgress();
      }
      base.UpdateInstallStatus(bInstalled);
    }

    protected override void UpdateProgressCircle(AppInstallEventData installEvent)
    {
      AppsCommonLogger.Debug("UpdateProgressCircle " + ClassID + " - " + InstanceID);

      // Install events arrive for any app, so events whose appId differs from currentAppId are
      // dropped.
      if (currentAppId != installEvent.appId)
      {
        AppsCommonLogger.Debug("Not a same app, just return.");
        return;
      }

      int progress = installEvent.progress;
      // Only values from 0 to 100 are shown, so -1 or 101 are ignored. CreateProgress is called on
      // every valid event and attaches to imageTile.
      if (progress >= 0 && progress <= 100)
      {
        CreateProgress(imageTile);
        SetProgressValue(progress);
      }
    }

    //--------------------------------------
    // Private
    //--------------------------------------

    #region # Private
    protected void UpdateItemIcons(Entity entity)
    {
      AppsCommonLogger.Debug("");
      var uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);

      List<string> icons = new List<string>();

      // Each flag adds its icon only when the key exists and is true. The order is update, lock,
      // multi-screen, USB; for example, is_lock and is_usb_installed both true gives the lock icon
      // then the USB icon.
      if (uiJson["is_need_update"] != null && (bool)uiJson["is_need_update"])
      {
        icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_update"));
      }
      if (uiJson["is_lock"] != null && (bool)uiJson["is_lock"])
      {
        icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
      }
      if (uiJson["is_multi_screen2"] != null && (bool)uiJson["is_multi_screen2"])
      {
        icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_device_m_screenmirroring"));
      }
      if (uiJson["is_usb_installed"] != null && (bool)uiJson["is_usb_installed"])
      {
        icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_usb"));
      }
      try
      {
        AppsCommonLogger.Debug(" icons.Count :" + icons.Count);
        // An empty list is replaced with null so the tray is cleared instead of being given zero
        // entries.
        if (icons.Count > 0)
        {
          imageTile.InfoTrayResourceURLList = icons;
        }
        else
        {
          AppsCommonLogger.Debug("There is no icon.");
          imageTile.InfoTrayResourceURLList = null;
        }
        imageTile.UpdateLayout();
      }
      catch (Exception e)
      {
        AppsCommonLogger.Debug("UpdateItemIcons e = " + e.Message);
      }
    }
    #endregion

    //--------------------------------------
    // Override
    // - Destroy & Extras
    //--------------------------------------
    #region # Override
    #region ## Destroy & Extras
    public override void Destroy()
    {
      // Disposes the inner tile and clears the field before base teardown; the null check in
      // UpdateImageBasedOnDummy covers later calls.
      EraseUtil.DisposeAndEraseComponent<ImageTileBasic>(ref imageTile);

      base.Destroy();
    }

    public override string Doxygen()
    {
      return DOXYGEN;
    }

    public override void UpdateImageBasedOnDummy() {
      base.UpdateImageBasedOnDummy();
      if (imageTile != null) {
        // Dummy entities show an empty image URL. Otherwise the path resolved in UpdateView is
        // used.
        if (isDummy) {
          AppsCommonLogger.Debug("set imageTile resource null");
          imageTile.MainImageResourceURL = "";
        } else {
          AppsCommonLogger.Debug("set imageTile resource URL");
          imageTile.MainImageResourceURL = mainImageResource;
        }
      }
    }
    #endregion
    #endregion
  }
}
