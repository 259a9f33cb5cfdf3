/*
 * Registers the apps-tab component classes with the ComponentVersionManager. Dependencies are
 * loaded first: language resources, the current language, and AppsCommon.dll from the store
 * package path into the default load context. Each class id is then mapped to a ComponentAgent
 * that wraps its Alloc delegate with the value 10. GetComponents returns true even when loading
 * fails.
 */
using System;
using System.Runtime.Loader;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.AppsTab.TileManager;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            AppsCommonLogger.Debug("Add Apps Tab Components.");

            LoadDependencies();

            cvm.Add(CompAppsTab.CLASS_ID, new ComponentAgent(new DelegateFork(CompAppsTab.Alloc), 10));

            cvm.Add(CompATCategory.CLASS_ID, new ComponentAgent(new DelegateFork(CompATCategory.Alloc), 10));
            cvm.Add(CompATCategoryLayer.CLASS_ID, new ComponentAgent(new DelegateFork(CompATCategoryLayer.Alloc), 10));
            cvm.Add(CompATCategoryTile.CLASS_ID, new ComponentAgent(new DelegateFork(CompATCategoryTile.Alloc), 10));

            return true;
        }

        /// <summary>
        /// If any step throws, the later loads are skipped and the failure is only logged, so
        /// registration still goes ahead.
        /// </summary>
        private void LoadDependencies()
        {
            AppsCommonLogger.Debug("LoadDependencies");
            try
            {
                AppsLanguageResources.LoadAppsLanguageResource();
                AppsCommonFunction.SetCurrentLanguage();
                AssemblyLoadContext.Default.LoadFromAssemblyPath(PackageManagerAgent.GetInstance().Path("com.quavilor.tv.store") + "/shared/res/AppsCommon.dll");
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug(e.Message);
            }
        }
    }
}
