/*
 * Builds KPI description strings for setup-wizard pages and events and passes them to
 * Tizen.TV.Logger.Logger.AddEventLogSync under fixed id and event codes. The page senders (PG024,
 * PG014) call SendKpiCommonPageLog. It stamps the end time on the given KpiData, computes whole
 * seconds since its start, and adds a control type and a terminate label. The event senders
 * (EV006, EV028, EV082) format their own fields. The control type comes from GetControlType, which
 * reads the shared CCommonUtil.wizardEntryType. The PG and EV senders each catch any exception,
 * log it line by line and swallow it.
 */
using System;
using CSServiceProvider.CommonUtil;
using Tizen.TV.Logger;

namespace CSServiceProvider
{
    public class CSSPKPILog
    {      
        /// <summary>
        /// Page start time kept on the object and returned by GetPageStartTime; it is separate from
        /// the KpiData.startPageTime that SendKpiCommonPageLog measures from.
        /// </summary>
        public DateTime startPageTime;

        /// <summary>
        /// Shared instance created when the type is first used; the constructor is public, so other
        /// instances can still be made.
        /// </summary>
        public static CSSPKPILog Instance{
            get { return instance; }
        }
        
        public CSSPKPILog(){
            Log.Info("");
        }    
                  
        private static CSSPKPILog instance = new CSSPKPILog();


        public DateTime GetPageStartTime(){
            return this.startPageTime;
        }
        

        /// <summary>
        /// Fills strText with the page duration record. kpiData.startPageTime should come from
        /// DateTime.UtcNow, because the end time is UtcNow. Example: start 10:00:00, end
        /// 10:01:05.7, entry WIZARD_PNP, NEXT_STEP_SUCESS gives TotalSeconds 65.7, truncated to 65,
        /// and strText "{du=65;type=init;terminate=complete}".
        /// </summary>
        public void SendKpiCommonPageLog(ref string strText, NextStepType nextStepType, KpiData kpiData){
            
            // wizardEntryType is shared state read at each call, so the type reflects the entry
            // mode current when the record is built.
            string strType = GetControlType(CCommonUtil.wizardEntryType.ToString());
            if(string.IsNullOrEmpty(strType))
            {
                Log.Err("dont need sent kpi");
                return;
            }

            string terminate = string.Empty;

            terminate = GetTerminateType(nextStepType);
            // Stamps the end time on kpiData at this call, so the measured duration runs up to the
            // moment the record is built.
            kpiData.endPageTime = DateTime.UtcNow;

            // The cast to ulong drops the fractional part of the seconds.
            ulong elpasedSec = (ulong)(kpiData.endPageTime - kpiData.startPageTime).TotalSeconds;

            string du = string.Empty;
            du += string.Format("{0}", elpasedSec);
            strText = "{du=";
            strText += du;
            strText += ";";
            strText += "type=";
            strText += strType;
            strText += ";";
            strText += "terminate=";
            strText += terminate;
            strText += "}";
            Log.Err("strText:" + strText);
        }

        /// <summary>
        /// Maps the step outcome to the terminate label; any value other than success, skip or back
        /// becomes "others".
        /// </summary>
        private string GetTerminateType(NextStepType nextStepType){
            string terminate;
            switch (nextStepType)
            {
                case NextStepType.NEXT_STEP_SUCESS:
                    terminate = "complete";
                    break;
                case NextStepType.NEXT_STEP_SKIP:
                    terminate = "skip";
                    break;
                case NextStepType.NEXT_STEP_BACK:
                    terminate = "previous";
                    break;
                default:
                    terminate = "others";
                    break;
            }
            return terminate;
        }

        /// <summary>
        /// Sends the PG024 page record under id L01_LOCATION; the description is whatever
        /// SendKpiCommonPageLog left in logText.
        /// </summary>
        public void SendKpiPG024PageLog(NextStepType nextStepType, KpiData kpiData)
        {
            try
            {    
                string logText = string.Empty;
                this.SendKpiCommonPageLog(ref logText, nextStepType, kpiData);

                string idString = "L01_LOCATION";
                string evenCode = "PG024";
                string logDescription = logText;
                Log.Info("logDescription: " + logDescription);
                // Sends synchronously with the fixed first argument "21_tvpnp"; an exception here
                // is caught below and only logged.
                Tizen.TV.Logger.Logger.AddEventLogSync("21_tvpnp", idString, evenCode, logDescription);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }        
        }

