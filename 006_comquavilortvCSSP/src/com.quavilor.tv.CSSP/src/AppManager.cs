/*
 * Forwards a launch request to another application. The received app control names the target in
 * its CalleeId extra, and each remaining extra that can be read as a string is copied into a new
 * app control sent to that target. The singleton's constructor also sets the text-resource culture
 * from the TV menu language.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.System.Information;

namespace CSServiceProvider
{
    internal class AppManager
    {
        //create singleton instance
        public static AppManager Instance { get; } = new AppManager();

        /// <summary>
        /// Must be set before LaunchApp is called, because LaunchApp dereferences it without a null
        /// check. GetCalleeAppId instead returns an empty string when it is null.
        /// </summary>
        public Tizen.Applications.AppControlReceivedEventArgs? ReceivedEventArgs { get; set; }

        public void LaunchApp()
        {
            string calleeAppID = GetCalleeAppId();

            AppControl.ExtraDataCollection extraData = ReceivedEventArgs !.ReceivedAppControl.ExtraData;
            // Removed only after GetCalleeAppId has read it, so the target id itself is not
            // forwarded as an extra to the launched application.
            extraData.Remove("CalleeId");

            AppControl appControl = new AppControl();
            foreach (var key in extraData.GetKeys())
            {
                string value;
                if (extraData.TryGet(key, out value))
                {
                    appControl.ExtraData?.Add(key, value);
                }
            }

            appControl.ApplicationId = calleeAppID;
            AppControl.SendLaunchRequest(appControl);
        }

        public string GetCalleeAppId()
        {
            if (ReceivedEventArgs == null)
            {
                Log.Err("ReceivedEventArgs = null ");
                return string.Empty;
            }

            string calleeAppID;
            AppControl.ExtraDataCollection extraData = ReceivedEventArgs.ReceivedAppControl.ExtraData;
            if (null != extraData)
            {
                extraData.TryGet("CalleeId", out calleeAppID);
                Log.Info("CalleeId = " + calleeAppID + " ");
                return calleeAppID;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reading Instance makes the static initializer run, so the constructor sets the resource
        /// culture at this call rather than at the first later use.
        /// </summary>
        public static void CreateInstance()
        {
            var tmp = AppManager.Instance;
        }

        //constructor for AppManager
        private AppManager()
        {            
            InitEnvironment();

        }

        private void InitEnvironment()
        {
            InitMenuLanguage();
        }

        private void InitMenuLanguage()
        {
            Log.Start();
            string menuLanguage;
            SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);
            var cultureInfoStr = UIUtil.TizenToDotnetLocale(menuLanguage);
            Log.Info($"menu language = {menuLanguage}, TizenToDotnetLocale(menuLanguage) = {cultureInfoStr}");
            CSSPTextResources.TextResources.Resources.Culture = new CultureInfo(cultureInfoStr);

            Log.End();
        }
    }
}
