/*
 * Shows a developer-mode popup: a status line with On and Off buttons, and a host PC IPv4 address
 * entered as four digit-only fields separated by dots. RenderContentView builds the status row and
 * the address row, UpdateStatus keeps the status text in step with the stored developer-mode
 * value, and the key handlers write that value or build up each octet. On OK, SetConfigIP joins
 * the four fields with dots and stores the address only while developer mode is 1. HideView
 * unhooks the handlers and disposes every component that the render methods created.
 */
namespace Tizen.TV.Service.CommonStore
{
  using global::System;
  using global::System.Collections.Generic;
  using LitJson;
  using Tizen.NUI;
  using Tizen.NUI.BaseComponents;
  using Tizen.NUI.Constants;
  using Tizen.TV.FLUX;
  using Tizen.TV.FLUX.Component;
  using Tizen.TV.Service.Flux.SAF;
  using static Tizen.NUI.BaseComponents.View;

  class DevModeSettingPopupView : BasePopupView
  {
    /// <summary>
    /// The four octet buttons, in left-to-right order; GetInputBtnIndex maps a button's name suffix
    /// to its position in this list.
    /// </summary>
    List<ButtonBasicText> inputFieldArray = new List<ButtonBasicText>();
    /// <summary>
    /// The three dot separators placed between the octet buttons; there is no separator after the
    /// last octet.
    /// </summary>
    List<TextBox> gapTextArray = new List<TextBox>();
    /// <summary>
    /// Digits typed into each octet since that field last gained focus, kept apart from the button
    /// text so that focusing a field restarts its entry.
    /// </summary>
    string[] inputText = new string[4];
    Layout contentView;
    Layout statusBg;
    TextBox statusText;
    ButtonBasicText onButton;
    ButtonBasicText offButton;
    Layout inputFiledBg;
    TextBox ipText;

    public DevModeSettingPopupView() : base()
    {
      ViewName = "DevModeSettingPopupView";
    }
    public override void ShowView(ViewInfo viewInfo = null)
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

      // notify
      PopupController.NotifyPopupShow(CommonDefines.PopupType.DeveloperPopup, null);

      base.ShowView(viewInfo);
      // The KeyEvent subscription on baseBgView is removed again in HideView.
      baseBgView.KeyEvent += KeyEventHandler;

      // Registers UpdateStatus for changes to the developer-mode key, so the status text follows
      // the stored value even when it is changed from somewhere else.
      VconfWrapper.NotifyKeyChanged(CommonDefines.DB_SDK_DEVELOPER_MODE,
                               UpdateStatus,
                               null);
    }

    public override void HideView(ViewInfo viewInfo = null)
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

      // notify
      PopupController.NotifyPopupHide(CommonDefines.PopupType.DeveloperPopup);

      CommonFunctions.ComponentDispose(statusText);
      statusText = null;
      CommonFunctions.ComponentDispose(statusBg);
      statusBg = null;
      CommonFunctions.ComponentDispose(ipText);
      ipText = null;

      // Each handler is detached before its button is disposed.
      if (onButton != null)
      {
        onButton.KeyEvent -= OnButtonKeyEvent;
      }
      CommonFunctions.ComponentDispose(onButton);
      onButton = null;

      if (offButton != null)
      {
        offButton.KeyEvent -= OnButtonKeyEvent;
      }
      CommonFunctions.ComponentDispose(offButton);
      offButton = null;

