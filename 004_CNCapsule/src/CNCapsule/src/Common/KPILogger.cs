/*
 * Builds KPI event payloads for voice selection, view entry and voice hints, and hands them to the
 * TV event logger. Each method assembles a brace-wrapped string of semicolon-separated name=value
 * fields, with some values being LitJson objects serialized inline. It then appends the app
 * version and a fixed voice assistant name, logs the result and calls AddEventLogAsync with fixed
 * category and event codes. An exception thrown from that call is logged rather than propagated.
 * Free text such as titles, content provider names and hints is URL-encoded before it is embedded.
 */
using System;
using LitJson;
using System.Web;

namespace Tizen.TV.Service.CNCapsule
{
    class KPILogger
    {
        /// <summary>
        /// Shared instance; the class holds no state, so callers use this one rather than
        /// constructing their own.
        /// </summary>
        public static readonly KPILogger Instance = new KPILogger();

        /// <summary>
        /// row and col are stored as numbers under "row" and "colume" in the selected_item object.
        /// A null voice_indicator is written as the bare word null and any other value in double
        /// quotes, for example voice_indicator="abc";.
        /// </summary>
        public void SendSelectEventAsync(string view, string view_session_id, string title, int row, int col, string play = null, string cp = null, string voice_indicator = null)
        {
            string info = "{";
            info += "session_id=\"" + view_session_id + "\";";
            JsonData data = new JsonData();
            data["action"] = play;
            data["title"] = HttpUtility.UrlEncode(title);
            data["cp"] = HttpUtility.UrlEncode(cp);
            data["row"] = row;
            data["colume"] = col;
            info += String.Format("selected_item={0};", data.ToString());
            if (voice_indicator == null)
            {
                info += "voice_indicator=null;";
            }
            else
            {
                info += String.Format("voice_indicator=\"{0}\";", voice_indicator);
            }
            info += String.Format("view_type=\"{0}\"", view);
            info += ";appver=" + Logger.version;
            info += ";voice_assistant=org.tizen.voice-app";
            info += "}";
            String kpidata = info;
            Logger.E(kpidata);
            try
            {
                Tizen.TV.Logger.Logger.AddEventLogAsync("24_localservice", "VC_SELECT", "EV007_VC", kpidata, null, (IntPtr)0);
            }
            catch(Exception e)
            {
                Logger.E("Send Async kpi logger error [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Reports a view's response with result_code fixed to SUCCESS. contents, when given, is
        /// stored as its serialized JSON string rather than as a nested object.
        /// </summary>
        public void SendViewEntryAsync(string view, string view_session_id, string voice_indicator = null, string description = "", JsonData contents = null)
        {
            string info = "{";
            info += "session_id=\"" + view_session_id + "\";";
            if (voice_indicator == null)
            {
                info += "voice_indicator=null;";
            }
            else
            {
                info += String.Format("voice_indicator=\"{0}\";", voice_indicator);
            }
            info += String.Format("view_type=\"{0}\";", view);
            JsonData data = new JsonData();
            data["result_code"] = "SUCCESS";
            data["description"] = description;
            if (contents != null)
            {
                data["contents"] = contents.ToString();
            }
            info += String.Format("capsule_respond={0}", data.ToString());
            info += ";appver=" + Logger.version;
            info += ";voice_assistant=org.tizen.voice-app";
            info += "}";
            String kpidata = info;
            Logger.E(kpidata);
            try
            {
                Tizen.TV.Logger.Logger.AddEventLogAsync("24_localservice", "VC_VOICE_RESULT", "EV005_VC", kpidata, null, (IntPtr)0);
            }
            catch(Exception e)
            {
                Logger.E("Send Async kpi logger error [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Encodes Hint1 to Hint3 and Utterance in place, so the caller's hints object holds
        /// URL-encoded values afterwards. A null hints object throws on the first ContainsKey and
        /// lands in the catch block, so no event is sent.
        /// </summary>
        public void SendVoiceHintEventAsync(string session_id, JsonData hints)
        {
            try
            {
                if (hints.ContainsKey("Hint1"))
                {
                    hints["Hint1"] = HttpUtility.UrlEncode(hints["Hint1"].ToString());
                }
                if (hints.ContainsKey("Hint2"))
                {
                    hints["Hint2"] = HttpUtility.UrlEncode(hints["Hint2"].ToString());
                }
                if (hints.ContainsKey("Hint3"))
                {
                    hints["Hint3"] = HttpUtility.UrlEncode(hints["Hint3"].ToString());
                }
                if (hints.ContainsKey("Utterance"))
                {
                    hints["Utterance"] = HttpUtility.UrlEncode(hints["Utterance"].ToString());
                }
                string info = "{";
                info += "session_id=\"" + session_id + "\";";
                info += "hints=" + hints.ToString();
                info += ";appver=" + Logger.version;
                info += ";voice_assistant=org.tizen.voice-app";
                info += "}";
                String kpidata = info;
                Logger.E(kpidata);
                Tizen.TV.Logger.Logger.AddEventLogAsync("24_localservice", "VC_VOICE_HINTS", "EV006_VC", kpidata, null, (IntPtr)0);
            }
            catch (Exception e)
            {
                Logger.E("Send Async kpi logger error [" + e.Message + "]");           
            }
        }
    }
}
