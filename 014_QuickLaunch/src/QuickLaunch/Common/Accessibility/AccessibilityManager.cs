/*
 * Tracks whether the high contrast setting is on, reading it once from Vconf and then following
 * change notifications from FSConfigAdapter. Initialize must run before the cached flag means
 * anything, and IsHighContrast calls it on demand. Each OnChange updates the flag and raises
 * OnHighContrastChanged. Terminate drops the listener, so later changes are no longer received.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace QuickLaunch.Accessibility
{
    class AccessibilityManager : Singleton<AccessibilityManager>, IConfigIntListener
    {
        private const string VCONF_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";

        public delegate void onHighContrastChanged(bool isHighContrast);
        /// <summary>
        /// Starting with an empty delegate keeps the event non-null even when nothing has
        /// subscribed.
        /// </summary>
        public event onHighContrastChanged OnHighContrastChanged = delegate { };

        private bool isHighConstrast = false;
        private bool isInitialized = false;

        public void Initialize()
        {
            Log.E();

            // Unregistering first clears any earlier registration before a new one is made;
            // failures in either step are only logged.
            UnregisterCallback();
            RegisterCallback();
            GetIsHighContrast();

            isInitialized = true;
        }

        public void Terminate()
        {
            Log.E();

            UnregisterCallback();
            isInitialized = false;
        }

        public bool IsHighContrast()
        {
            if (isInitialized == false)
            {
                Log.E("It't not initialized yet. Force to initialize");
                Initialize();
            }

            return isHighConstrast;
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            Log.E($"OnChange [{VCONF_HIGHCONTRAST}] key : {key} / changedValue : {changedValue}");

            // Only the value 1 counts as high contrast, and any other value, 0 or negative
            // included, sets false; the key itself is not checked.
            isHighConstrast = (changedValue == 1);
            OnHighContrastChanged?.Invoke(isHighConstrast);
        }

        private void GetIsHighContrast()
        {
            try
            {
                Vconf.GetInt(VCONF_HIGHCONTRAST, out int value);
                Log.E($"IsHighContrast : {value}");
                isHighConstrast = (value == 1);
            }
            catch (Exception e)
            {
                // On failure the cached flag keeps its previous value, which is false if it was
                // never read.
                Log.E($"Fail to get HighContrast Vconf : {e.Message}");
            }
        }

        private void RegisterCallback()
        {
            Log.E();
            try
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.DB_HIGH_CONSTRAST, this);
            }
            catch (Exception e)
            {
                Log.E($"Fail to register Vconf Callback. : {e.Message}");
            }
        }

        private void UnregisterCallback()
        {
            Log.E();
            try
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.DB_HIGH_CONSTRAST, this);
            }
            catch (Exception e)
            {
                Log.E($"Fail to unregister Vconf Callback. : {e.Message}");
            }
        }
    }
}
