// Stand-in for the platform API `Tizen.TV.Service.SAFSdk`: the plug-in bases and the plug-in factories. A
// plug-in asked for by name is found through the name-to-DLL map under "plugins" in settings.json (the
// platform's plug-in registry); its DLL is loaded from the running program's folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.SAFSdk
{
    public delegate void UIPlugInEventHandler(object sender, object data);

    public interface IUIPlugInBase
    {
        void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null);
        void Show(object viewinfo = null);
        void Hide(object viewinfo = null);
    }

    public interface IUtilityPlugInBase
    {
        object CallAPI(string methodName, params object[] args);
    }

    public abstract class UIPlugIn : IUIPlugInBase
    {
        public virtual void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null) { }
        public virtual void Show(object viewinfo = null) { }
        public virtual void Hide(object viewinfo = null) { }
        public virtual void Render(object viewinfo = null) { }
        public virtual void SetFocus(object viewinfo = null) { }
        public virtual void Destroy(object viewinfo = null) { }
        public virtual void Active(object viewinfo = null) { }
        public virtual void Deactive(object viewinfo = null) { }
        public virtual void Resume(object viewinfo = null) { }
        public virtual void Pause(object viewinfo = null) { }
        public virtual void SetData(object mdata) { }
        public virtual object GetData() => null;
    }

    /// <summary>A utility plug-in: CallAPI("Method", args) calls its public method of that name.</summary>
    public abstract class UtilityPlugIn : IUtilityPlugInBase
    {
        public virtual object CallAPI(string methodName, params object[] args)
        {
            args ??= new object[0];
            var method = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == methodName && m.DeclaringType != typeof(UtilityPlugIn))
                .FirstOrDefault(m => m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue));
            if (method == null)
            {
                throw new MissingMethodException(GetType().Name, methodName);
            }
            var parameters = method.GetParameters();
            var full = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                full[i] = i < args.Length ? args[i] : parameters[i].DefaultValue;
            }
            try
            {
                return method.Invoke(this, full);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
        }
    }

    internal static class PlugInLoader
    {
        /// <summary>Creates the plug-in class of type T in the DLL that the registry names for `name`.</summary>
        internal static T Create<T>(string name) where T : class
        {
            if (!Platform.Plugins.TryGetValue(name, out var dll))
            {
                Platform.Log("E", "SAFSdk", "no plug-in registered as " + name, "", "", 0);
                return null;
            }
            // "File.dll" or "File.dll:Namespace.Class" when one DLL holds several plug-ins.
            string className = dll.Contains(':') ? dll.Substring(dll.IndexOf(':') + 1) : null;
            dll = className != null ? dll.Substring(0, dll.IndexOf(':')) : dll;
            string path = Path.Combine(AppContext.BaseDirectory, dll);
            if (!File.Exists(path))
            {
                Platform.Log("E", "SAFSdk", "plug-in file not found: " + path, "", "", 0);
                return null;
            }
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == Path.GetFileNameWithoutExtension(dll))
                ?? global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
            var type = assembly.GetTypes().FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && (className == null || t.FullName == className));
            return type == null ? null : (T)Activator.CreateInstance(type, true);
        }
    }

    public class UIPlugInFactory
    {
        public static UIPlugInFactory Instance { get; } = new UIPlugInFactory();
        public UIPlugIn CreateUIPlugIn(string name) => PlugInLoader.Create<UIPlugIn>(name);
    }

    public class UtilityPlugInFactory
    {
        public static UtilityPlugInFactory Instance { get; } = new UtilityPlugInFactory();
        public IUtilityPlugInBase CreateUtilityPlugIn(string name) => PlugInLoader.Create<UtilityPlugIn>(name);
    }
}
