/*
 * Builds KPI event records and hands them to the Tizen TV event logger. A KpiCategory subclass
 * fills its items list and overrides eventName. Send turns the items into one description string
 * and logs it under KpiConstants.serviceName, with the subclass's type name as the category. Each
 * KpiItem renders itself as key=value. A few keys take their value from live sources at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Tizen.TV.Logger;

namespace Tizen.TV.Service.CommonSearch
{
    public class KpiItem
    {
        public KpiKey key;
        public string value;

        public KpiItem(KpiKey _key)
        {
            this.key = _key;
            this.value = "";
        }

        public KpiItem(KpiKey _key, string _value)
        {
            this.key = _key;
            this.value = _value;
        }

        /// <summary>
        /// For appver and target_group, the value is overwritten on every call, so any value passed
        /// to the constructor is ignored for those keys. The enum member's name becomes the key
        /// text. Example: appver yields "appver=" followed by CommonDefine.SEARCHALL_VERSION.
        /// </summary>
        public string getKeyValuePair()
        {
            switch(this.key)
            {
                case KpiKey.appver:
                    this.value = CommonDefine.SEARCHALL_VERSION;
                    break;
                case KpiKey.target_group:
                    this.value = VconfWrapper.GetTargetgrouptagSearch();
                    break;
                default:
                    break;
            }
            string txtKey = Enum.GetName(typeof(KpiKey), this.key);
            string value = Removesemicolon(this.value);
            SearchLogger.I(txtKey.PadRight(20) + " :  " + value);
            return txtKey + "=" + value;
        } 

        /// <summary>
        /// Semicolons separate the pairs in the description, so any inside a value become spaces. A
        /// null value becomes "". If Regex throws, the untrimmed input is returned.
        /// </summary>
        private string Removesemicolon(string key)
        {
            if( key == null )
            {
                return "";
            }
            string sValue = key;
            try
            {
                sValue = Regex.Replace(key.Trim(), ";", " ");
            }
            catch(ArgumentNullException ex)
            {
                SearchLogger.Log("Catch ArgumentNullException  : " + ex);
            }
            catch(ArgumentException ex)
            {
                SearchLogger.Log("Catch ArgumentException  : " + ex);
            }
            catch(RegexMatchTimeoutException ex)
            {
                SearchLogger.Log("Catch RegexMatchTimeoutException  : " + ex);
            }
            catch(Exception ex)
            {
                SearchLogger.Log("Catch Exception  : " + ex);
            }
            return sValue;
        } 
    }

    public abstract class KpiCategory
    {
        protected List<KpiItem> items;

        protected KpiCategory()
        {
            items = new List<KpiItem>();
        }

        /// <summary>
        /// Subclasses override this to name the event. Without an override, "DUMMY_EVENT" is sent.
        /// </summary>
        protected virtual string eventName
        {
            get
            {
                return "DUMMY_EVENT";
            }
        }

        /// <summary>
        /// One builder per instance, cleared at the start of each getDescription call and reused.
        /// </summary>
        private StringBuilder logDescription = new StringBuilder();
        public string getDescription()
        {
            logDescription.Clear();
            logDescription.Append("{");
            SearchLogger.I("".PadRight(70,'-'));
            List<string> lstKeyValue = new List<string>();
            foreach(KpiItem item in this.items)
            {
                lstKeyValue.Add(item.getKeyValuePair());
            }

            SearchLogger.I("".PadRight(70,'-'));
            // Example: two items give "{appver=<version>;target_group=<tag>}". An empty items list
            // gives "{}".
            logDescription.Append(String.Join(";", lstKeyValue));
            logDescription.Append("}");
            return logDescription.ToString();
        }

        public void Send()
        {
            string logDescriptionString = getDescription();
            // All ampersands are removed from the final description before it is sent.
            logDescriptionString = Regex.Replace(logDescriptionString, "&", "");
            
            try
            {
                SearchLogger.I("-------------------- send kpi to server start--------------------------");
                SearchLogger.I("serviceName = " + KpiConstants.serviceName);
                SearchLogger.I("eventName   = " + this.eventName);
                SearchLogger.I("category    = " + this.GetType().Name);
                SearchLogger.I("description = " + logDescriptionString);
                SearchLogger.I("-------------------- send kpi to server end--------------------------");

                // Failures from the logger are caught and only written to SearchLogger, so Send
                // never throws to its caller. The closing log line runs either way.
                Tizen.TV.Logger.Logger.AddEventLogSync(KpiConstants.serviceName, this.eventName, this.GetType().Name, logDescriptionString);
            } 
            catch(LoggerException loggerError)
            {
                SearchLogger.Log("Catch Logger.LoggerException loggerError : " + loggerError);
            }
            catch(Exception ex)
            {
                SearchLogger.Log("Catch global::System.Exception error : " + ex);
            }
            
            SearchLogger.Log("[SendKPI] " + this.GetType().Name + " : " + logDescriptionString);
        }
    }
}
