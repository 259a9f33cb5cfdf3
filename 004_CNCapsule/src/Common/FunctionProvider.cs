/*
 * Stateless helpers shared through the static Instance. They cover text cleanup and placeholder
 * substitution, install-path lookup by cutting an executable path at its first "bin", layout
 * direction by language prefix, chunked logging, a suffix-based URL test, reflection calls that
 * log and swallow failures, and a fixed set of recoverable error codes. No method depends on
 * another or on call order, and most write progress to Logger.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Tizen.Applications;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.CNCapsule
{
    internal class FunctionProvider
    {
        public static readonly FunctionProvider Instance = new FunctionProvider();

        /// <summary>
        /// Chunk size for PrintFullLog; a string of at most this many characters is logged on one
        /// line.
        /// </summary>
        private const int LENGTHLIMIT = 400;

        public FunctionProvider()
        {
        }

        public string GenerateUUID()
        {
            string uuid = global::System.Guid.NewGuid().ToString();
            Logger.Log("uuid = " + uuid);
            return uuid;
        }

        /// <summary>
        /// Replaces {0} and then {1} in multiText with the "0" and "1" entries of data. The {1}
        /// step works on the output of the {0} step, so when the "0" entry is null the result
        /// builds from an empty string. Example: "Play {0} on {1}" with "0"="news" and "1"="TV"
        /// gives "Play news on TV".
        /// </summary>
        public string TransferMultiLanguage(string multiText, LitJson.JsonData data)
        {
            string transferText = "";

            if (data["0"] != null)
            {
                transferText = multiText.Replace("{0}", data["0"].ToString());
            }

            if (data["1"] != null)
            {
                transferText = transferText.Replace("{1}", data["1"].ToString());

                Logger.Log("data[1] = " + transferText);
            }

            return transferText;
        }

        /// <summary>
        /// Flattens text to one line. Newlines, tabs, carriage returns and &lt;p&gt;, &lt;p &gt; or
        /// &lt;br &gt; tags become spaces, then whitespace runs collapse to one space and the ends
        /// are trimmed. Example: "a\n\t&lt;p&gt;b " gives "a b". The &lt;br\s+&gt; and &lt;p\s+&gt;
        /// patterns need at least one whitespace character before &gt;, so "&lt;br&gt;" is kept.
        /// Null or empty input returns "".
        /// </summary>
        public string EscapeHtml(string descriptionText)
        {
            Logger.Log("in");
            string cleanText = "";

            if (descriptionText != null && descriptionText != "")
            {
                cleanText = Regex.Replace(descriptionText, "\n", " ");
                cleanText = Regex.Replace(cleanText, "\t", " ");
                cleanText = Regex.Replace(cleanText, "\r", " ");
                cleanText = Regex.Replace(cleanText, "<br\\s+>", " ");
                cleanText = Regex.Replace(cleanText, "<p\\s+>", " ");
                cleanText = Regex.Replace(cleanText, "<p>", " ");
                cleanText = Regex.Replace(cleanText, "\\s{1,}", " ");
                cleanText = cleanText.Trim();
            }

            return cleanText;
        }

        /// <summary>
        /// Takes the entry assembly's directory and keeps everything before the first "bin", so
        /// "/opt/app/bin" gives "/opt/app/". Returns "" when the directory has no "bin".
        /// </summary>
        public string GetAppInstallPath()
        {
            var location = Assembly.GetEntryAssembly().Location;
            var mainDir = Path.GetDirectoryName(location);
            Logger.Log("entry dir = " + mainDir);

            string installPath = "";
            int index = mainDir.IndexOf("bin");
            if (index != -1)
            {
                installPath = mainDir.Substring(0, index);
            }

            Logger.Log("install path = " + installPath);
            return installPath;
        }

        /// <summary>
        /// Applies the same cut-at-"bin" rule as GetAppInstallPath to the installed search app's
        /// ExecutablePath. The hardcoded path is kept when no "bin" is found, and the
        /// ApplicationInfo is disposed before returning.
        /// </summary>
        public string GetCommonSearchPath()
        {
            string commonSearchPath = "/usr/apps/com.quavilor.tv.commonsearch/";

            ApplicationInfo appInfo = new ApplicationInfo("com.quavilor.tv.commonsearch");
            Logger.Log("ExecutablePath dir = " + appInfo.ExecutablePath);

            int index = appInfo.ExecutablePath.IndexOf("bin");
            if (index != -1)
            {
                commonSearchPath = appInfo.ExecutablePath.Substring(0, index);
            }
            Logger.Log("common search path = " + commonSearchPath);

            if (appInfo != null)
            {
                appInfo.Dispose();
                appInfo = null;
            }

            return commonSearchPath;
        }

        /// <summary>
        /// Returns true regardless of any input or state.
        /// </summary>
        public bool IsOSDReversed()
        {
            return true;
        }

        /// <summary>
        /// Language codes are matched by prefix including the underscore. So "ar_AE" gives RTL,
        /// while "en_US" or a bare "ar" gives LTR.
        /// </summary>
        public Tizen.TV.NUI.UIDirection GetUIDirection(string language)
        {
            if (language.StartsWith("ur_")
                 || language.StartsWith("fa_")
                 || language.StartsWith("ar_")
                 || language.StartsWith("he_")
                 || language.StartsWith("ckb_"))
            {
                return Tizen.TV.NUI.UIDirection.RTL;
            }
            else
            {
                return Tizen.TV.NUI.UIDirection.LTR;
            }
        }

        /// <summary>
        /// Print a long log in chunks of LENGTHLIMIT characters
        /// </summary>
        /// <param name="str"></param>
        public void PrintFullLog(string str)
        {
            Logger.Log("*************************** Length " + str.Length);
            try
            {
                if (str.Length <= LENGTHLIMIT)
                {
                    Logger.Log("[0] : " + str);
                }
                else
                {
                    // Chunk count is Length / LENGTHLIMIT + 1. For example, 900 characters gives 3
                    // chunks: [0] covers 0–399, [1] covers 400–799, and [2] takes the remaining
                    // 100 from 800.
                    int length = str.Length / LENGTHLIMIT + 1;
                    Logger.Log("count = " + length);

                    for (int i = 0; i < length; i++)
                    {
                        int count = LENGTHLIMIT;

                        if (i == 0)
                        {
                            Logger.Log("[" + i + "] : " + str.Substring(0, count));
                        }
                        else if (i == length - 1)
                        {
                            Logger.Log("[" + i + "] : " + str.Substring(i * count));
                        }
                        else if (i != 0 && i != length - 1)
                        {
                            Logger.Log("[" + i + "] : " + str.Substring(i * count, LENGTHLIMIT));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A Substring failure is logged here and the end marker below still prints.
                Logger.Log("Catch Exception : " + e);
            }
            Logger.Log("*************************** end");
        }

        public bool IsUrl(string str)
        {
            // Decides by suffix only. The last three characters are checked against country
            // domains, then the last four against .com, .org and .net. Example: "a.cn" matches on
            // ".cn", while "site.com" fails the three-character test ("com") and matches ".com".
            // Null, empty and strings of three characters or fewer return false.
            if (!string.IsNullOrEmpty(str) && str.Length > 0)
            {
                string lowerStr=str.ToLowerInvariant();
                Logger.I("-----lowerStr : " + lowerStr);

                if(lowerStr.Length > 3)
                {
                    string subStr="";
                    subStr = lowerStr.Substring(lowerStr.Length - 3, 3);

                    if (subStr == ".in"
                        || subStr == ".jp"
                        || subStr == ".cn"
                        || subStr == ".ru"
                        || subStr == ".de"
                        || subStr == ".hk"
                        || subStr == ".uk"
                        || subStr == ".fr"
                        || subStr == ".br"
                        || subStr == ".it"
                        || subStr == ".es"
                        || subStr == ".mx"
                        || subStr == ".ca"
                        || subStr == ".co"
                        || subStr == ".id"
                        || subStr == ".se"
                        || subStr == ".ly"
                        || subStr == ".tr"
                        || subStr == ".au"
                        || subStr == ".pl")
                    {
                        Logger.I("-----" + str + " is an url");
                        return true;
                    }
                    else if(lowerStr.Length > 4)
                    {
                        subStr = lowerStr.Substring(lowerStr.Length - 4, 4);

                        if (subStr == ".com"
                            || subStr == ".org"
                            || subStr == ".net")
                        {
                            Logger.I("-----" + str + " is an url");
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reads a public property by name through reflection. Returns null when the instance or
        /// name is missing, the property isn't found, or the lookup or getter throws, so a null
        /// result doesn't tell these apart from a property whose value is null.
        /// </summary>
        public object SafeCallProperty(object instance, string propertyName)
        {
            try
            {
                if (instance != null && !string.IsNullOrEmpty(propertyName))
                {
                    PropertyInfo pInfo = instance.GetType().GetProperty(propertyName);
                    if (pInfo != null)
                    {
                        Logger.Log(propertyName + " exited");
                        return pInfo.GetValue(instance);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("error : " + e);
            }

            Logger.Log(propertyName + " not exited");
            return null;
        }

        /// <summary>
        /// Invokes a public method by name with invokeArgs. A missing method is only logged. Any
        /// exception from the lookup (such as several overloads sharing the name) or from the call
        /// itself is logged and not rethrown.
        /// </summary>
        public void SafeCallMethod(object instance, string methodName, object[] invokeArgs)
        {
            try
            {
                if (instance != null && !string.IsNullOrEmpty(methodName))
                {
                    MethodInfo pInfo = instance.GetType().GetMethod(methodName);
                    if (pInfo != null)
                    {
                        Logger.Log(methodName + " exited");
                        pInfo.Invoke(instance, invokeArgs);
                    }
                    else
                    {
                        Logger.Log(methodName + " not exited");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("error : " + e);
            }
        }

        /// <summary>
        /// Returns true only for the seven codes listed, 1024101 through 1024107. Any other string,
        /// including null, gives false.
        /// </summary>
        public bool IsRecoverableError(string errorCode)
        {
            if (errorCode == "1024101"          // Error - LCN changing is now displaying.
                || errorCode == "1024102"       // Error - Channel List Loading with LCN change
                || errorCode == "1024103"       // Error - Channel List swapping.
                || errorCode == "1024104"       // Error - Power State is Not On
                || errorCode == "1024105"       // Error - Volume OSD is displaying
                || errorCode == "1024106"       // Error - Invalid LCN
                || errorCode == "1024107")      // Error - DB Version Changed (CI+ Module)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
