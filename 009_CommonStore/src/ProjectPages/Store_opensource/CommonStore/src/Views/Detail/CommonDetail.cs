/*
 * Loads a shared text-resource assembly (plus a per-language satellite when present), sets up the
 * store's common services, and shows the store's detail view for a caller-supplied app ID. Init
 * records the caller and back callback, loads assemblies once per process, then SetupEnv creates
 * root layouts and starts the wrappers and controllers. Render navigates the Router to
 * "DetailView" and keeps the resulting view in a static field, which Hide, Pause, Resume and
 * Destroy forward to. An "EVENT_EXIT_APP" event routes through ReturnFromDetail back to the
 * caller's callback.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Loader;

using Tizen.TV.Service.Flux.SAF;
using LitJson;

using Tizen.Applications;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;

using Tizen.TV.Service.Settings;

namespace Tizen.TV.Service.CommonStore
{
public class CommonDetail : UIPlugIn
{
    IList<string> depLibs = new List<string>();
    string appId = "";
    bool isRouterCtrl = true;
    /// <summary>
    /// Static, so it is shared by every instance; while it is non-null Render returns early, and
    /// only Destroy resets it.
    /// </summary>
    static BaseView detailInstance;
    FluxView parentView;
    ViewInfo viewInfo;
    /// <summary>
    /// Static so that the static ReturnFromDetail, registered as an event handler, can reach the
    /// caller's callback.
    /// </summary>
    static UIPlugInEventHandler detailBackCallBack;
    static bool isCommonDetail = false;
    /// <summary>
    /// Process-wide flag; once set, later calls to LoadDepAssemblies skip all file lookup and
    /// loading.
    /// </summary>
    static bool isLoadedDepsLibs = false;
    /// <summary>
    /// True between a successful Render and Hide, Destroy or exit; Active and Deactive do nothing
    /// while it is false.
    /// </summary>
    static bool bIsShow = false;
    public CommonDetail()
    {
        AppsLogger.Error("commondetail constructor");
    }
    public override void Init(FluxView parentView, string callerId, UIPlugInEventHandler detailBackCB)
    {
        AppsLogger.Error("CommonDetail in");
        AppsLogger.Error("Apps version:" + CommonDefines.AppsVersion);
        AppsLogger.Error("callerId = " + callerId);

        CommonStatusFunction.IsCommonDetail = true;
        // With this false, Show only logs and returns, because the Router has already shown the
        // view during Render.
        isRouterCtrl = false;

        this.parentView = parentView;
        detailBackCallBack = detailBackCB;
        CommonFunctions.SetCallerID(callerId);
        InitEnv();
    }

    void InitEnv()
    {
        AppsLogger.Error("");
        if (LoadDepAssemblies())
        {
            AppsLogger.Error("LoadDepAssemblies sucess");
            SetupEnv();
        }
        else
        {
            AppsLogger.Error("LoadDepAssemblies failed");
        }
    }

    bool LoadDepAssemblies()
    {
        AppsLogger.Error("LoadDepAssemblies in");
        if (isLoadedDepsLibs == true) //already loaded
        {
            AppsLogger.Error("Assemblies has loaded");
            return true;
        }

        ApplicationInfo appInfo = new ApplicationInfo("com.quavilor.tv.store");
        if (appInfo == null)
        {
            AppsLogger.Error("appinfo is null,return");
            return false;
        }
        string strBaseDir = appInfo.SharedResourcePath;
        // Without the shared resource directory nothing is loaded and SetupEnv is skipped.
        if (!Directory.Exists(strBaseDir))
        {
            AppsLogger.Error("baseDir is not exist:" + strBaseDir);
            appInfo.Dispose();
            return false;
        }

        // The pattern is an exact file name, so this yields zero or one path.
        string[] fileNames = Directory.GetFiles(strBaseDir, "StoreTextResources.dll");

        if (fileNames.Length > 0)
        {
            foreach (string fileName in fileNames)
            {
                AppsLogger.Error("file: " + fileName);
                depLibs.Add(fileName);
            }
        }

        AppsLogger.Error("Test 111");
        string menuLanguage = VconfWrapper.GetString("db/menu_widget/language");
        AppsLogger.Error("menuLanguage = " + menuLanguage);
        // No separator is inserted, so the base path must already end with one: a base ending in
        // "/" and a converted locale named L give base + L + "/".
        string textResFileDir = strBaseDir + CommonOperation.TizenToDotnetLocale(menuLanguage) + "/";
        AppsLogger.Error("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + CommonOperation.TizenToDotnetLocale(menuLanguage));
        AppsLogger.Error("textResFileDir: " + textResFileDir);
        // A missing language folder gives an empty list, so only the base resource assembly (if
        // any) is loaded.
        string[] languagefileNames = Directory.Exists(textResFileDir) ? Directory.GetFiles(textResFileDir, "StoreTextResources.resources.dll") : new string[0];

        if (languagefileNames.Length > 0)
        {
            foreach (string textRes in languagefileNames)
            {
                AppsLogger.Error("textRes: " + textRes);
                depLibs.Add(textRes);
            }
        }

        // If a load throws, the remaining paths are skipped, but loading is still marked done and
        // true is returned.
        try
        {
            AppsLogger.Error("load depended dll");
            foreach (string dlllib in depLibs)
            {
                AssemblyLoadContext.Default.LoadFromAssemblyPath(dlllib);
                AppsLogger.Error("load " + dlllib + " finish");
            }
            AppsLogger.Error("finish load dll");

        }
        catch (Exception e)
        {
            AppsLogger.Error("load resource assemblies exception = " + e.Message);
        }
        isLoadedDepsLibs = true;

        appInfo.Dispose();
        return true;
    }

    public override void Render(object para = null)
    {
        AppsLogger.Error("RenderView in");
        ViewInfo m_viewInfo = para as ViewInfo;
        // Renders at most once until Destroy clears the instance.
        if (detailInstance != null)
        {
            AppsLogger.Error("detailInstance exist !!!!!");
            return;
        }
        // The exit listener is registered before the parameter check, so it stays subscribed even
        // when Render returns for missing data.
        AddEventListener();

        JsonData data = m_viewInfo?.navigateViewInfo.Parameter as JsonData;
        AppsLogger.Error("RenderView data = " + data?.ToString());
        // Render needs a ViewInfo whose Parameter is JSON holding "appID"; anything else leaves
        // the view unshown.
        if (m_viewInfo == null || data == null || data["appID"] == null)
        {
            AppsLogger.Error("Parameter = null, return!");
            return;
        }
        bIsShow = true;
        StoreFocusController.IsActive = true;

        AppsLogger.Error("this.appId = " + (data["appID"]).ToString());
        appId = (data["appID"]).ToString();

        // A new ViewInfo is built rather than reusing the caller's: the Router receives the root
        // parent layout and an AppsViewInfo carrying only the app ID.
        viewInfo = new ViewInfo();
        viewInfo.navigateViewInfo.ParentView = (Layout)CommonFunctions.GetRootParent();
        viewInfo.navigateViewInfo.ViewID = "DetailView";
        viewInfo.navigateViewInfo.IsDestroyView = true;
        AppsViewInfo info = new AppsViewInfo();
        info.AppID = appId;
        viewInfo.navigateViewInfo.Parameter = info;
        Router.GetInstance().Navigate("DetailView", viewInfo);
        // The Router's current view right after navigation is taken as the detail view.
        detailInstance = (BaseView)Router.GetInstance().GetCurrentView();
        AppsLogger.Error("RenderView end");
    }

    public override void Show(object para = null)
    {
        AppsLogger.Error("ShowView in");
        if (!isRouterCtrl)
        {
            AppsLogger.Error("not used routerCtrl, do not need to showView");
            return;
        }
    }
    public override void Hide(object para = null)
    {
        ViewInfo m_viewInfo = para as ViewInfo;
        AppsLogger.Error("HideView in");
        bIsShow = false;
        // The instance is kept, so a later Render still returns early; Destroy is needed for a
        // fresh render.
        detailInstance?.HideView(m_viewInfo);
        RemoveEventListener();
    }
    public override void Destroy(object para = null)
    {
        AppsLogger.Error("DestroyView in");
        ViewInfo m_viewInfo = para as ViewInfo;

        RemoveEventListener();
        bIsShow = false;
        detailInstance?.DestroyView(m_viewInfo);
        // Clears the Router's history with true here, unlike the false used when returning through
        // ReturnFromDetail.
        Router.GetInstance().ClearHistory(true);

        detailInstance = null;
        AppsLogger.Error("DestroyView End");
    }

    public override void Pause(object para = null)
    {
        ViewInfo m_viewInfo = para as ViewInfo;
        detailInstance?.PauseView(m_viewInfo);
    }
    public override void Resume(object para = null)
    {
        ViewInfo m_viewInfo = para as ViewInfo;
        detailInstance?.ResumeView(m_viewInfo);
    }
    void AddEventListener()
    {
        AppsLogger.Error("");
        // Removing first means a repeated Render does not subscribe the handler twice.
        RemoveEventListener();
        EventMediator.On("EVENT_EXIT_APP", ReturnFromDetail);
    }
    void RemoveEventListener()
    {
        AppsLogger.Error("");
        EventMediator.Remove("EVENT_EXIT_APP", ReturnFromDetail);
    }
    /// <summary>
    /// Acts only when Init has set the common-detail flag and a callback exists; it clears history
    /// and calls the callback with two nulls, leaving detailInstance set.
    /// </summary>
    public static void ReturnFromDetail(object obj = null)
    {
        if (CommonStatusFunction.IsCommonDetail)
        {
            if (detailBackCallBack != null)
            {
                AppsLogger.Error("");
                bIsShow = false;
                Router.GetInstance().ClearHistory(false);
                detailBackCallBack(null, null);
            }
        }
    }
    bool SetupEnv()
    {
        AppsLogger.Error("SetupEnv");
        // The root layout must exist before Render, which parents the detail view on
        // CommonFunctions.GetRootParent().
        CommonFunctions.CreateRootLaylout();
        string menuLanguage = VconfWrapper.GetString("db/menu_widget/language");
        AppsLogger.Error("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + CommonOperation.TizenToDotnetLocale(menuLanguage));
        // Resources are loaded for the same converted menu locale used for the satellite folder in
        // LoadDepAssemblies.
        StoreResources.LoadResourceAssemblies(CommonOperation.TizenToDotnetLocale(menuLanguage));

        SSOWrapper.Init();
        DeviceInfo.Instance.Init();
        WasWrapper.Init();

        QuickKeyController.Init();
        AppsKPILogger.Init();
        AppsTTSWrapper.GetInstance().Init();

        CommonFunctions.CreatePopupRootLaylout(null);
        DimView.Instance.Init();
        LoadingView.Instance.Init();

        StoreFocusController.Init();

        PopupController.Init();
        SyncWrapper.StartSync();

        AutoUpdateWrapper.MonitorAppAutoUpdate();
        InstallWrapper.GetInstallingApps(null);

        return true;
    }
    public override void Active(object viewinfo = null)
    {
        if (!bIsShow)
            return;

        EventMediator.Trigger("EVENT_ON_ACTIVE", null);

        // The dim overlay is removed on activation unless a popup is showing, which still needs
        // it.
        if (!PopupController.IsPopupShow())
        {
            DimView.Instance.DestroyDim();
        }
    }
    public override void Deactive(object viewinfo = null)
    {
        // Forwards deactivation as "EVENT_ON_DEACTIVE" only while the detail view is shown.
        if (!bIsShow)
            return;
        EventMediator.Trigger("EVENT_ON_DEACTIVE", null);
    }
    public override void SetFocus(object viewinfo = null)
    {
    }

    public override void SetData(object templateData)
    {
    }

    public override object GetData()
    {
        return null;
    }

}
}
