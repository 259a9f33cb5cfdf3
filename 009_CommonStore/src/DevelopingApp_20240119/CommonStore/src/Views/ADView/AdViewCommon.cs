/*
 * Holds the names used to reach an external ad view library at runtime, together with the
 * reflection helpers that call into it. AdViewAssembly loads the DLL from a fixed path the first
 * time Instance is read, and it tries only once. ClassReflect resolves a type in that assembly and
 * then invokes methods and wires events on it by name. Every failure here is logged and not passed
 * on: a missing file, type, method, event or handler. AdViewException throws only so that the
 * local catch blocks take over. Callers therefore see null results or no effect instead of
 * exceptions.
 */
using System;
using System.IO;
using System.Reflection;

using Tizen.TV.Service.CommonStore;

namespace Tizen.TV.Service.AdViewBridge
{
    public class AdViewInfo
    {
        /// <summary>
        /// Existence is checked with File.Exists before Assembly.LoadFrom, so a missing file is
        /// logged and not thrown.
        /// </summary>
        public const string AdviewDllPath = "/opt/usr/apps/com.quavilor.tv.adplayer/shared/res/Tizen.TV.Service.AdView.dll";
        /// <summary>
        /// Full type names, including the namespace, as Assembly.GetType needs them.
        /// </summary>
        public const string AdViewFactoryClass = "Tizen.TV.Service.AdView.AdViewFactory";
        public const string AdViewClass = "Tizen.TV.Service.AdView.AdView";
    }

    public class AdViewFactoryInterface
    {
        /// <summary>
        /// A static method on the factory type, invoked with a null target.
        /// </summary>
        public const string CreateAdViewFunc = "CreateAdView";
    }

    /// <summary>
    /// GetMethod and GetEvent are called with the name only, so these must be public members of the
    /// external AdView. An overloaded name throws AmbiguousMatchException, which is caught and
    /// logged.
    /// </summary>
    public class AdViewInterface
    {
        public const string AdCampaignChangedEvent = "AdCampaignChangedEvent";
        public const string DisposeFunc = "Dispose";
        public const string ShowFunc = "Show";
        public const string HideFunc = "Hide";
        public const string ClickFunc = "Click";
        public const string SetViewStateFunc = "SetViewState";
        public const string SetAngleStateFunc = "SetAngleState";
        public const string SetVoiceGuideTextFunc = "SetVoiceGuideText";
    }

    internal class AdViewAssembly
    {
        private static Assembly instance;
        /// <summary>
        /// Set to true before the load is tried, so a failed load is never retried and instance
        /// stays null from then on.
        /// </summary>
        private static bool bInitialized = false;

        public static Assembly Instance
        {
            get
            {
                if (bInitialized)
                    return instance;
                AppsLogger.Log("AdViewAssembly Instance in");
                LoadDll();
                return instance;
            }
        }

        private static void LoadDll()
        {
            if (bInitialized) return;
            bInitialized = true;
            AppsLogger.Log("AdViewAssembly LoadDll() in");
            try
            {
                if (File.Exists(AdViewInfo.AdviewDllPath))
                {
                    instance = Assembly.LoadFrom(AdViewInfo.AdviewDllPath);
                }
                else
                {
                    AppsLogger.Log("No Found Ad View Dll File");
                }
            }
            catch (Exception exception)
            {
                AppsLogger.Log($"load { AdViewInfo.AdviewDllPath } exception: { exception }");
            }
        }

    }

    internal class ClassReflect
    {
        private Assembly assembly;
        private Type type;

        /// <summary>
        /// When the assembly or the type is missing, type stays null and no exception leaves the
        /// constructor. Later calls then stop at Validate.
        /// </summary>
        public ClassReflect(string className)
        {
            try
            {
                assembly = AdViewAssembly.Instance;
                if (assembly != null)
                {
                    type = assembly.GetType(className);
                    // Assembly.GetType returns null rather than throwing when the name is absent,
                    // hence this check.
                    if (type == null)
                    {
                        AdViewException.Throw("not found " + className + " infomation");
                    }
                    AppsLogger.Log("load class " + className + " success");
                }
            }
            catch (Exception exception)
            {
                AppsLogger.Log("load class " + className + " exception: " + exception.ToString());
            }
        }

