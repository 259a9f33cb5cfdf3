/*
 * Wraps an ad view object created from a dynamically loaded assembly, forwards calls to it by
 * method name through ClassReflect, and re-raises its campaign-changed notification as a local
 * event. The constructor resolves the external AdView type and hooks the private notify method to
 * that instance's event. Dispose unhooks it, disposes the external instance and disposes the
 * fallback banner if one was given. When the type did not load, or the instance is null, the
 * forwarded calls only log and return null. In that case Show and Hide have no effect and Click
 * returns false.
 */
using System;
using System.Reflection;
using Tizen.TV.Service.CommonStore;

namespace Tizen.TV.Service.AdViewBridge
{
    public class AdView
    {
        public event EventHandler<CampaignChangedEventArgs> AdCampaignChangedEvent;
        public class CampaignChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Copied from the Count field of the external event's arguments.
            /// </summary>
            public int Count;
        }

        private ClassReflect reflect;
        private object adViewInstance;
        /// <summary>
        /// Set by the factory only when no external instance could be created, and null otherwise.
        /// </summary>
        private AdBannerView defaultBanner;

        public AdView(object adViewInstance, AdBannerView defaultBanner)
        {
            this.adViewInstance = adViewInstance;
            this.defaultBanner = defaultBanner;
            reflect = new ClassReflect(AdViewInfo.AdViewClass);
            Subscribe();
        }

        public void Dispose()
        {
            Unsubscribe();
            reflect?.Invoke(AdViewInterface.DisposeFunc, adViewInstance);
            defaultBanner?.Dispose();
            adViewInstance = null;
            defaultBanner = null;
        }

        public void Show()
        {
            reflect?.Invoke(AdViewInterface.ShowFunc, adViewInstance);
        }

        public void Hide()
        {
            reflect?.Invoke(AdViewInterface.HideFunc, adViewInstance);
        }
        public bool Click()
        {
            bool val = false;
            object ret = reflect?.Invoke(AdViewInterface.ClickFunc, adViewInstance);
            // Only a boxed bool counts as a result, so a null result or a failed call yields
            // false.
            if (ret != null && ret is bool)
            {
                val = Convert.ToBoolean(ret);
            }
            return val;
        }
        public void SetViewState(AdViewState state)
        {
            // Reflection invoke takes its arguments as an object array, so the single state value
            // is wrapped.
            object[] vals = { state };
            reflect?.Invoke(AdViewInterface.SetViewStateFunc, adViewInstance, vals);
        }

        public void SetAngleState(object arg)
        {
            object[] vals = { arg };
            reflect?.Invoke(AdViewInterface.SetAngleStateFunc, adViewInstance, vals);
        }

        public void SetVoiceGuideText(string voiceGuideText)
        {
            object[] vals = { voiceGuideText };
            reflect?.Invoke(AdViewInterface.SetVoiceGuideTextFunc, adViewInstance, vals);
        }

        private void Subscribe()
        {
            // The handler is looked up by the name "notify" with the default flags
            // Instance|NonPublic. Renaming notify or making it public means the subscription fails
            // and is only logged.
            reflect?.AddEventHandler(adViewInstance, AdViewInterface.AdCampaignChangedEvent, this, "notify");
        }

        private void Unsubscribe()
        {
            // A new delegate over the same receiver and method compares equal to the one added in
            // Subscribe, so it removes that handler.
            reflect?.RemoveEventHandler(adViewInstance, AdViewInterface.AdCampaignChangedEvent, this, "notify");
        }

        private void notify(object sender, EventArgs e)
        {
            try
            {
                // The external argument type is not known at compile time, so Count is read as a
                // public field by reflection. A property of that name would not be found.
                FieldInfo fieldInfo = e.GetType().GetField("Count");
                if (fieldInfo == null)
                {
                    // The exception is caught below and only logged, so listeners get no event.
                    AdViewException.Throw("AdCampaignChangedEvent get count field  failed");
                }
                CampaignChangedEventArgs eventArg = new CampaignChangedEventArgs();
                // Convert.ToInt32 accepts other numeric types, such as a long 3 becoming 3. A
                // value out of int range throws and is logged.
                if (eventArg != null) { eventArg.Count = Convert.ToInt32(fieldInfo.GetValue(e)); }

                AdCampaignChangedEvent?.Invoke(this, eventArg);
            }
            catch(Exception exception)
            {
                AppsLogger.Log($"notify exception: { exception }");
            }
        }
    }
}
