/*
 * Routes service commands to popup widgets. Load fills a dictionary keyed by each popup info's
 * Command string, then Init registers every entry's command with ServiceManager, with this object
 * as handler. OnCommand first hides the popup of the previous command, then shows the popup for
 * the new one and stores the new command. NotifyPopupHide clears the stored command, so the next
 * call hides nothing first. The finalizer unregisters each entry and empties the dictionary.
 */
using System.Collections.Generic;
using static Tizen.TV.Service.AppsCommon.AppsCommonLogger;
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.AppsCommon;
using System.Runtime.Loader;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabWidget : Singleton<AppsTabWidget>, IHandleService
    {
        /// <summary>
        /// Filled with Dictionary.Add, so a second Load with the same commands throws on the
        /// duplicate keys.
        /// </summary>
        private Dictionary<string, AppsTabWidgetInfo> widgetInfoDic = new Dictionary<string, AppsTabWidgetInfo>();
        /// <summary>
        /// Holds the command of the last OnCommand call. Empty means no popup is open.
        /// </summary>
        private string lastcommond = "";
        public AppsTabWidget()
        {
            Debug("");

            // Errors inside LoadDependencies are only logged, so the singleton is always built.
            LoadDependencies();
        }

        ~AppsTabWidget()
        {
            Debug("");

            foreach (AppsTabWidgetInfo info in widgetInfoDic.Values)
            {
                ServiceManager.GetInstance().UnregisterCommand(info.CommondObject);
            }
            widgetInfoDic.Clear();
        }

        private void LoadDependencies()
        {
            Debug("LoadDependencies");
            try
            {
                // If a step throws, the steps after it are skipped and the message is logged.
                AppsLanguageResources.LoadAppsLanguageResource();
                //Load AppsCommon
                AssemblyLoadContext.Default.LoadFromAssemblyPath(PackageManagerAgent.GetInstance().Path("com.quavilor.tv.store") + "/shared/res/AppsCommon.dll");

                AppsDeviceInfo.Instance.Init();
            }
            catch (Exception ex)
            {
                Error(ex.Message);
            }
        }

        public void Load()
        {
            Error("");

            widgetInfoDic.Add(AppsTabBRPinPopupInfo.GetInstance().Command, AppsTabBRPinPopupInfo.GetInstance());
            widgetInfoDic.Add(AppsTabMessageBoxPopupInfo.GetInstance().Command, AppsTabMessageBoxPopupInfo.GetInstance());
            widgetInfoDic.Add(AppsTabPinPopupInfo.GetInstance().Command, AppsTabPinPopupInfo.GetInstance());

            // Registration runs after the dictionary is filled, so all three commands get
            // registered.
            Init();
        }

        public void Init()
        {
            Error("");

            foreach (AppsTabWidgetInfo info in widgetInfoDic.Values)
            {
                ServiceManager.GetInstance().RegisterCommand(info.Command, info.Doxygen, this);
            }

            AppsTabKPILogger.Init();
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            Error("AppsTabWidget Command : " + command);

            // If the same command arrives twice in a row, its popup is hidden and then shown
            // again.
            if (widgetInfoDic.ContainsKey(lastcommond))
            {
                widgetInfoDic[lastcommond].OnHide();
            }

            if (widgetInfoDic.ContainsKey(command))
            {
                widgetInfoDic[command].OnShow(values, callback);
            }

            else
            {
                Error("Unknown Command :" + command);
            }

            // Stored even when the command is unknown. On the next call it matches no key, so no
            // hide happens.
            lastcommond = command;
        }

        public void NotifyPopupHide()
        {
            lastcommond = "";
        }
    }
}
