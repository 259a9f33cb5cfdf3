/*
 * Wraps one search UI plug-in and forwards lifecycle calls to it, so callers never touch the
 * plug-in directly. The constructor picks the plug-in once by country code. After that, callers
 * are expected to call CreateSearch before showing, feeding data, pausing, resuming, hiding or
 * destroying it. Every forwarding method logs and swallows any exception, including the
 * NullReferenceException that follows if the factory call failed and left the plug-in unset.
 */
using System;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonStore
{
    internal class CommonSearch
    {
        /// <summary>
        /// Stays null if the factory throws in the constructor; every later forward then fails
        /// inside its own try block and is only logged.
        /// </summary>
        private UIPlugIn uIPlugIn;
        public CommonSearch()
        {
            AppsLogger.Log("CommonSearch init");
            try
            {
                // A country code of exactly "CN" loads the CN plug-in; any other value, including
                // an empty code, falls through to the global plug-in.
                if (DeviceInfo.Instance.Countrycode == "CN")
                {
                    AppsLogger.Log("Load CN search.");
                    uIPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("CNCommonSearchPlugin");
                }
                else
                {
                    AppsLogger.Log("Load Global search.");
                    uIPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("CommonSearchPlugin");
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("error " + e);
            }
        }

        public void CreateSearch(Tizen.TV.FLUX.FluxView parent, string callerID, UIPlugInEventHandler hideHl)
        {
            AppsLogger.Log("Init method called");
            try
            {
                // Hands the plug-in the parent view to draw into, the caller id and the event
                // handler; the other forwarding methods assume this has already run.
                uIPlugIn.Init(parent, callerID, hideHl);
            }
            catch (Exception e)
            {
                AppsLogger.Log("error:" + e);
            }
        }

        public void ShowSearch()
        {
            AppsLogger.Log("ShowSearch method called");
            try
            {
                uIPlugIn.Show(null);
            }
            catch (Exception e)
            {
                AppsLogger.Log("error : " + e);
            }
        }

        public void HideSearch()
        {
            AppsLogger.Log("HideSearch method called");
            try
            {
                uIPlugIn.Hide(null);
            }
            catch (Exception e)
            {
                AppsLogger.Log("error : " + e);
            }
        }

        public void DestorySearch()
        {
            AppsLogger.Log("DestorySearch method called");
            try
            {
                uIPlugIn.Destroy(null);
            }
            catch (Exception e)
            {
                AppsLogger.Log("error : " + e);
            }
        }

        public void CookData(object o)
        {
            AppsLogger.Log("CookData method called");
            try
            {
                uIPlugIn.SetData(o);
            }
            catch (Exception e)
            {
                AppsLogger.Log("error : " + e);
            }
        }

        public void ResumeView()
        {
            AppsLogger.Log("ResumeView method called");
            try
            {
                uIPlugIn.Resume(null);
            }
            catch (Exception e)
            {
                AppsLogger.Log("error : " + e);
            }
        }
        public void PauseView()
        {
            AppsLogger.Log("PauseView method called");
            try
            {
                uIPlugIn.Pause(null);
            }
            catch (Exception e)
            {
                AppsLogger.Log("error : " + e);
            }
        }




    }
}
