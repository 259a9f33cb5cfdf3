/*
 * Bridges Bixby voice actions into the app through a static manager. Initialize registers a
 * state-query handler and action handlers keyed by action name, adding the search and launcher
 * actions only when IsAppsTabSupport returns false; Close clears those keys and disposes the
 * instance. Most action handlers raise an app event through EventMediator, usually a deep-link
 * event carrying a sub-menu. Most also relaunch the app when it is in the background or
 * unavailable. Every action stores a text in _appState and completes its request with a fixed
 * success response, and state queries answer with the text the last action stored.
 */
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Bixby;

namespace Tizen.TV.Service.CommonStore
{
    public static class BixbyMgr
    {
        /// <summary>
        /// Returned to state queries until the first action handler overwrites it.
        /// </summary>
        private static string _appState = "no action performed yet";

        private static Tizen.Bixby.Bixby _sBixby;

        /// <summary>
        /// Makes Close do nothing if Initialize never ran or Close already ran.
        /// </summary>
        private static bool bBixbyCreated = false;

        public static void Initialize()
        {
            AppsLogger.Log("");

            _sBixby = Tizen.Bixby.Bixby.Instance;

            // Plain assignment, so any handler set earlier on the shared instance is replaced.
            _sBixby.ApplicationStateRequestedEventHandler = StateRequest;

            _sBixby.ActionExecutionRequestedEventHandler["tvApps.MoveApp"] = ActionMoveAppSetting;
            _sBixby.ActionExecutionRequestedEventHandler["tvSettings.OpenSettings"] = ActionOpenSettings;
            _sBixby.ActionExecutionRequestedEventHandler["tvSettings.CloseSettings"] = ActionCloseSettings;

            // Search and launcher actions are wired only when the apps tab is not supported. Close
            // checks the same condition again to decide which keys to clear.
            if (!CommonStatusFunction.IsAppsTabSupport())
            {
                _sBixby.ActionExecutionRequestedEventHandler["tvApps.SearchApp"] = ActionMoveAppSearch;
                _sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Open"] = ActionLauncherOpen;
                _sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = ActionLauncherClose;
            }

            bBixbyCreated = true;
        }

        public static void Close()
        {
            if (bBixbyCreated)
            {
                _sBixby.ApplicationStateRequestedEventHandler = null;

                _sBixby.ActionExecutionRequestedEventHandler["tvApps.MoveApp"] = null;
                _sBixby.ActionExecutionRequestedEventHandler["tvSettings.OpenSettings"] = null;
                _sBixby.ActionExecutionRequestedEventHandler["tvSettings.CloseSettings"] = null;

                // Clears the extra keys only if IsAppsTabSupport still returns false, matching
                // what Initialize registered.
                if (!CommonStatusFunction.IsAppsTabSupport())
                {
                    _sBixby.ActionExecutionRequestedEventHandler["tvApps.SearchApp"] = null;
                    _sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Open"] = null;

                    _sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = null;
                }

                // After disposal the flag is reset. A later Initialize takes Bixby.Instance again
                // instead of reusing this reference.
                _sBixby.Dispose();
                bBixbyCreated = false;
            }
            AppsLogger.Log("Bixby Close end !");
        }

        // Query The current application state.
        static void StateRequest(object sender, StateRequestEventArgs e)
        {
            AppsLogger.Log("_appState = " + _appState);

            // The state text is both written to the event args and passed to the completion call.
            e.ApplicationState = _appState;
            _sBixby.CompleteApplicationStateRequestHandler(e.AppStateHandlerKey, _appState);
        }

        static void ActionMoveAppSetting(object sender, ActionRequestEventArgs e)
        {
            AppsLogger.Log("_appState = " + _appState);

            {
                Program.AulEventArgs argue = new Program.AulEventArgs();
                argue.SubMenu = "setting";
                EventMediator.Trigger("EVENT_BIXBY_ACTION_DEEPLINK", argue);
            }

            // In this handler the deep-link event fires before the relaunch check;
            // ActionOpenSettings checks first.
            CheckActiveApp();

            _appState = "Action Move App.";

            // Fixed response: the caller gets SUCCESS whatever the triggered event or the relaunch
            // did.
            string response = "[{\"result_code\":\"SUCCESS\"}]";

            e.Response = response;
            _sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response);
        }