        /// <summary>
        /// Same flow as SendKpiPG024PageLog, but under id P02_PROVIDER and code PG014.
        /// </summary>
        public void SendKpiPG014PageLog(NextStepType nextStepType, KpiData kpiData)
        {
            try
            {
                string logText = string.Empty;
                this.SendKpiCommonPageLog(ref logText, nextStepType, kpiData);

                string idString = "P02_PROVIDER";
                string evenCode = "PG014";
                string logDescription = logText;
                Log.Info("logDescription: " + logDescription);
                Tizen.TV.Logger.Logger.AddEventLogSync("21_tvpnp", idString, evenCode, logDescription);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        //EV006
        public void SendKpiEvent006Log(string strzipcode, string strprovidername, string strdevicetype, string strautoselected){
            try
            {
                // Nothing is sent when the provider name is null or empty.
                if(string.IsNullOrEmpty(strprovidername)){
                    return;
                }

                
                string strText=string.Empty;

                // Null arguments concatenate as empty text, so zip "12345", provider "A", device
                // "stb" and autoselected null give
                // "{zc=12345;provider=A;device=stb;autoselected=}".
                strText="{zc=";
                strText+=strzipcode;
                strText+=";";
                strText+="provider=";
                strText+= strprovidername == "" ? "No service provider" : strprovidername;
                strText+=";";
                strText+="device=";
                strText+= strdevicetype ;
                strText+=";";
                strText+="autoselected=";
                strText+=strautoselected;
                strText+="}";


                Log.Err("text:" + strText);

                string idString = "PROVIDER";
                string evenCode = "EV006";
                string logDescription = strText;

                Log.Info("logDescription: " + logDescription);
                Tizen.TV.Logger.Logger.AddEventLogSync("21_tvpnp", idString, evenCode, logDescription);
                Log.Err("m_SendKpiLog Sent!!!");

            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        //EV028
        public void SendKpiEvent028Log(string strOther, string strSkip){
            try
            {
                // The control type only gates sending here; it does not appear in the EV028 text,
                // which is "{other=<strOther>;skip=<strSkip>}".
                string strCONTROL = GetControlType(CCommonUtil.wizardEntryType.ToString());
                if(string.IsNullOrEmpty(strCONTROL))
                {
                    return;
                }

                

                string strText=string.Empty;

                strText="{other=";
                strText+=strOther;
                strText+=";";
                strText+="skip=";
                strText+=strSkip;
                strText+="}";

            
                Log.Err("text:" + strText);

                string idString = "SPTYPE";
                string evenCode = "EV028";
                string logDescription = strText;

                Log.Info("logDescription: " + logDescription);
                Tizen.TV.Logger.Logger.AddEventLogSync("21_tvpnp", idString, evenCode, logDescription);
                Log.Err("m_SendKpiLog Sent!!!");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }


        /// <summary>
        /// Sends the final zip code record under INPUTZIP/EV082, and only when strZipcode is
        /// non-empty; for example ("12345", "x") gives "{fnlzip=12345;input=x}".
        /// </summary>
        public void SendKpiEvent082Log(string strZipcode, string strOther){
            try
            {
                if(string.IsNullOrEmpty(strZipcode)){
                    return;
                }

                

                string strCONTROL = GetControlType(CCommonUtil.wizardEntryType.ToString());
                if(string.IsNullOrEmpty(strCONTROL))
                {
                    return;
                }


                string strText=string.Empty;
                strText="{fnlzip=";
                strText+=strZipcode;
                strText+=";";
                strText+="input=";
                strText+=strOther;
                strText+="}";
                Log.Err("text: " + strText);

                string idString = "INPUTZIP";
                string evenCode = "EV082";
                string logDescription = strText;

                Log.Info("logDescription: " + logDescription);
                 Tizen.TV.Logger.Logger.AddEventLogSync("21_tvpnp", idString, evenCode, logDescription);
                Log.Err("m_SendKpiLog Sent!!!");

            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Maps the wizard entry name to a control type label by exact, case-sensitive comparison.
        /// WIZARD_INIT_SETUP and WIZARD_MOBILE_INITIAL_SETUP give "menu", and any unlisted name
        /// also falls back to "menu". So "WIZARD_HOTPLUG_SETUP" gives "hot_plugin", but
        /// "wizard_pnp" gives "menu".
        /// </summary>
        private string GetControlType(string wizardEntryType){

            Log.Start("wizardEntryType:" + wizardEntryType);
            string type = "";
            if (wizardEntryType == "WIZARD_PNP" )
            {
                type = "init";
            } 
            else if (wizardEntryType == "WIZARD_INIT_SETUP" || wizardEntryType == "WIZARD_MOBILE_INITIAL_SETUP")
            {
                type = "menu";
            }
            else if(wizardEntryType == "WIZARD_SMARTHUB_SETUP" || wizardEntryType == "WIZARD_TV_SETUP" )
            {
                type = "eden";
            }
            else if(wizardEntryType == "WIZARD_UNIVERSAL_REMOTE_SETUP")
            {
                type = "universal_remote";
            }
            else if(wizardEntryType == "WIZARD_HOTPLUG_SETUP")
            {
                type = "hot_plugin";
            }
            else
            {
                type = "menu";
            }
            Log.Err("type:" + type);
            Log.End();
            
            return type;
        }
    }
}
