/*
 * Keeps the state of a country-specific apps lock. It decides whether the feature applies from the
 * device country code and model type, and reads the current lock value from vconf. It also holds
 * flags such as PIN acceptance and changeInAppsTab, which callers set and which
 * isNeedUpdateTabData combines.
 */
using System.Diagnostics;

namespace Tizen.TV.Service.AppsCommon
{
    public class BrazilLockManager
    {
        /// <summary>
        /// Created eagerly with the class. The constructor is public, so this shared instance is
        /// not the only possible one.
        /// </summary>
        private static BrazilLockManager instance = new BrazilLockManager();

        private bool pinAccepted = false;
        private bool showFullList = false;
        private bool currentInAppsTab = false;
        private bool lockStatusChanged = false;
        private string currentLockStatus;

        public static BrazilLockManager Instance
        {
            get
            {
                return instance;
            }
        }
        public BrazilLockManager()
        {
            AppsCommonLogger.Debug("");
        }
        /// <summary>
        /// Returns true only when the lock value is exactly "1", the PIN has not been accepted and
        /// changeInAppsTab is set. When the feature is unsupported, GetAppsLockStatus returns null,
        /// which never equals "1". The lock value is reread on every call, twice here counting the
        /// log line.
        /// </summary>
        public bool isNeedUpdateTabData() {
            AppsCommonLogger.Debug("GetAppsLockStatus && PinAccepted && changeInAppsTab : " + GetAppsLockStatus() + " && " + PinAccepted + " && " + changeInAppsTab);
            bool isNeedUpdateData = false;
            if ("1" == GetAppsLockStatus()
                && !PinAccepted && changeInAppsTab) {
                isNeedUpdateData = true;
            }
            return isNeedUpdateData;
        }

        public bool IsBrazilLockSupport()
        {
            // Support needs both the exact, case-sensitive country code "BR" and a model for which
            // IsLFDModel returns false.
            if (this.IsBrazilCountry() && !AppsCommonFunction.IsLFDModel())
            { 
                //LFD、others Model unsupport this featrue now
                AppsCommonLogger.Debug("IsBrazilLockSupport = true");
                return true;
            }
            return false;
        }

        public bool IsBrazilCountry()
        {

            bool isBrazilCountry = false;
            if ("BR" == AppsDeviceInfo.Instance.Countrycode)
            {
                isBrazilCountry = true;
            }
            else
            {
                isBrazilCountry = false;
            }
            AppsCommonLogger.Debug("Countrycode = " + AppsDeviceInfo.Instance.Countrycode);

            return isBrazilCountry;
        }


        public string GetAppsLockStatus()
        {
            if(!IsBrazilLockSupport()){
                return null;
            }
            // Not cached: each call reads the current stored value.
            string lockStatus = VconfWrapper.GetString(AppsCommonDefine.DB_APPSTORE_BR_LOCK);

            AppsCommonLogger.Debug(" appsLockStatus_BR : " + lockStatus);
            return lockStatus;
        }

        /// <summary>
        /// These properties only store flags and strings for callers; none of them triggers a
        /// reload or check.
        /// </summary>
        public bool PinAccepted
        {
            get
            {
                return pinAccepted;
            }
            set
            {
                pinAccepted = value;
            }
        }
        public bool BRLockStatusChanged
        {
            get
            {
                return lockStatusChanged;
            }
            set
            {
                lockStatusChanged = value;
            }
        }
        public bool ShowFullList
        {
            get
            {
                return showFullList;
            }
            set
            {
                showFullList = value;
            }
        }
        public string CurrentLockStatus
        {
            get
            {
                return currentLockStatus;
            }
            set
            {
                currentLockStatus = value;
            }
        }
        public bool changeInAppsTab { 
            get { 
                return currentInAppsTab;
            } 
            set { 
                currentInAppsTab = value;
            } 
        }
    }
}
