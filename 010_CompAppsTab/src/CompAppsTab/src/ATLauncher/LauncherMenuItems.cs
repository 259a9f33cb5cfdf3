/*
 * Defines the context-menu entries shown for an app in the launcher: add to home, view details,
 * delete, lock, reinstall and move. Each constructor with app logic reads the app id from the
 * extra_app_id field of the current element's UI JSON, and the delete and lock entries also
 * snapshot state from WasWrapper.GetAppInfo. Update sets the localized Title, and OnSelected acts
 * on the app or, when the entry is disabled, asks the service manager to show a message box.
 * Delete and lock go through popups whose replies come back as string dictionaries to callbacks,
 * which continue only on the expected answer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.IO;
using LitJson;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Path = System.IO.Path;
using Tizen.Applications;

namespace Tizen.TV.Service.AppsTab
{
  /// <summary>
  /// Add-to-home entry, whose title reflects whether the app is already on home.
  /// </summary>
  internal class LauncherMenuAddToHome : MenuItem
  {
    Component component;
    string appId;

    public LauncherMenuAddToHome(Component comp)
    {
      component = comp;
      Element CurrentElement = comp.CurrentElement;
      // A missing current element returns before parsing and leaves appId null, so Update and
      // OnSelected both return early.
      if (CurrentElement == null)
      {
        return;
      }
      JObject input = JObject.Parse(CurrentElement?.UIJson);

      if (input != null && input["extra_app_id"] != null)
      {
        appId = input["extra_app_id"].ToString();
      }

      AppsCommonLogger.Debug("[LauncherMenuAddToHome] appId :" + appId);
    }

    public override void Update()
    {
      if (appId == null)
      {
        AppsCommonLogger.Debug("[LauncherMenuAddToHome] appId is null, just return");
        return;
      }
      // home_visible picks between the add text and the already-added text on non-LFD models.
      bool home_visible = false;
      bool addhomeable = false;
      AppsCommonFunction.IsAvailableAddToHome(appId, out home_visible, out addhomeable);

      // LFD models ignore home_visible and use a fixed title, chosen by whether the product is a
      // flip product. Other models choose their text by whether the device is a wall display.
      if (AppsCommonFunction.IsLFDModel())
      {
        if (AppsCommonFunction.IsFlipProduct())
        {
          Title = AppsLanguageResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
        }
        else
        {
          Title = AppsLanguageResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
        }
      }
      else
      {
        if (FSSystemProperty.IsTheWall)
        {
          Title = home_visible ?  AppsLanguageResources.GetText("WALL_SID_ADD_TO_HOME") :AppsLanguageResources.GetText("WALL_SID_ADDED_HOME");
        }
        else
        {
          Title = home_visible ? AppsLanguageResources.GetText("COM_TV_SID_ADD_TO_HOME") : AppsLanguageResources.GetText("COM_TV_SID_ADDED_HOME");
        }
      }
    }
    public override void OnSelected()
    {
      // Unlike the other entries, base.OnSelected runs before the null check, so it happens even
      // when there is no app id.
      base.OnSelected();
      if (appId == null)
      {
        AppsCommonLogger.Debug("[LauncherMenuAddToHome] appId is null, just return");
        return;
      }
      AppsCommonLogger.Debug("[LauncherMenuAddToHome] OnSelected, Visible : " + Visible.ToString());
      // The app is added only when it is not being installed and its info is available. The title
      // and icon path come from that info.
      if (!WasWrapper.IsInstallingApp(appId))
      {
        JsonData app_info = WasWrapper.GetAppInfo(appId);
        if (app_info != null)
        {
          AppsCommonFunction.AddToHome(appId,app_info["app_title"]?.ToString(),app_info["app_icon_path"]?.ToString());
        }
      }

    }
  }

  internal class LauncherMenuViewDetail : MenuItem
  {
    Component component;
    string appId;

    public LauncherMenuViewDetail(Component comp)
    {
      component = comp;
      Element CurrentElement = comp.CurrentElement;
      if (CurrentElement == null)
      {
        return;
      }
      JObject input = JObject.Parse(CurrentElement?.UIJson);

      if (input != null && input["extra_app_id"] != null)
      {
        appId = input["extra_app_id"].ToString();
      }

      AppsCommonLogger.Debug("[LauncherMenuViewDetail] appId :" + appId);
    }
    public override void Update()
    {
      Title = AppsLanguageResources.GetText("TV_SID_VIEW_DETAILS");
    }
    /// <summary>
    /// When enabled, this sends a launch request to a fixed application id with Sub_Menu set to
    /// detail and the app id as widget_id. When disabled, it requests a type 26 message box saying
    /// the app has no details. A null appId returns before base.OnSelected.
    /// </summary>
    public override void OnSelected()
    {
      AppsCommonLogger.Debug("[LauncherMenuViewDetail] OnSelected, View Detail");
      if (appId == null)
      {
        AppsCommonLogger.Debug("[LauncherMenuViewDetail] appId is null, just return");
        return;
      }

      if (Enable)
      {
        AppControl appControl = new AppControl();
        appControl.ApplicationId = "com.quavilor.tv.store";
        // ExtraData is checked before use; if it is null, the launch request still goes out
        // without the extras.
        if (appControl.ExtraData != null)
        {
          appControl.ExtraData.Add("Sub_Menu", "detail");
          appControl.ExtraData.Add("widget_id", appId);
        }
        AppControl.SendLaunchRequest(appControl);
      } else
      {
        string event_name = "AppsTabMessageBoxPopupInfo";
        Dictionary<string, string> replyData = new Dictionary<string, string>();
        replyData["type"] = 26.ToString();
        replyData["command"] = "AppsTabMessageBoxPopupInfo";
        JObject extraParams = new JObject();
        extraParams["contentText"] = AppsLanguageResources.GetText("COM_TV_SID_APP_HAS_NOT_DETAILS");
        replyData["extraParams"] = extraParams.ToString();
        AppsServiceManager.GetInstance().InvokeService(event_name, replyData);
      }      
      base.OnSelected();
    }
  }

  internal class LauncherMenuDelete : MenuItem
  {
    Component component;
    string appId;
    bool bLocked = false;
    string appTitle;
    /// <summary>
    /// Captures the lock state and title once, at construction. A later change to either is not
    /// seen until a new entry is built.
    /// </summary>
    public LauncherMenuDelete(Component comp)
    {
      component = comp;
      Element CurrentElement = comp.CurrentElement;
      if (CurrentElement == null)
      {
        return;
      }
      JObject input = JObject.Parse(CurrentElement?.UIJson);
      if (input != null && input["extra_app_id"] != null)
      {
        appId = input["extra_app_id"].ToString();
        JsonData app_info = WasWrapper.GetAppInfo(appId);
        if(app_info != null)
        {
          bLocked = (bool)app_info["is_lock"];
          appTitle = app_info["app_title"].ToString();
        }
      }
      AppsCommonLogger.Debug("[LauncherMenuDelete] appId :" + appId);
    }
    public override void Update()
    {
      Title = AppsLanguageResources.GetText("COM_SID_DELETE");
    }
    /// <summary>
    /// An enabled entry goes through a PIN popup first when the app was locked, and otherwise goes
    /// straight to the delete confirmation. A disabled entry gets a type 27 message box with no
    /// extra parameters.
    /// </summary>
    public override void OnSelected()
    {
      AppsCommonLogger.Debug("[LauncherMenuDelete] OnSelected ");
      if (appId == null)
      {
        AppsCommonLogger.Debug("[LauncherMenuDelete] appId is null, just return");
        return;
      }
      if (Enable)
      {
        if (bLocked)
        {
          string event_name = "AppsTabPinPopupInfo";
          Dictionary<string, string> replyData = new Dictionary<string, string>();
          replyData["command"] = "AppsTabPinPopupInfo";
          replyData["appId"] = appId;
          replyData["isLocked"] = bLocked.ToString();
          AppsServiceManager.GetInstance().InvokeService(event_name, replyData, UnLockCallback);
        }
        else
        {
          DisplayDeleteConfirmPopup();
        }
      }
      else
      {
        string event_name = "AppsTabMessageBoxPopupInfo";
        Dictionary<string, string> replyData = new Dictionary<string, string>();
        replyData["type"] = 27.ToString();
        replyData["command"] = "AppsTabMessageBoxPopupInfo";
        AppsServiceManager.GetInstance().InvokeService(event_name, replyData);
      }
      base.OnSelected();
    }
    /// <summary>
    /// Requests a type 12 message box that carries the app title and id in extraParams. The reply
    /// comes back to OnDeletePopupCallback.
    /// </summary>
    private void DisplayDeleteConfirmPopup()
    {
      AppsCommonLogger.Debug("[LauncherMenuDelete] DisplayDeleteConfirmPopup ");
      string event_name = "AppsTabMessageBoxPopupInfo";
      Dictionary<string, string> replyData = new Dictionary<string, string>();
      replyData["type"] = 12.ToString();
      replyData["command"] = "AppsTabMessageBoxPopupInfo";
      JObject extraParams = new JObject();
      extraParams["app_title"] = appTitle;
      extraParams["app_id"] = appId;
      replyData["extraParams"] = extraParams.ToString(); 
      AppsServiceManager.GetInstance().InvokeService(event_name, replyData, OnDeletePopupCallback);
    }
    /// <summary>
    /// Expects a button_clicked value holding JSON, and only buttonIdx "0" leads on. The app id to
    /// uninstall is read back from the reply's param object, not from appId. Parse errors and other
    /// exceptions are caught and logged, and the app stays installed.
    /// </summary>
    private void OnDeletePopupCallback(object obj)
    {
      AppsCommonLogger.Debug("[LauncherMenuDelete] OnDeletePopupCallback ");
      try
      {
        var dic = obj as Dictionary<string, string>;

        if (dic != null)
        {
          string retParam;
          if (dic.TryGetValue("button_clicked", out retParam))
          {
            if (!string.IsNullOrEmpty(retParam))
            {
              AppsCommonLogger.Debug("[LauncherMenuDelete] retParam: " + retParam);
              JObject root = JObject.Parse(retParam);
              if (root != null)
              {
                string result = root["buttonIdx"]?.ToString();
                if(result == "0")
                { 
                  JObject param = JObject.Parse(root["param"]?.ToString());
                  var target = param["app_id"]?.ToString();
                  if(target != null)
                  {
                    InstallManager.Instance.UninstallApp(target);
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        AppsCommonLogger.Debug("exception : " + e.Message);
      }
    }
    /// <summary>
    /// Continues to the delete confirmation only when PIN_ACCEPTED is exactly "1"; any other reply
    /// ends the flow.
    /// </summary>
    private void UnLockCallback(object obj)
    {
      AppsCommonLogger.Debug("[LauncherMenuDelete]  UnLockCallback");
      try
      {
        var dic = obj as Dictionary<string, string>;
        if (dic != null)
        {
          string retParam;
          if (dic.TryGetValue("PIN_ACCEPTED", out retParam))
          {
            if (retParam == "1")
            {
              OnUnlocked();
            }
          }
        }
      }
      catch (Exception e)
      {
        AppsCommonLogger.Debug("[LauncherMenuDelete]  exception : " + e.Message);
      }
    }

    private void OnUnlocked()
    {
      AppsCommonLogger.Debug("[LauncherMenuDelete]  OnUnlocked");
      DisplayDeleteConfirmPopup();
    }
  }

  internal class LauncherMenuLock : MenuItem
  {
    Component component;
    string appId;
    bool bLocked = false;
    public LauncherMenuLock(Component comp)
    {
      component = comp;

      Element CurrentElement = comp.CurrentElement;
      if(CurrentElement == null)
      {
        return;
      }
      JObject input = JObject.Parse(CurrentElement?.UIJson);

      if (input != null && input["extra_app_id"] != null)
      {
        appId = input["extra_app_id"].ToString();
        JsonData app_info = WasWrapper.GetAppInfo(appId);
        if (app_info != null)
        {
          bLocked = (bool)app_info["is_lock"];
        }
      }
      AppsCommonLogger.Debug("[LauncherMenuLock] appId :" + appId);
    }
    public override void Update()
    {
      Title = AppsLanguageResources.GetText("SID_LOCK_KR_HOTEL");
    }
    public override void OnSelected()
    {
      AppsCommonLogger.Debug("[LauncherMenuLock] OnSelected, appId :" + appId);
      if (appId == null)
      {
        AppsCommonLogger.Debug("[LauncherMenuLock] appId is null, just return");
        return;
      }

      // When enabled, this asks for a PIN, sending the current lock flag read fresh from the app
      // info. When disabled, it shows a type 26 message saying the app cannot be locked.
      if (Enable)
      {
        AppsCommonLogger.Debug("");
        string event_name = "AppsTabPinPopupInfo";
        Dictionary<string, string> replyData = new Dictionary<string, string>();
        replyData["command"] = "AppsTabPinPopupInfo";
        replyData["appId"] = appId;
        JsonData app_info = WasWrapper.GetAppInfo(appId);
        if (app_info != null)
        {
          replyData["isLocked"] = app_info["is_lock"]?.ToString();
        }
        AppsServiceManager.GetInstance().InvokeService(event_name, replyData, PinPopupCallback);
      }
      else
      {
        string event_name = "AppsTabMessageBoxPopupInfo";
        Dictionary<string, string> replyData = new Dictionary<string, string>();
        replyData["type"] = 26.ToString();
        replyData["command"] = "AppsTabMessageBoxPopupInfo";
        JObject extraParams = new JObject();
        extraParams["contentText"] = AppsLanguageResources.GetText("TV_SID_THIS_APP_CANNOT_LOCKED");
        replyData["extraParams"] = extraParams.ToString();
        AppsServiceManager.GetInstance().InvokeService(event_name, replyData);
      }
      base.OnSelected();
    }

    /// <summary>
    /// Calls OnPinAccepted only when PIN_ACCEPTED is exactly "1". Any exception is caught and
    /// logged.
    /// </summary>
    private void PinPopupCallback(object obj)
    {
      try
      {
        AppsCommonLogger.Debug("[LauncherMenuLock] PinPopupCallback");
        var dic = obj as Dictionary<string, string>;

        if (dic != null)
        {
          string retParam;
          if (dic.TryGetValue("PIN_ACCEPTED", out retParam))
          {
            AppsCommonLogger.Debug("[LauncherMenuLock] ret :" + retParam);
            if (retParam == "1")
            {
              OnPinAccepted();
            }
          }
        }
      }
      catch (Exception e)
      {
        AppsCommonLogger.Debug("[LauncherMenuLock]  exception : " + e.Message);
      }
    }
    /// <summary>
    /// Toggles the value cached by the constructor rather than the one sent to the popup: an
    /// unlocked state gives to_lock 1, and a locked state gives 0. The new state is stored back in
    /// bLocked and then written to a vconf key as JSON, with a LockApp array holding one appLock
    /// entry.
    /// </summary>
    private void OnPinAccepted()
    {
      AppsCommonLogger.Debug("[LauncherMenuLock] OnPinAccepted");

      int to_lock = 0;
      if (!bLocked)
      {
        to_lock = 1;
      }

      WasWrapper.SetAppLock(appId, to_lock);

      bLocked = Convert.ToBoolean(to_lock);

      JsonData is_lock_vlaue = new JsonData();
      is_lock_vlaue.Add("appLock", bLocked);

      JsonData AddToHome = new JsonData();

      AddToHome["LockApp"] = new JsonData();
      AddToHome["LockApp"].SetJsonType(JsonType.Array);
      AddToHome["LockApp"].Add(is_lock_vlaue);

      VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, AddToHome.ToString());

      AppsCommonLogger.Debug("after is_lock :" + bLocked.ToString());
    }
  }

  internal class LauncherMenuReinstall : MenuItem
  {
    Component component;
    string appId;
    public LauncherMenuReinstall(Component comp)
    {
      component = comp;
      Element CurrentElement = comp.CurrentElement;
      if (CurrentElement == null)
      {
        return;
      }
      JObject input = JObject.Parse(CurrentElement?.UIJson);

      if (input != null && input["extra_app_id"] != null)
      {
        appId = input["extra_app_id"].ToString();
      }

      AppsCommonLogger.Debug("[LauncherMenuReinstall] appId :" + appId);
    }

    public override void Update()
    {
      Title = AppsLanguageResources.GetText("TV_SID_REINSTALL");
    }

    /// <summary>
    /// When enabled, this reinstalls the app using the title and icon from its info, and makes no
    /// request if that info is missing. When disabled, it shows a type 26 message saying the app
    /// cannot be reinstalled.
    /// </summary>
    public override void OnSelected()
    {
      if (appId == null)
      {
        AppsCommonLogger.Debug("[LauncherMenuReinstall] appId is null, just return");
        return;
      }
      AppsCommonLogger.Debug("[LauncherMenuReinstall] OnSelected, Reinstall");
      if (Enable)
      {
        JsonData app_info = WasWrapper.GetAppInfo(appId);
        if (app_info != null)
        {
          InstallManager.Instance.InstallApp(appId,"",false,false, app_info["app_title"]?.ToString(),app_info["app_icon_path"]?.ToString());
        }
      }
      else
      {
        string event_name = "AppsTabMessageBoxPopupInfo";
        Dictionary<string, string> replyData = new Dictionary<string, string>();
        replyData["type"] = 26.ToString();
        replyData["command"] = "AppsTabMessageBoxPopupInfo";
        JObject extraParams = new JObject();
        extraParams["contentText"] = AppsLanguageResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
        replyData["extraParams"] = extraParams.ToString();
        AppsServiceManager.GetInstance().InvokeService(event_name, replyData);
      }
      base.OnSelected();
    }
  }

  internal class LauncherMenuMove : MenuItem
  {
    Component component;
    public LauncherMenuMove(Component comp)
    {
      component = comp;
    }

    public override void Update()
    {
      Title = AppsLanguageResources.GetText("COM_SID_MOVE");
    }

    /// <summary>
    /// Selecting Move only shows a type 26 message when disabled. Otherwise it just runs the base
    /// selection.
    /// </summary>
    public override void OnSelected()
    {
      AppsCommonLogger.Debug("OnSelected, Move");
      if (!Enable)
      {
        string event_name = "AppsTabMessageBoxPopupInfo";
        Dictionary<string, string> replyData = new Dictionary<string, string>();
        replyData["type"] = 26.ToString();
        replyData["contentText"] = AppsLanguageResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
        replyData["command"] = "AppsTabMessageBoxPopupInfo";
        AppsServiceManager.GetInstance().InvokeService(event_name, replyData);
      }
      base.OnSelected();
    }
  }
}