        /// <summary>
        /// Pass null as obj for static methods and leave args null for methods with no parameters.
        /// The method's return value is returned, and it is null for void methods and for any
        /// failure, so the two cannot be told apart.
        /// </summary>
        public object Invoke(string func, object obj, object[] args = null)
        {
            AppsLogger.Log("invoke " + func);
            if (!Validate())
            {
                return null;
            }
            try
            {
                MethodInfo method = type.GetMethod(func);
                if (method == null)
                {
                    AdViewException.Throw("method " + func + " is null");
                }
                return method.Invoke(obj, args);
            }
            catch (Exception exception)
            {
                AppsLogger.Log($"invoke {func} exception: {exception}");
            }
            return null;
        }

        /// <summary>
        /// The default flags match private instance handlers such as AdView.notify. A public
        /// handler would need different flags.
        /// </summary>
        public void AddEventHandler(object obj, string eventName, object receiver, string handlerName, BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic)
        {
            if (!Validate())
            {
                return;
            }

            try
            {
                EventInfo eventInfo = type.GetEvent(eventName);
                if (eventInfo == null)
                {
                    AdViewException.Throw("get event " + eventName + " failed");
                }

                Type handlerType = eventInfo.EventHandlerType;

                MethodInfo method = receiver.GetType().GetMethod(handlerName, flags);
                if (method == null)
                {
                    AdViewException.Throw("get handler " + handlerName + " failed");
                }

                // The handler's signature must fit the event's delegate type; if it does not,
                // CreateDelegate throws and the failure is logged below.
                Delegate del = Delegate.CreateDelegate(handlerType, receiver, method);
                if (del == null)
                {
                    AdViewException.Throw("create delegate failed");

                }

                // A null obj for an instance event throws here, and that is logged as well.
                eventInfo.AddEventHandler(obj, del);
            }
            catch (Exception exception)
            {
                AppsLogger.Log($"event {eventName} add handler {handlerName} exception: {exception}");
            }
        }

        public void RemoveEventHandler(object obj, string eventName, object receiver, string handlerName, BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic)
        {
            if (!Validate())
            {
                return;
            }

            try
            {
                EventInfo eventInfo = type.GetEvent(eventName);
                if (eventInfo == null)
                {
                    AdViewException.Throw("get event " + eventName + " failed");
                }

                Type handlerType = eventInfo.EventHandlerType;

                MethodInfo method = receiver.GetType().GetMethod(handlerName, flags);
                if (method == null)
                {
                    AdViewException.Throw("get handler " + handlerName + " failed");
                }

                // Built the same way as in AddEventHandler so that delegate equality matches the
                // handler added there.
                Delegate del = Delegate.CreateDelegate(handlerType, receiver, method);
                if (del == null)
                {
                    AdViewException.Throw("create delegate failed");
                }

                eventInfo.RemoveEventHandler(obj, del);
            }
            catch (Exception exception)
            {
                AppsLogger.Log($"event {eventName} remove handler {handlerName} exception: {exception}");
            }
        }

        /// <summary>
        /// Both the assembly and the type must have loaded before any lookup on type is made.
        /// </summary>
        private bool Validate()
        {
            if (assembly == null)
            {
                AppsLogger.Log("assembly is null");
                return false;
            }

            if (type == null)
            {
                AppsLogger.Log("type is null");
                return false;
            }
            return true;
        }
    }

    internal class AdViewException
    {
        public static void Throw(string exception)
        {
            // A plain Exception carrying only the message text.
            throw new Exception(exception);
        }
    }
}
