/*
 * Plain data holders for app install notifications: AppInstallNotify pairs an app id with a status
 * string, while AppInstallStatus and ProcessType only hold string constants for install states and
 * process kinds.
 */
using Tizen.Applications;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppInstallNotify
    {
        public string appId { get; set; }
        public string appInstallStatus { get; set; }
        /// <summary>
        /// Both properties start as empty strings, so a new notification never holds null until a
        /// caller assigns other values.
        /// </summary>
        public AppInstallNotify()
        {
            appId = "";
            appInstallStatus = "";
        }
    }

    public class AppInstallStatus
    {
        public const string AppInstalled = "AppInstalled";
        public const string AppRemoved = "AppRemoved";
        public const string AppStartInstall = "AppStartInstall";
        public const string AppStartMultiInstall = "AppStartMultiInstall";
        public const string LockApp = "LockApp";
        public const string UpdateApp = "UpdateApp";
        public const string AppInstalling = "AppInstalling";
        public const string AppNone = "AppNone";
    }

    public class ProcessType
    {
        public const string BusinessProcess = "Business Process";
        public const string PresentationProcess = "Presentation Process";
    }
}
