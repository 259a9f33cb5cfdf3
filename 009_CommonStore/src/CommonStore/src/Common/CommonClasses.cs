/*
 * Gathers UI helpers for the store app: string and path utilities, recursive view counting over a
 * NUI layer, file cleanup, fixed image and resource path builders, and the root layout. MainRoot
 * is the piece with state. At construction and on every rotation event it copies the unit size
 * into the static OSDDefines screen width and height, then derives DeviceInfo.Instance.IsSeroMode
 * from that width. A rotation also sets bAngleChanged, stores the event data and forwards it
 * through EventMediator under EVENT_ROTATION_CHANGED. CheckAngleChange later uses the flag to
 * force a layout update. The other classes are stateless static helpers that only log and return
 * values.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System.DisplayRotator;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using Tizen.NUI.Components;
using System.Reflection;
using System.IO;
using Tizen.Security;

namespace Tizen.TV.Service.CommonStore
{
    public class CommonNoUsedFunctions
    {
        /// <summary>
        /// Returns the text before the first dot, so "Main.List.Item" gives "Main". A name without
        /// a dot comes back whole, and null or empty input gives "".
        /// </summary>
        public static string GetBelongViewFromName(string viewName)
        {
            string belongView = "";
            if((viewName != null) && (viewName.Length > 0))
            {
                belongView = viewName;
                if(viewName.Contains("."))
                {
                    belongView = viewName.Substring(0, viewName.IndexOf('.'));
                }
            }

            AppsLogger.Log("belongView = " + belongView);
            return belongView;
        }
        

        public static void CallUpdateLayout(Layout targetLayout, string layoutName)
        {
            AppsLogger.Log("CallUpdateLayout layoutName = " + layoutName);
            if (targetLayout != null)
            {
                targetLayout.UpdateLayout();
            }
            AppsLogger.Log("CallUpdateLayout End");
        }

        /// <summary>
        /// The layer itself is not counted, but each top-level child is counted with all of its
        /// descendants through GetChildCnt. For example, a layer holding one view that has two leaf
        /// children gives 1 + 2 = 3. A null or empty layer gives 0.
        /// </summary>
        public static int GetAttachedViewCnt(Layer layerComponent)
        {
            if (layerComponent == null)
            {
                return 0;
            }

            int sum = 0;
            uint topChildCnt = layerComponent.GetChildCount();
            if(topChildCnt == 0)
            {
                return sum;
            }
            for (uint i = 0; i < topChildCnt; i++)
            {
                View childView = layerComponent.GetChildAt(i);
                if (childView != null)
                {
                    sum += GetChildCnt(childView);
                }
            }

            AppsLogger.Log("sum = " + sum);
            return sum;
        }

        /// <summary>
        /// Counts the view itself plus every descendant by recursion, so a leaf gives 1 and a view
        /// with two leaf children gives 3. Null children are skipped and add nothing.
        /// </summary>
        public static int GetChildCnt(View mView)
        {
            AppsLogger.Log("");

            if (mView == null)
            {
                return 0;
            }
            int sum = 1;
            uint topChildCnt = mView.GetChildCount();
            if (topChildCnt == 0)
            {
                return sum;
            }

            for (uint i = 0; i < topChildCnt; i++)
            {
                View childView = mView.GetChildAt(i);
                if (childView != null)
                {
                    sum += GetChildCnt(childView);
                }
            }

            AppsLogger.Log("sum = " + sum);
            return sum;
        }

        /// <summary>
        /// Logs three things: the version of the SAF assembly loaded from the shared resource path,
        /// the version of the assembly defining ViewInfo, and the full name of each assembly the
        /// executing assembly references.
        /// </summary>
        public static void GetReferencedDllVersion()
        {
            AppsLogger.Log("");
            string version1 = AssemblyName.GetAssemblyName(DeviceInfo.Instance.ShareResPath + "lib/netstandard2.0/Tizen.TV.Service.SAF.dll").Version.ToString();
            AppsLogger.Log("version1 : " + version1);
            string version2 = global::System.Reflection.Assembly.GetAssembly(typeof(ViewInfo)).GetName().Version.ToString();
            AppsLogger.Log("version2 : " + version2);
            foreach (var assemblyName in global::System.Reflection.Assembly.GetExecutingAssembly().GetReferencedAssemblies())
            {
                AppsLogger.Log("version3:" + assemblyName.FullName);
            }
        }

        /// <summary>
        /// Deletes files only. Subdirectories are recursed into and emptied but left in place, so
        /// the folder tree survives. Each recursive call has its own try, so a failure inside a
        /// subfolder is logged there and the parent loop continues. A failure at this level stops
        /// the remaining entries of this folder.
        /// </summary>
        public static void RemoveFolderFiles(string path)
        {
            AppsLogger.Log("path = " + path);
            try
            {
                if (Directory.Exists(path))
                {
                    AppsLogger.Log("Path exist, Delete inside files.");
                    DirectoryInfo di = new DirectoryInfo(path);
                    foreach (FileSystemInfo fsi in di.GetFileSystemInfos())
                    {
                        if (fsi is DirectoryInfo)
                        {
                            AppsLogger.Log("i.FullName = " + fsi.FullName);
                            RemoveFolderFiles(fsi.FullName);
                        }
                        else
                        {
                            File.Delete(fsi.FullName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("RemoveFolderFiles Exception. " + e.Message);
            }
        }

        public static void GetAppsPackageName()
        {
            string appName = global::System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            AppsLogger.Log("Local name: " + appName);
        }
        
        /// <summary>
        /// Cuts the entry assembly's directory at the first occurrence of "bin" anywhere in it. For
        /// example, "/a/b/bin" gives "/a/b/", including the trailing slash. When "bin" is absent,
        /// it falls back to the fixed install path.
        /// </summary>
        public static string GetAppInstallPath()
        {
            string entryDir = global::System.IO.Path.GetDirectoryName(global::System.Reflection.Assembly.GetEntryAssembly().Location);
            AppsLogger.Log("entry dir = " + entryDir);
            int searchIndex = entryDir.IndexOf("bin");
            string installPath;
            if (searchIndex == -1)
            {
                installPath = "/usr/apps/com.quavilor.tv.store/";
            }
            else
            {
                installPath = entryDir.Substring(0, searchIndex);
            }
            AppsLogger.Log("install path = " + installPath);

            return installPath;
        }

    }

    /// <summary>
    /// Builds fixed absolute paths by plain string concatenation. No file existence is checked and
    /// no separator is added.
    /// </summary>
    public class ResourceManager
    {
        public static string GetImagePath()
        {
            string path = "/opt/usr/apps/com.quavilor.tv.store/shared/images/1080/";
            return path;
        }
        /// <summary>
        /// The partial path is appended as is, so "x/y.png" yields the 1080 image folder followed
        /// directly by "x/y.png".
        /// </summary>
        public static string GetImagePath(string partialPath)
        {
            string path = "/opt/usr/apps/com.quavilor.tv.store/shared/images/1080/" + partialPath;
            return path;
        }

        public static string GetCommonImagePath(string partialPath)
        {
            string path = "/usr/share/resources/image/" + partialPath;
            return path;
        }

        public static string GetCommonResourcePath(string name)
        {
            AppsLogger.Log("GetCommonResourcePath name = " + name);
            string resourcePath = "";
            // Delegates the lookup to the UI config ResourceUtility, always requesting the _1080
            // resource size.
            resourcePath = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath(name, ResourceUtility.ResourceSizes._1080);

            AppsLogger.Log("GetCommonResourcePath resourcePath = " + resourcePath);
            return resourcePath;
        }
    }
    /// <summary>
    /// The root layout placed on the window's default layer. It keeps the shared screen size and
    /// IsSeroMode in step with rotation, and remembers whether a rotation has happened.
    /// </summary>
    public class MainRoot : RootLayout
    {
        DisplayRotator dispRot = new DisplayRotator();
        public int CurrentFocusListIndex { get; set; }

        public bool bAngleChanged = false;

        public RootLayout.AngleChangeEventArgs AngleData;

        public MainRoot() : base(Window.Instance.GetDefaultLayer(), LayoutTypes.LayoutNone, true)
        {
            AppsLogger.Log("Create Main Root View");
            Name = "Base.RootLayout";

            BackgroundColor = Color.Transparent;

            AngleChangeEventHandler += RootLayoutAngleChange;

            ResourcesLoaded += OnResourceReady;

            LayoutParam.ItemGap = 0;

            AppsLogger.Log("UnitSize.Width:" + UnitSize.Width + ",UnitSize.Height:" + UnitSize.Height);
            AppsLogger.Log("UnitSizeWidth:" + UnitSizeWidth + ",UnitSizeHeight:" + UnitSizeHeight);

            // The unit size is truncated to int and published through the static OSDDefines. This
            // has to happen before GetRotatorStatus, which reads Multi_SCREEN_W.
            OSDDefines.Multi_SCREEN_W = (int)UnitSize.Width;
            OSDDefines.Multi_SCREEN_H = (int)UnitSize.Height;

            GetRotatorStatus();

            AppsLogger.Log("Create Main Root End");
        }

        void OnResourceReady(object sender, global::System.EventArgs e)
        {
            AppsLogger.Log("Main BG veiw ready! ");
        }

        /// <summary>
        /// Only sets IsSeroMode for two exact widths: 135 gives true and 240 gives false. Any other
        /// width leaves the previous value unchanged. The DisplayRotator status and orientation are
        /// only logged.
        /// </summary>
        void GetRotatorStatus()
        {
            AppsLogger.Log("GetRotatorStatus ! Status: " + dispRot.Status.ToString() + ", Orientation: " + dispRot.Orientation.ToString());
            if (OSDDefines.Multi_SCREEN_W == 135)
            {
                DeviceInfo.Instance.IsSeroMode = true;
            }
            else if (OSDDefines.Multi_SCREEN_W == 240)
            {
                DeviceInfo.Instance.IsSeroMode = false;
            }
            AppsLogger.Log("DeviceInfo.Instance.IsSeroMode = " + DeviceInfo.Instance.IsSeroMode);
        }

        /// <summary>
        /// Starts from false. Portrait and inverse portrait give true. Landscape and inverse
        /// landscape give true only when the window width is at most 1080, so width 1080 gives true
        /// and width 1920 stays false. Other orientations keep false.
        /// </summary>
        static void CheckPortrait()
        {
            DeviceInfo.Instance.IsSeroMode = false;
            Window.WindowOrientation orientation = Window.Instance.GetCurrentOrientation();
            AppsLogger.Log("orientation = " + orientation.ToString());
            if (orientation == Tizen.NUI.Window.WindowOrientation.Portrait ||
                    orientation == Tizen.NUI.Window.WindowOrientation.PortraitInverse)
            {
                DeviceInfo.Instance.IsSeroMode = true;
            }
            else if (orientation == Tizen.NUI.Window.WindowOrientation.Landscape ||
                    orientation == Tizen.NUI.Window.WindowOrientation.LandscapeInverse)
            {
                Size2D winSize = Window.Instance.Size;
                if (winSize != null && winSize.Width <= 1080)
                {
                    DeviceInfo.Instance.IsSeroMode = true;
                }
            }
            AppsLogger.Log("DeviceInfo.Instance.IsSeroMode = " + DeviceInfo.Instance.IsSeroMode);

        }

        /// <summary>
        /// The order matters here. Width and height are updated first, so GetRotatorStatus sees the
        /// rotated width. AngleData is stored before the event fires, so listeners can read it back
        /// from this root.
        /// </summary>
        void RootLayoutAngleChange(object sender, RootLayout.AngleChangeEventArgs data)
        {
            AppsLogger.Log("RootLayoutAngleChange! ");
            AppsLogger.Log("RootLayoutAngleChange! data.Angle =" + data.Angle);
            AppsLogger.Log("RootLayoutAngleChange! data.RotatedUnitSize.Width =" + data.RotatedUnitSize.Width);
            AppsLogger.Log("RootLayoutAngleChange! data.RotatedUnitSize.Height =" + data.RotatedUnitSize.Height);

            OSDDefines.Multi_SCREEN_W = data.RotatedUnitSize.Width;
            OSDDefines.Multi_SCREEN_H = data.RotatedUnitSize.Height;

            // This class only ever sets the flag to true. Once a rotation has occurred, each later
            // CheckAngleChange call keeps triggering UpdateLayout.
            bAngleChanged = true;

            GetRotatorStatus();

            AngleData = data;
            EventMediator.Trigger(CommonDefines.EVENT_ROTATION_CHANGED, data);
        }

        /// <summary>
        /// When a rotation has been seen, it updates the layout before returning. The result tells
        /// the caller whether the layout was refreshed.
        /// </summary>
        public bool CheckAngleChange()
        {
            AppsLogger.Log("CheckAngleChange bAngleChanged = " + bAngleChanged);
            if(bAngleChanged)
            {
                this.UpdateLayout();
                AppsLogger.Log("Angle already Changed, need UpdateLayout!! ");
            }
            return bAngleChanged;
        }
    }
}
