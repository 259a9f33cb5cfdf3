/*
 * Builds file paths for the application's resources. BASE_IMAGE_PATH and APP_ID are read once from
 * the current application during type initialization. The ResourceUtility methods add an
 * extension, .png on Tizen Lite and .svg otherwise. GetResourcePath also adds a matching PNG/ or
 * SVG/ folder, so "home" becomes "SVG/home.svg" outside Tizen Lite.
 */
using System;
using System.IO;
using Tizen.Applications;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Log = Tizen.TV.Service.CoBA.Common.Log;

namespace QuickLaunch.System
{
    class ResourceUtil
    {
        public static readonly string BASE_IMAGE_PATH = Application.Current.DirectoryInfo.Resource + "Resources/";
        private static string APP_ID = Application.Current.ApplicationInfo.ApplicationId;

        public static string GetResourcePathBaseImage(string iconPath)
        {
            // Plain concatenation, so iconPath must not start with a slash and must include its
            // extension.
            return BASE_IMAGE_PATH + iconPath;
        }

        public static string GetResourcePathWithRoot(string iconPath)
        {
            return ResourceUtility.GetResourcePath(APP_ID, iconPath + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
        }

        public static string GetResourcePath(string iconPath)
        {
            return ResourceUtility.GetResourcePath(APP_ID, (FSSystemProperty.IsTizenLite ? "PNG/" : "SVG/") + iconPath + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
        }

        public static string GetResourcePathOnlyPng(string iconPath)
        {
            // Always .png, whatever the platform.
            return ResourceUtility.GetResourcePath(APP_ID, iconPath + ".png");
        }

        public static string GetResourcePathJson(string jsonPath)
        {
            return ResourceUtility.GetResourcePath(APP_ID, jsonPath + ".json");
        }
    }
}