      for (int i = 0; i < 4; ++i)
      {
        AppsLogger.Log("HideView test 000. i = " + i, AppsLogger.LogLevel.LOG_ERROR);
        // The Count check lets this loop run safely when the input row was never built;
        // gapTextArray holds only three entries, which is why index 3 is excluded below.
        if (inputFieldArray.Count != 0 && inputFieldArray[i] != null)
        {
          inputFieldArray[i].FocusGained -= OnFocusGained;
          inputFieldArray[i].KeyEvent -= InputBtnKeyEventHandler;
          CommonFunctions.ComponentDispose(inputFieldArray[i]);
          inputFieldArray[i] = null;
        }
        // Clearing the typed buffers means the next showing starts with empty entry for every
        // octet.
        inputText[i] = "";
        AppsLogger.Log("HideView test 111. i = " + i, AppsLogger.LogLevel.LOG_ERROR);
        if (i != 3 && gapTextArray[i] != null)
        {
          CommonFunctions.ComponentDispose(gapTextArray[i]);
          gapTextArray[i] = null;
        }
        AppsLogger.Log("HideView test 222. i = " + i, AppsLogger.LogLevel.LOG_ERROR);
      }
      AppsLogger.Log("HideView test 111.", AppsLogger.LogLevel.LOG_ERROR);

      CommonFunctions.ComponentDispose(inputFiledBg);
      inputFiledBg = null;

      if (contentView != null)
      {
        contentView.Relayout -= OnRelayout;
        CommonFunctions.ComponentDispose(contentView);
        contentView = null;
      }

      baseBgView.KeyEvent -= KeyEventHandler;

