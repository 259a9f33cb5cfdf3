// Stand-in for the platform API `Tizen.TV.Service.ViewPlugin` (the home program's view plug-ins): the base class
// of a view plug-in, its factory interface and the registry (version manager) that the home fills from a plug-in
// DLL's factory and creates views from by class id. In memory; written from the callers in this repo.
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin
{
    public delegate ViewPluginBase DelegateFork(ViewPluginBase parent, string instanceId);

    public interface IViewPluginFactory
    {
        bool GetViewPlugin(ref ViewPluginVersionManager vvm);
    }

    public class ViewPluginAgent
    {
        public ViewPluginAgent(DelegateFork fork, int version)
        {
            Fork = fork;
            Version = version;
        }

        public DelegateFork Fork { get; }
        public int Version { get; }
    }

    /// <summary>View plug-in classes by class id; Create makes a view plug-in of a class.</summary>
    public class ViewPluginVersionManager
    {
        private readonly Dictionary<string, ViewPluginAgent> agents = new Dictionary<string, ViewPluginAgent>();

        public bool Add(string classId, ViewPluginAgent agent, string doxygen = null)
        {
            if (classId == null || agent == null || (agents.TryGetValue(classId, out var old) && old.Version >= agent.Version))
            {
                return false;
            }
            agents[classId] = agent;
            return true;
        }

        public ViewPluginBase Create(string classId, ViewPluginBase parent, string instanceId)
            => classId != null && agents.TryGetValue(classId, out var a) ? a.Fork(parent, instanceId) : null;
    }

    /// <summary>A view plug-in: draws an entity (a component's current element, UIJson) into its FluxView.</summary>
    public abstract class ViewPluginBase
    {
        protected ViewPluginBase(ViewPluginBase parent, string classId, string instanceId)
        {
            ParentPlugin = parent;
            ClassID = classId;
            InstanceID = instanceId;
        }

        public ViewPluginBase ParentPlugin { get; }
        public string ClassID { get; }
        public string InstanceID { get; }
        public FluxView MyFluxView { get; private set; }
        public bool Focused { get; private set; }
        /// <summary>Portrait screen (the setting memory/display_rotator/orientation).</summary>
        public bool PortraitMode => string.Equals(Platform.Get("memory/display_rotator/orientation", ""), "Portrait", global::System.StringComparison.OrdinalIgnoreCase);

        public virtual string Doxygen() => "";

        public virtual void Create(FluxView myView, Entity entity)
        {
            MyFluxView = myView;
        }

        public virtual void Update(Entity entity) { }
        public virtual void Show() { MyFluxView?.Show(); }
        public virtual void Hide() { MyFluxView?.Hide(); }

        public virtual void Destroy()
        {
            MyFluxView = null;
        }

        public virtual void OnFocused(bool notifyEvent = true)
        {
            Focused = true;
        }

        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            Focused = false;
        }

        public virtual void OnSelected() { }
        public virtual void UpdateDummyResource(bool isDummy) { }
        public virtual UnitSize UnfocusedUnitSize() => MyFluxView?.UnitSize;

        /// <summary>"member:line" of the caller, for logs.</summary>
        protected static string FuncAndLine([global::System.Runtime.CompilerServices.CallerMemberName] string member = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0) => member + ":" + line;
    }

    /// <summary>The view-plug-in SDK's package manager: the same package folders as CoBA's.</summary>
    public class PackageManagerAgent : Tizen.TV.Service.CoBA.Core.PackageManagerAgent
    {
    }

    public static class EntityUtil
    {
    }
}