        static void ActionOpenSettings(object sender, ActionRequestEventArgs e)
        {
            AppsLogger.Log("_appState = " + _appState);
            {
                CheckActiveApp();
                Program.AulEventArgs argue = new Program.AulEventArgs();
                argue.SubMenu = "setting";
                EventMediator.Trigger("EVENT_BIXBY_ACTION_DEEPLINK", argue);
            }
            _appState = "Action OpenSettings.";

            string response = "[{\"result_code\":\"SUCCESS\"}]";

            e.Response = response;
            _sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response);
        }

        static void ActionCloseSettings(object sender, ActionRequestEventArgs e)
        {
            AppsLogger.Log("_appState = " + _appState);

            // Goes back only when the current view is a BaseView named "SettingView". Any other
            // view, or a null one, leaves navigation alone but still reports success.
            BaseView baseView = RouterController.GetInstance().GetCurrentView() as BaseView;
            if (baseView != null)
            {
                if (baseView.ViewName == "SettingView")
                {
                    Router.GetInstance().Back();
                }
            }

            _appState = "Action CloseSettings.";

            string response = "[{\"result_code\":\"SUCCESS\"}]";

            e.Response = response;
            _sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response);
        }

        // Handles the "SearchApp" action.
        static void ActionMoveAppSearch(object sender, ActionRequestEventArgs e)
        {
            AppsLogger.Log("_appState = " + _appState);
            {
                Program.AulEventArgs argue = new Program.AulEventArgs();
                argue.SubMenu = "search";

                // The null-conditional makes Keyword null when the request has no parameters;
                // otherwise it takes the "name" item.
                argue.Keyword = e.Parameters?.GetItem<string>("name");//keyword
                AppsLogger.Log("argue.Keyword = " + argue.Keyword);

                EventMediator.Trigger("EVENT_BIXBY_ACTION_DEEPLINK", argue);
            }

            CheckActiveApp();

            _appState = "Action Search App.";

            string response = "[{\"result_code\":\"SUCCESS\"}]";

            e.Response = response;
            _sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response);
        }

        static void ActionLauncherOpen(object sender, ActionRequestEventArgs e)
        {
            AppsLogger.Log("_appState = " + _appState);

            if (e.Parameters != null)
            {
                // Only an "item" parameter equal to "settings" triggers the settings deep link.
                // For example, "item" = "apps" or a missing item leads only to the relaunch check.
                if (e.Parameters.Contains("item"))
                {
                    AppsLogger.Log("item = " + e.Parameters.GetItem("item"));
                    if ((string)e.Parameters.GetItem("item") == "settings")
                    {
                        Program.AulEventArgs argue = new Program.AulEventArgs();
                        argue.SubMenu = "setting";
                        EventMediator.Trigger("EVENT_BIXBY_ACTION_DEEPLINK", argue);
                    }
                }
            }

            CheckActiveApp();

            _appState = "Action Open App.";

            string response = "[{\"result_code\":\"SUCCESS\"}]";

            e.Response = response;
            _sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response);
        }

        static void ActionLauncherClose(object sender, ActionRequestEventArgs e)
        {
            AppsLogger.Log("_appState = " + _appState);
            {
                // Sends a null payload and skips CheckActiveApp, since this action closes the app.
                EventMediator.Trigger("EVENT_EXIT_APP", null);
            }

            _appState = "Action Close App.";

            string response = "[{\"result_code\":\"SUCCESS\"}]";

            e.Response = response;
            _sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response);
        }

        static void CheckActiveApp()
        {
            AppsLogger.Log("");
            // Relaunches only from Background or Unavailable; any other state returns without a
            // request.
            if (AppController.AppState.Background == AppController.GetAppState() || AppController.AppState.Unavailable == AppController.GetAppState())
            {
                AppsLogger.Log("Need active app by itself");
                // A launch request aimed at the app's own ID, with caller_id set to that same ID,
                // brings this app forward so the deep-link event can be seen.
                AppControl appControl = new AppControl
                {
                    ApplicationId = "com.quavilor.tv.store"
                };
                appControl.ExtraData.Add("caller_id", "com.quavilor.tv.store");
                AppControl.SendLaunchRequest(appControl);
            }
        }
    }
}
