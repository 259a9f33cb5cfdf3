/*
 * Registers seven tile view plugins with the version manager, each under its class ID with its
 * description text, a shared version number and its Alloc delegate. GetViewPlugin first runs
 * LoadDependencies, which loads language resources, preloads AppsCommon.dll from another package's
 * shared folder into the default load context, and initializes the install manager and device
 * info. A failure there is only logged, and registration still goes ahead. For every plugin the
 * version manager accepts, the class ID is also registered as a service command with this factory
 * as handler. OnCommand only logs what it receives.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Loader;

using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed class Factory : IViewPluginFactory, Tizen.TV.Service.CoBA.Core.IHandleService
    {
        /// <summary>
        /// Returns true even if some AddViewPlugin calls fail, because their results are only
        /// logged.
        /// </summary>
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            AppsCommonLogger.Debug("This is Apps ViewPlugin process.");
            AppsCommonLogger.Debug("[AppsTab] Add Full Apps Tab ViewPlugins");
            LoadDependencies();

            // Every plugin is wrapped in a ViewPluginAgent with this same version.
            int version = 3;

            AddViewPlugin(ref vvm, VPATTileView.CLASS_ID, VPATTileView.DOXYGEN, version, VPATTileView.Alloc);
            AddViewPlugin(ref vvm, VPATAppContentTile.CLASS_ID, VPATAppContentTile.DOXYGEN, version, VPATAppContentTile.Alloc);
            AddViewPlugin(ref vvm, VPATDownloadaedAppTile.CLASS_ID, VPATDownloadaedAppTile.DOXYGEN, version, VPATDownloadaedAppTile.Alloc);
            AddViewPlugin(ref vvm, VPATGroupContentTile.CLASS_ID, VPATGroupContentTile.DOXYGEN, version, VPATGroupContentTile.Alloc);
            AddViewPlugin(ref vvm, VPATGenreContentTile.CLASS_ID, VPATGenreContentTile.DOXYGEN, version, VPATGenreContentTile.Alloc);

            AddViewPlugin(ref vvm, VPATSettingOptionTile.CLASS_ID, VPATSettingOptionTile.DOXYGEN, version, VPATSettingOptionTile.Alloc);
            AddViewPlugin(ref vvm, VPATPreviewGuide.CLASS_ID, VPATPreviewGuide.DOXYGEN, version, VPATPreviewGuide.Alloc);

            return true;
        }

        /// <summary>
        /// Only when vvm.Add accepts the class ID is it registered as a command with this factory
        /// as handler, so a class ID that is rejected, such as a duplicate, gets no command.
        /// </summary>
        private void AddViewPlugin(ref ViewPluginVersionManager vvm, string classID, string doxygen, int version, DelegateFork function)
        {
            if (vvm.Add(classID, new ViewPluginAgent(function, version), doxygen))
            {
                AppsCommonLogger.Debug( "[AppsTab] Add :" + classID + ", version :" + version.ToString() + " Pass");
                Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().RegisterCommand(classID, doxygen, this);
            }
            else
            {
                AppsCommonLogger.Debug("[AppsTab] Add " + classID + " failed");
            }
        }

        /// <summary>
        /// The values and callback are not used, so no reply is sent.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, Tizen.TV.Service.CoBA.Core.ServiceManager.ReplyCallback callback)
        {
            AppsCommonLogger.Debug("Command :" + command);
        }

        private void LoadDependencies()
        {
            AppsCommonLogger.Debug("[AppsTab] LoadDependencies");
            // Any exception skips the remaining steps in the block but is swallowed after logging,
            // so GetViewPlugin still registers all plugins.
            try
            {
                AppsLanguageResources.LoadAppsLanguageResource();
                // To make AppsCommon.dll to be loaded in advance
                AssemblyLoadContext.Default.LoadFromAssemblyPath(PackageManagerAgent.GetInstance().Path("com.quavilor.tv.store") + "/shared/res/AppsCommon.dll");
                InstallManager.Instance.Init("Presentation Process");
                AppsDeviceInfo.Instance.Init();
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug(ex.Message);
            }
        }
    }
}
