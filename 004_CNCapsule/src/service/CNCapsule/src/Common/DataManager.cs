/*
 * Classifies recognized speech with a native model and keeps the result in static state.
 * IntentClassify passes the text and resource file paths to the native prediction call and parses
 * its JSON reply. It stores Domain and Goal, appends hint strings to the caller's list, and
 * reports the reply to KPILogger. CheckSearchRules then reads the stored domain, and Clear resets
 * it. Events holds event name strings.
 */
using LitJson;
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.CNCapsule
{
    public static class VoiceReasoning
    {
        public static readonly string BASE_PATH = "/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/res/tf/";

        public static readonly string HINTS_PATH = VoiceReasoning.BASE_PATH + "hints.json";

        public static readonly string VOCAB_PATH = VoiceReasoning.BASE_PATH + "vocab.txt";

        public static readonly string MODEL_PATH = VoiceReasoning.BASE_PATH + "albert.tflite";

        public static readonly string CONF_PATH = VoiceReasoning.BASE_PATH + "conf.json";

        /// <summary>
        /// Strings are marshalled as ANSI. The returned pointer is a native string that
        /// IntentClassify reads and then frees with Marshal.FreeHGlobal.
        /// </summary>
        [DllImport("/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/lib/libhints-recommender-api.so", CharSet = CharSet.Ansi)]
        internal static extern IntPtr prediction(string asr, string vocab_file, string model_file, string hints_file, string conf_file);

        public static string strActionByTF { get; set; }

        public static string strDomainByTF { get; set; }

        public static double dConfidence { get; set; }

        /// <summary>
        /// Returns true only when at least one hint was appended to items["list"], which must
        /// already exist. Domain and Goal are stored only when both are non-empty. Hints are read
        /// only when Hint1, Hint2 and Hint3 all exist and Hint1 is non-empty. Any exception returns
        /// false.
        /// </summary>
        public static bool IntentClassify(string strASR, JsonData items, string sessionId)
        {
            try
            {
                Logger.Log(strASR);

                // Reset first, so a failed or empty prediction leaves blank results rather than
                // those of the previous call.
                VoiceReasoning.strDomainByTF = "";
                VoiceReasoning.strActionByTF = "";
                VoiceReasoning.dConfidence = 0;

                Boolean bFlag = false;

                IntPtr pString = VoiceReasoning.prediction(strASR, VoiceReasoning.VOCAB_PATH, VoiceReasoning.MODEL_PATH, VoiceReasoning.HINTS_PATH, VoiceReasoning.CONF_PATH);

                if ((IntPtr)pString == (IntPtr)0)
                {
                    Logger.Log("prediction return null pointer");
                    return false;
                }
                string strPredResult = Marshal.PtrToStringAnsi(pString);
                Logger.Log(strPredResult);

                JsonData dictPreditionResult = JsonMapper.ToObject(strPredResult);

                if (dictPreditionResult != null && dictPreditionResult.ContainsKey("Domain") && dictPreditionResult.ContainsKey("Goal") && dictPreditionResult["Domain"].ToString().Length > 0 && dictPreditionResult["Goal"].ToString().Length > 0)
                {
                    VoiceReasoning.strDomainByTF = dictPreditionResult["Domain"].ToString();
                    VoiceReasoning.strActionByTF = dictPreditionResult["Goal"].ToString();

                    if (dictPreditionResult.ContainsKey("Hint1") && dictPreditionResult.ContainsKey("Hint2") && dictPreditionResult.ContainsKey("Hint3") && dictPreditionResult["Hint1"].ToString().Length > 0)
                    {
                        string[] aHintJsonKeys = new string[] { "Hint1", "Hint2", "Hint3" };

                        for (int i = 0; i < 3; i++)
                        {
                            // Length >= 0 holds for every string, so once Hint1 passes, all three
                            // hints are appended, including an empty Hint2 or Hint3.
                            if (dictPreditionResult[aHintJsonKeys[i]].ToString().Length >= 0)
                            {
                                JsonData tmpHintItem = new JsonData(dictPreditionResult[aHintJsonKeys[i]].ToString());
                                items["list"].Add(tmpHintItem);
                                bFlag = true;
                            }
                        }
                    }
                }

                Marshal.FreeHGlobal(pString);
                Logger.Log("release unmanaged memory");

                // The KPI report goes out whenever the reply parsed and a session id is given,
                // even when no hint was added.
                if (dictPreditionResult != null && sessionId.Length > 0)
                {
                    KPILogger.Instance.SendVoiceHintEventAsync(sessionId, dictPreditionResult);
                }

                return bFlag;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Case-sensitive substring test on the stored domain, so "MusicPlayer" or "WebSearch"
        /// gives true. If strDomainByTF is still null, Contains throws and the catch returns false.
        /// </summary>
        public static bool CheckSearchRules()
        {
            Boolean bFlag = false;

            try
            {
                if (VoiceReasoning.strDomainByTF.Contains("Search"))
                {
                    bFlag = true;
                }
                else if (VoiceReasoning.strDomainByTF.Contains("FM"))
                {
                    bFlag = true;
                }
                else if (VoiceReasoning.strDomainByTF.Contains("Chat"))
                {
                    bFlag = true;
                }
                else if (VoiceReasoning.strDomainByTF.Contains("Music"))
                {
                    bFlag = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }

            return bFlag;
        }

        public static void Clear()
        {
            VoiceReasoning.strActionByTF = "";
            VoiceReasoning.strDomainByTF = "";
            VoiceReasoning.dConfidence = 0;
        }
    }

    public static class Events
    {
        public static readonly string EVENT_EXIT_PROGRAM = "EVENT_EXIT_PROGRAM";
        public static readonly string EVENT_INIT_HANDLE_WAKEUP_FLAG = "EVENT_INIT_HANDLE_WAKEUP_FLAG";

        public static readonly string IOT_VOICE_NAVIGATION = "VIF_VOICE_NAVIGATION";
        public static readonly string IOT_VOICE_SELECTION = "VIF_VOICE_SELECTION";
        public static readonly string IOT_SHOW_RESULT_INDEX = "IOT_SHOW_RESULT_INDEX";
    }
}