      AppsLogger.Log("HideView End.", AppsLogger.LogLevel.LOG_ERROR);
      base.HideView(viewInfo);
    }

    protected override void RenderContentView()
    {
      AppsLogger.Log("Content bg", AppsLogger.LogLevel.LOG_ERROR);

      contentView = new Layout(LayoutTypes.Linear);
      contentView.WidthResizePolicy = ResizePolicyType.FillToParent;
      contentView.HeightResizePolicy = ResizePolicyType.FillToParent;
      // Left and right padding of 2 units for the whole content column.
      contentView.LayoutParam.Padding.Left
      = contentView.LayoutParam.Padding.Right = 2;
      // OnRelayout resizes the content to its measured size and then puts the first focus on the
      // On button.
      contentView.Relayout += OnRelayout;
      AppsLogger.Log("contentView Height = " + contentView.UnitSizeHeight, AppsLogger.LogLevel.LOG_ERROR);

      // status
      RenderStatus();

      // IP input field
      RenderInPutField();

      // add content view to popup
      basePopup.AddToCustom(contentView);
      CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());

    }
    private void OnRelayout(object sender, EventArgs e)
    {
      // Subscribed only to contentView in the shown code, so the sender is normally contentView
      // itself.
      FluxView fv = sender as FluxView;
      if (fv == null)
      {
        return;
      }
      int width = fv.UnitSize.Width;
      int h = fv.UnitSize.Height;
      string fvName = fv.Name;

      AppsLogger.Log("Height = " + h + ",width :" + width, AppsLogger.LogLevel.LOG_ERROR);

      if (contentView != null)
      {
        contentView.UnitSizeHeight = h;
        contentView.UnitSizeWidth = width;
        CommonFunctions.UpdateLayout(contentView);
      }

      // Called after every relayout, so focus returns to the On button each time the content is
      // laid out again.
      FocusManager.Instance.SetCurrentFocusView(onButton);
    }
    protected override void SetFocusRule()
    {
      AppsLogger.Log(" SetFocusRule", AppsLogger.LogLevel.LOG_ERROR);
    }

    private void RenderStatus()
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

      statusBg = new Layout(LayoutTypes.Horizontal);
      statusBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
      statusBg.UnitSizeHeight = OSDDefines.DEVELOPER_PER_LINE_H;
      statusBg.LayoutParam.ItemGap = 2;
      contentView.Add(statusBg);

      // The text starts as Off; the UpdateStatus call further down replaces it with the stored
      // mode right away.
      statusText = new TextBox("C_TextBoxSingleLine_01");
      statusText.Text = "Developer mode: Off";
      statusText.UnitSizeWidth = OSDDefines.DEVELOPER_STATUS_W;
      statusText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
      statusText.VerticalAlign = VerticalAlignment.Center;
      statusBg.Add(statusText);
      // Calls the vconf callback directly with zero pointers, since it ignores both arguments and
      // reads the key itself.
      UpdateStatus(IntPtr.Zero, IntPtr.Zero);

      onButton = new ButtonBasicText("C_ButtonBasicText_01");
      onButton.UnitSizeWidth = OSDDefines.DEVELOPER_TopBtn_W;
      onButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
      onButton.Name = "DevModeSettingPopupView.On";
      onButton.Text = "On";
      onButton.Focusable = true;
      // The On and Off buttons share one key handler, which tells them apart by Name.
      onButton.KeyEvent += OnButtonKeyEvent;
      statusBg.Add(onButton);

      offButton = new ButtonBasicText("C_ButtonBasicText_01");
      offButton.UnitSizeWidth = OSDDefines.DEVELOPER_TopBtn_W;
      offButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
      offButton.Name = "DevModeSettingPopupView.Off";
      offButton.Text = "Off";
      offButton.Focusable = true;
      offButton.KeyEvent += OnButtonKeyEvent;
      statusBg.Add(offButton);

      CommonFunctions.UpdateLayout(statusBg);
    }

    private void RenderInPutField()
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

      ipText = new TextBox("C_TextBoxSingleLine_01");
      ipText.Text = "Host PC IP :";
      ipText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
      ipText.UnitSizeHeight = OSDDefines.DEVELOPER_PER_LINE_H;
      ipText.VerticalAlign = VerticalAlignment.Bottom;
      contentView.Add(ipText);

      inputFiledBg = new Layout(LayoutTypes.Horizontal);
      inputFiledBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
      inputFiledBg.UnitSizeHeight = OSDDefines.DEVELOPER_PER_LINE_H;
      contentView.Add(inputFiledBg);

      // Each InitInputBtn call adds its button and separator in order, so the row reads field,
      // dot, field, dot, field, dot, field.
      for (int i = 0; i < 4; i++)
      {
        InitInputBtn(i);
      }
      // Must run after all four buttons exist, because it writes into inputFieldArray by index.
      InitInputBtnText();
      CommonFunctions.UpdateLayout(inputFiledBg);
    }

    private void InitInputBtn(int i)
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

      ButtonBasicText inputBtn = new ButtonBasicText("C_ButtonBasicText_01");
      inputBtn.UnitSizeWidth = OSDDefines.DEVELOPER_Input_Box_W;
      inputBtn.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
      // The name suffix is the field's index; GetInputBtnIndex and both key handlers depend on
      // this exact name.
      inputBtn.Name = "DevModeSettingPopupView.Input" + i;
      inputBtn.Text = "";
      inputBtn.Focusable = true;
      inputBtn.FocusGained += OnInputFocusGained;
      inputBtn.KeyEvent += InputBtnKeyEventHandler;
      inputFieldArray.Add(inputBtn);
      inputFiledBg.Add(inputBtn);
      inputText[i] = "";

      if (i < 3)
      {
        TextBox gapText = new TextBox("C_TextBoxSingleLine_01");
        gapText.Text = ".";
        gapText.UnitSizeWidth = OSDDefines.DEVELOPER_Input_Box_GAP;
        gapText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
        gapText.VerticalAlign = VerticalAlignment.Center;
        gapText.HorizontalAlign = HorizontalAlignment.Center;
        gapTextArray.Add(gapText);
        inputFiledBg.Add(gapText);
      }
    }

    protected override void RenderButtonView()
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

      // setup popup button
      const int popupButtonCount = 2;
      // Button 0 is OK and button 1 is Cancel, matching the index checks in OnPopupButtonClicked.
      basePopup.ButtonCount = popupButtonCount;
      basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
      basePopup.SetButtonText(1, StoreResources.GetText("COM_SID_CANCEL"));
    }

    private void InitInputBtnText()
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

      // Splits the stored address at each dot and puts one part into each field, with the last
      // part going to whatever field follows the last dot.
      string strIP = VconfWrapper.GetString(CommonDefines.DB_SDK_DEVELOPER_IP);
      int nStartIndex = 0;
      int nFindIndex = 0;
      int inputIndex = 0;

      nFindIndex = strIP.IndexOf(".");
      while (nFindIndex != -1 && inputIndex < 4)
      {
        AppsLogger.Log("nFindIndex = " + nFindIndex, AppsLogger.LogLevel.LOG_ERROR);
        inputFieldArray[inputIndex++].Text = strIP.Substring(nStartIndex, nFindIndex);
        nFindIndex++;
        nStartIndex = 0;
        strIP = strIP.Substring(nFindIndex);
        AppsLogger.Log("strIP = " + strIP, AppsLogger.LogLevel.LOG_ERROR);
        nFindIndex = strIP.IndexOf(".");
      }
      inputFieldArray[inputIndex].Text = strIP;
    }

    private void UpdateStatus(IntPtr node, IntPtr userData)
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
      // Also runs as the vconf change callback, so it does nothing when the popup's status text
      // has already been disposed.
      if (null != statusText)
      {
        int mode = VconfWrapper.GetInt(CommonDefines.DB_SDK_DEVELOPER_MODE);
        AppsLogger.Log("mode = " + mode, AppsLogger.LogLevel.LOG_ERROR);
        // Only the value 1 shows On; 0 or any other value shows Off.
        statusText.Text = (mode == 1) ? "Developer mode: On" : "Developer mode: Off";
      }
      AppsLogger.Log("UpdateStatus end ", AppsLogger.LogLevel.LOG_ERROR);
    }

    private void OnInputFocusGained(object sender, EventArgs e)
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

      ButtonBasicText inputBtn = sender as ButtonBasicText;
      if (inputBtn == null)
      {
        return;
      }
      int nIndex = GetInputBtnIndex(inputBtn.Name);
      if (nIndex != -1)
      {
        // Only the typed buffer is cleared, not the visible text, so the old value stays on screen
        // until the first digit is typed. A field showing "10" that gets focus and then the key 7
        // shows "7".
        inputText[nIndex] = "";
      }
    }

    private int GetInputBtnIndex(string btnName)
    {
      int nIndex = -1;
      for (int i = 0; i < 4; i++)
      {
        // Returns -1 for any name other than the four input names, for example the On or Off
        // buttons.
        if (btnName == "DevModeSettingPopupView.Input" + i)
        {
          nIndex = i;
          break;
        }
      }
      AppsLogger.Log("nIndex = " + nIndex, AppsLogger.LogLevel.LOG_ERROR);
      return nIndex;
    }

    private bool OnButtonKeyEvent(object source, KeyEventArgs e)
    {
      AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
      // Acts only on a Return key press; every other key returns false and is left to other
      // handlers.
      if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
      {
        ButtonBasicText btn = source as ButtonBasicText;
        if (null == btn)
        {
          return false;
        }
        AppsLogger.Log(btn.Name ?? "", AppsLogger.LogLevel.LOG_ERROR);

        if (btn.Name == "DevModeSettingPopupView.On")
        {
          VconfWrapper.SetInt(CommonDefines.DB_SDK_DEVELOPER_MODE, 1);
        }
        else if (btn.Name == "DevModeSettingPopupView.Off")
        {
          VconfWrapper.SetInt(CommonDefines.DB_SDK_DEVELOPER_MODE, 0);
          AppsLogger.Log("When set developer mode to Off,  clear the db/rwi/inspected_appid", AppsLogger.LogLevel.LOG_ERROR);
          // Turning developer mode off also clears the inspect key.
          VconfWrapper.SetString(CommonDefines.DB_INSPECT, "");
        }
        // Both title events are raised after either button, even when the stored value did not
        // change.
        EventMediator.Trigger("EVENT_MAIN_UPDATE_TITLE", null);
        EventMediator.Trigger("EVENT_SETTING_UPDATE_TITLE", null);
        return true;
      }
      return false;
    }

    private bool InputBtnKeyEventHandler(object source, KeyEventArgs e)
    {
      AppsLogger.Log(
          e.Key.KeyPressedName + " [KeyState] : " + e.Key.State + " [KeyTime] : " + e.Key.Time,
          AppsLogger.LogLevel.LOG_ERROR
      );

      ButtonBasicText inputBtn = source as ButtonBasicText;
      if (null == inputBtn)
      {
        return false;
      }
      AppsLogger.Log(inputBtn.Name ?? "", AppsLogger.LogLevel.LOG_ERROR);

      // Accepts only one-character key names from "0" to "9" by ordinal comparison, so keys with
      // longer names such as "Return" or arrow keys fall through.
      if (e.Key.State == Key.StateType.Down
          && e.Key.KeyPressedName.Length == 1
          && string.CompareOrdinal(e.Key.KeyPressedName, "0") >= 0
          && string.CompareOrdinal(e.Key.KeyPressedName, "9") <= 0)
      {
        int nIndex = GetInputBtnIndex(inputBtn.Name);
        // Each octet is limited to three digits: after "1", "9", "2" the field shows "192" and a
        // fourth digit is swallowed without changing it. Only the digit count is limited, so a
        // value such as "999" is accepted here.
        if (nIndex != -1 && inputText[nIndex].Length < 3)
        {
          inputText[nIndex] += e.Key.KeyPressedName;
          inputFieldArray[nIndex].Text = inputText[nIndex];
        }
        // Digit presses are consumed even when the field is already full.
        return true;
      }
      return false;
    }
    protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
    {
      AppsLogger.Log("ButtonIndex: " + e.ButtonIndex, AppsLogger.LogLevel.LOG_ERROR);
      if (e.EventType == PopupBase.EventTypes.Clicked)
      {
        if (e.ButtonIndex == 0)
        {
          // When developer mode is off, OK first goes back, and SetConfigIP is still called
          // afterwards.
          if (VconfWrapper.GetInt(CommonDefines.DB_SDK_DEVELOPER_MODE) == 0)
          {
            Router.GetInstance().Back();
          }

          SetConfigIP();
        }
        else if (e.ButtonIndex == 1)
        {
          AppsLogger.Log("HidePopup", AppsLogger.LogLevel.LOG_ERROR);
          Router.GetInstance().Back();
        }
      }
    }
    private void SetConfigIP()
    {
      int mode = VconfWrapper.GetInt(CommonDefines.DB_SDK_DEVELOPER_MODE);
      AppsLogger.Log("mode = " + mode, AppsLogger.LogLevel.LOG_ERROR);
      if (mode == 1)
      {
        // The fields are joined as they are displayed, so an empty field gives an empty octet, for
        // example "192..0.1".
        string strIP = inputFieldArray[0].Text + "." +
          inputFieldArray[1].Text + "." +
          inputFieldArray[2].Text + "." +
          inputFieldArray[3].Text;

        AppsLogger.Log("ip = " + strIP, AppsLogger.LogLevel.LOG_ERROR);
        VconfWrapper.SetString(CommonDefines.DB_SDK_DEVELOPER_IP, strIP);
        // When mode is 1 the address is stored and the popup goes back before the message box
        // below is requested.
        Router.GetInstance().Back();
      }

      JsonData jsonData = new JsonData();
      // Message box type 20 is shown after OK whatever the mode is.
      jsonData["msgBoxType"] = 20;

      PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, jsonData);
    }
    protected override void OnFocusCustomerComponent(object sender, KeyEventArgs args)
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
    }
    protected override bool TimerTick(object source, EventArgs e)
    {
      AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

      // When the timer fires, the dim is removed and the popup goes back.
      DimView.Instance.DestroyDim();
      Router.GetInstance().Back();

      return false;
    }
  }
}
