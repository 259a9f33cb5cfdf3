/*
 * Singleton that drives the C# wizard pages from messages sent by the native wizard.
 * HandleControlMsg reads the app IDs, the restart flag and the wizard entry type from the launch
 * app control, and sets the entry mode in CCommonUtil that other code reads. LaunchSpecialPage
 * builds one of three preallocated pages and remembers it as currentPage, and focus, resize,
 * resume and exit-key handling then act on it. HideCsharpApp, HandleMobileOOBE and
 * SetPageFirstShowFlag address the pages by the same name strings. Init and DeInit attach and
 * detach the window resize handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.MobileOOBE;
using Tizen.Applications;
using Tizen.Applications.Messages;
using static Tizen.NUI.Window;
using Tizen.TV.Application;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.FLUX;

namespace CSServiceProvider
{
    public class LaunchManager
    {
        public static LaunchManager Instance { get; } = new LaunchManager();
        /// <summary>
        /// The three pages are static and created once, so fields such as bIsFirstShow and
        /// pageSupport keep their values across every Create and Hide.
        /// </summary>
        private static ZipCodePage zipCodePage = new ZipCodePage();
        private static ProviderSelPage providerSelPage = new ProviderSelPage();
        private static CompletePage completePage = new CompletePage();

        private AppControlReceivedEventArgs ReceivedEventArgs { get; set; } = null;
        /// <summary>
        /// Key names that GrabKeys grabs exclusively when monopoly priority cannot be set.
        /// </summary>
        private static List<string> GrabKeyList = new List<string>()
        {
            "XF86SysMenu", "XF86Exit", "XF86Color", "XF86Home",
            "XF86More", "XF86ChannelGuide", "XF86LowerChannel", "XF86RaiseChannel",
            "XF86ChannelList", "XF86Search", "XF86EManual", "XF86BTPairingGuide",
            "XF86BTVoice", "XF86MultiView"
        };

        /// <summary>
        /// pageDirection and curPageName are overwritten by each incoming wizard message, and
        /// curPageName is also the page name sent with Exit_App.
        /// </summary>
        public string pageDirection = string.Empty;
        public string curPageName = string.Empty;
        /// <summary>
        /// Starts as Landscape, so a first resize that reports Landscape counts as no rotation.
        /// </summary>
        private WindowOrientation curOrientation = WindowOrientation.Landscape;

        /// <summary>
        /// Set only by LaunchSpecialPage and cleared by ResetCurPage, and each user checks it for
        /// null before calling into it.
        /// </summary>
        private FluxBasePage currentPage = null;

        // kpi information
        public KpiData kpiData = new KpiData();

        private LaunchManager()
        {
            //do nothing
        }
        /// <summary>
        /// Raises the window if the native or C# app has focus, then detaches the C# app window and
        /// attaches it to the native app again, and finally shows the current page once more. Any
        /// failure is logged.
        /// </summary>
        public void ResumeCurrentPage()
        {
            try
            {
                Log.Start();
                RaiseWindow();

                Log.Info("call AttachWindow.");
                Log.Err("nativeAppID = " + CommonData.nativeAppID + ",curAppID = " + CommonData.curAppID);
                ApplicationManager.DetachWindow(CommonData.curAppID);
                ApplicationManager.AttachWindow(CommonData.nativeAppID, CommonData.curAppID);

                if(null != currentPage)
                {
                    currentPage.Show();
                }
            }
            catch (Exception e)
            {
                Log.Err(e.Message + " : " + e.StackTrace);
            }
        }

        public void Init()
        {
            Log.Info();
            // Because the event is subscribed here and removed in DeInit, calling Init twice
            // without DeInit would run WindowRotated twice for each resize.
            Tizen.NUI.Window.Instance.Resized += WindowRotated;
        }

        /// <summary>
        /// Hides all three pages, whether or not they were shown, and then stops listening for
        /// resizes.
        /// </summary>
        public void DeInit()
        {
            try
            {
                Log.Info();
                if (null != zipCodePage)
                {
                    zipCodePage.Hide();
                }
                if (null != providerSelPage)
                {
                    providerSelPage.Hide();
                }
                if (null != completePage)
                {
                    completePage.Hide();
                }
                Tizen.NUI.Window.Instance.Resized -= WindowRotated;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Does nothing unless the focused app is the native wizard or this C# app.
        /// </summary>
        public void RaiseWindow()
        {
            string focusedID = UIUtil.GetFocusedAppId();
            if (focusedID == CommonData.nativeAppID || focusedID == CommonData.curAppID)
            {
                Tizen.NUI.Window.Instance.Raise();
            }
        }

        /// <summary>
        /// Routes a mobile OOBE setup string to the handler for the page named in the message and
        /// records that name as curPageName. ProviderCompletePage and unknown names are only
        /// logged.
        /// </summary>
        public void HandleMobileOOBE(MessageReceivedEventArgs e)
        {
            Log.Start();
            if (null != e)
            {
                if (null != e.Message)
                {
                    try
                    {
                        curPageName = GetStringMessage(e, "Show_Page_Name");
                        string strMsg = GetStringMessage(e, "Mobile_Oobe_Setup");
                        switch (curPageName)
                        {
                            case "ZipCodePage":
                                // The zip code page's pageSupport and bIsFirstShow are passed by
                                // reference, so the mobile handler can change them on the static
                                // page directly.
                                ZipCodeMobileOOBE.Instance.OnMessageFromMobile(strMsg, ref zipCodePage.pageSupport, ref zipCodePage.bIsFirstShow);
                                break;
                            case "ProviderSelPage":
                                ProviderMobileOOBE.Instance.OnMessageFromMobile(strMsg, ref providerSelPage);
                                break;
                            default:
                                Log.Err("pageName=" + curPageName);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.All(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Reads five string items from the message. The step count and step number go to Create as
        /// unparsed strings, and an unrecognised page name leaves currentPage as it was.
        /// </summary>
        public void LaunchSpecialPage(MessageReceivedEventArgs e)
        {
            Log.Start();
            if (null != e)
            {
                if (null != e.Message)
                {
                    try
                    {
                        // parse result data
                        CCommonUtil.WizardFirstShowingPageName = GetStringMessage(e, "First_Showing_Page");
                        pageDirection = GetStringMessage(e, "Page_Direction");
                        curPageName = GetStringMessage(e, "Show_Page_Name");
                        string totalStepCount = GetStringMessage(e, "Total_Step_Count");
                        string currentStepNum = GetStringMessage(e, "Current_Step_Num");

                        Log.Err("totalStepCount:" + totalStepCount + ",currentStepNum:" + currentStepNum);

                        switch (curPageName)
                        {
                            case "ZipCodePage":
                                // currentPage is assigned before Create, so it points at the new
                                // page even if Create throws.
                                currentPage = zipCodePage;
                                zipCodePage.Create(pageDirection, totalStepCount, currentStepNum);
                                break;
                            case "ProviderSelPage":
                                currentPage = providerSelPage;
                                providerSelPage.Create(pageDirection, totalStepCount, currentStepNum);
                                break;
                            case "ProviderCompletePage":
                                currentPage = completePage;
                                completePage.Create(pageDirection, totalStepCount, currentStepNum);
                                break;
                            default:
                                Log.Err("pageName=" + curPageName);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.All(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Exits only when both the event and its message are present, and the message content is
        /// never read.
        /// </summary>
        public void ExitCsharpApp(MessageReceivedEventArgs e)
        {
            if (null != e)
            {
                if (null != e.Message)
                {
                    try
                    {
                        Log.Info("Exit");
                        Program.Instance.Exit();

                    }
                    catch (Exception ex)
                    {
                        Log.All(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Reads Hide_Page_Name directly rather than through GetStringMessage, so a failure is
        /// caught here. Unknown names hide nothing, and currentPage is not cleared.
        /// </summary>
        public void HideCsharpApp(MessageReceivedEventArgs e)
        {
            if (null != e)
            {
                if (null != e.Message)
                {
                    try
                    {
                        string hidePageName = e.Message.GetItem<string>("Hide_Page_Name");
                        Log.Err("Hide: " + hidePageName);
                        switch (hidePageName)
                        {
                            case "ZipCodePage":
                                zipCodePage.Hide();
                                break;
                            case "ProviderSelPage":
                                providerSelPage.Hide();
                                break;
                            case "ProviderCompletePage":
                                completePage.Hide();
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.All(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Returns the named string item, or the empty string when the event or message is null or
        /// GetItem throws, and logs the result either way.
        /// </summary>
        private string GetStringMessage(MessageReceivedEventArgs e, string itemName)
        {
            string strMessage = string.Empty;
            if (null != e)
            {
                if (null != e.Message)
                {
                    try
                    {
                        strMessage = e.Message.GetItem<string>(itemName);
                    }
                    catch (Exception ex)
                    {
                        Log.All(ex.ToString());
                    }
                }
            }
            Log.Err("itemName = " + itemName + ",strMessage = " + strMessage);
            return strMessage;
        }

        /// <summary>
        /// Returns true only when setting monopoly priority did not throw.
        /// </summary>
        private static bool SetAppToMonopoly()
        {
            Log.Err();
            bool ret = false;
            try
            {
                AppContextExtension.SetPriority(Priority.Monopoly);
                ret = true;
            }
            catch (Exception e)
            {
                Log.Err(e.Message + " : " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// The loop sits inside a single try, so a throw on one key stops the grab, and the keys
        /// after it in the list are not grabbed.
        /// </summary>
        public static void GrabKeys()
        {
            Log.Start();
            try
            {
                foreach (var keyname in GrabKeyList)
                {
                    TVWindow.GrabKey(Tizen.NUI.Window.Instance, keyname, TVKeyGrabModes.Exclusive);
                }
            }
            catch (Exception e)
            {
                Log.Err("GrabDefaultKey : " + e.Message);
            }
        }

        /// <summary>
        /// Maps the Wizard_Entry_Type extra to a SettingActiveData mode. If ExtraData is null,
        /// strEnterType stays empty and int.Parse throws, which results in UNKNOW_CASE.
        /// </summary>
        private void GetWizardEntryType(AppControlReceivedEventArgs e)
        {
            Log.Start();
            if (null != e)
            {
                SettingActiveData nEnterType = SettingActiveData.UNKNOW_CASE;
                try
                {
                    string strEnterType = string.Empty;
                    ((AppControl)e.ReceivedAppControl).ExtraData?.TryGet("Wizard_Entry_Type", out strEnterType);
                    WIZARD_TYPE nWizardEntryType = (WIZARD_TYPE)int.Parse(strEnterType, CultureInfo.InvariantCulture);
                    Log.Err($"nWizardEntryType: {nWizardEntryType}");
                    CCommonUtil.wizardEntryType = nWizardEntryType;

                    // Only these three initial-setup types set isDuringOOBE, and HandleExitKey
                    // checks that flag before it sends Exit_App.
                    if ((WIZARD_TYPE.WIZARD_PNP == nWizardEntryType) ||
                        (WIZARD_TYPE.WIZARD_INIT_SETUP == nWizardEntryType) ||
                        (WIZARD_TYPE.WIZARD_MOBILE_INITIAL_SETUP == nWizardEntryType))
                    {
                        CCommonUtil.isDuringOOBE = true;
                        nEnterType = SettingActiveData.PNP_SETTING;
                    }
                    else if (WIZARD_TYPE.WIZARD_HOTPLUG_SETUP == nWizardEntryType)
                    {
                        nEnterType = SettingActiveData.HOT_PLUG_SETTING;
                    }
                    else if (WIZARD_TYPE.WIZARD_SMARTHUB_SETUP == nWizardEntryType)
                    {
                        nEnterType = SettingActiveData.LIVE_TV_SETTING;
                    }
                    else if (WIZARD_TYPE.WIZARD_UNIVERSAL_REMOTE_SETUP == nWizardEntryType)
                    {
                        nEnterType = SettingActiveData.MBR_SETTING;
                    }
                    else if (WIZARD_TYPE.WIZARD_TV_SETUP == nWizardEntryType)
                    {
                        nEnterType = SettingActiveData.TV_SETUP_SETTING;
                    }
                    else if (WIZARD_TYPE.WIZARD_PROVIDER_SETUP == nWizardEntryType)
                    {
                        nEnterType = SettingActiveData.PROVIDER_SETUP_SETTING;
                    }
                    else if(WIZARD_TYPE.WIZARD_PROVIDER_RECOMMEND_SETUP == nWizardEntryType)
                    {
                        nEnterType = SettingActiveData.PROVIDER_RECOMMEND_SETUP;
                    }
                    else
                    {
                        nEnterType = SettingActiveData.UNKNOW_CASE;
                    }
                }
                catch (Exception ex)
                {
                    Log.Err("Get wizard entrytype failed.");
                    nEnterType = SettingActiveData.UNKNOW_CASE;
                    Log.All(ex.ToString());
                }
                finally
                {
                    // Runs in finally, so the entry mode is written even after a parse failure. In
                    // that case MbrEvent registers nothing, because the mode is UNKNOW_CASE.
                    CCommonUtil.wizardEntryMode = nEnterType;
                    // Only live TV and PnP entry try monopoly priority, and they fall back to
                    // grabbing keys one by one if it fails.
                    if (SettingActiveData.LIVE_TV_SETTING == nEnterType || SettingActiveData.PNP_SETTING == nEnterType)
                    {
                        //set APP to monopoly.
                        if (!SetAppToMonopoly())
                        {
                            //grab key mannually.
                            Log.Err("No Monopoly mode. grab key manually");
                            GrabKeys();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the launch args and fills CommonData's native and C# app IDs straight from the
        /// extra data, then derives the restart flag and the entry type.
        /// </summary>
        public void HandleControlMsg(AppControlReceivedEventArgs e)
        {
            ReceivedEventArgs = e;
            if (ReceivedEventArgs == null)
            {
                Log.Err("ReceivedEventArgs = null ");
                return;
            }

            string isAppLaunchedmanually = string.Empty;
            ((AppControl)ReceivedEventArgs.ReceivedAppControl).ExtraData?.TryGet("Native_AppID", out CommonData.nativeAppID);
            ((AppControl)ReceivedEventArgs.ReceivedAppControl).ExtraData?.TryGet("CSharp_AppID", out CommonData.curAppID);
            ((AppControl)ReceivedEventArgs.ReceivedAppControl).ExtraData?.TryGet("Oobe_Restart_Case", out isAppLaunchedmanually);
            // Any nonzero integer means restarted: "1" gives true, while "0", an empty string or
            // non-numeric text gives false.
            CCommonUtil.isOOBERestarted = int.TryParse(isAppLaunchedmanually, NumberStyles.Integer, CultureInfo.InvariantCulture, out int restartCase) && (restartCase != 0);

            GetWizardEntryType(e);

            Log.Err("nativeAppID = " + CommonData.nativeAppID);
        }

        /// <summary>
        /// Page names other than the three known ones are ignored.
        /// </summary>
        public void SetPageFirstShowFlag(string pageName, bool isFirstShow)
        {
            Log.Err("pageName = " + pageName + ",isFirstShow = " + isFirstShow);
            if (pageName == "ZipCodePage")
            {
                zipCodePage.bIsFirstShow = isFirstShow;
            }
            else if (pageName == "ProviderSelPage")
            {
                providerSelPage.bIsFirstShow = isFirstShow;
            }
            else if (pageName == "ProviderCompletePage")
            {
                completePage.bIsFirstShow = isFirstShow;
            }
        }

        /// <summary>
        /// Losing focus while a page exists hides that page's popups. Every other case calls
        /// ResumeCurrentPage, which raises, reattaches and shows the window again.
        /// </summary>
        public void HandleWindowFocusEvent(bool isFocusGained)
        {
            try
            {
                Log.Err($"isFocusGained = {isFocusGained}");
                if (!isFocusGained && currentPage != null)
                {
                    Log.Err("HidePopupIfFocusOut is called.");
                    currentPage?.HidePopupIfFocusOut();
                }
                else
                {
                    Log.Err("popup of other App hide.");
                    Instance.ResumeCurrentPage();
                }
            }
            catch (Exception e)
            {
                Log.Err(e.Message + " : " + e.StackTrace);
            }
        }

        /// <summary>
        /// After a reset, HandleExitKey sends an empty page name until the next message sets one.
        /// </summary>
        public void ResetCurPage()
        {
            Log.Start();
            this.curPageName = "";
            this.currentPage = null;
        }

        /// <summary>
        /// Sends Exit_App to the wizard only outside OOBE, so during initial setup the exit key has
        /// no effect here.
        /// </summary>
        public void HandleExitKey()
        {
            Log.Err($"isDuringOOBE = {CCommonUtil.isDuringOOBE}");
            if (!CCommonUtil.isDuringOOBE)
            {
                MessagePortUtil.Instance.SendMessageToWizard(curPageName, "Exit_App");
            }
        }

        /// <summary>
        /// Ignores NoOrientationPreference and unchanged orientations. On a real rotation it
        /// records the new orientation and has the current page rebuild its top area.
        /// </summary>
        private void WindowRotated(object sender, ResizedEventArgs e)
        {
            try
            {
                WindowOrientation orientation = Tizen.NUI.Window.Instance.GetCurrentOrientation();
                Log.Err($"curOrientation: {curOrientation}, newOrientation: {orientation}");
                if(orientation == WindowOrientation.NoOrientationPreference || orientation == curOrientation)
                {
                    Log.Err("Window is not rotated");
                    return;
                }
                curOrientation = orientation;
                currentPage?.InitTop();
            }
            catch(Exception ex)
            {
                Log.Err(ex.Message + " : " + ex.StackTrace);
            }
        }
    }
}
