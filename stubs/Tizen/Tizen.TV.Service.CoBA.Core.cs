// Stand-in for the platform library `Tizen.TV.Service.CoBA.Core` (CoBA): the service command registry that the
// home program's widgets register with and that other parts invoke, and the package paths. In memory.
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public interface IHandleService
    {
        void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback);
    }

    /// <summary>Commands registered by widgets; InvokeService hands a command to its widget on the main loop.</summary>
    public class ServiceManager : Singleton<ServiceManager>
    {
        public delegate void ReplyCallback(Dictionary<string, string> reply);

        private readonly Dictionary<string, IHandleService> commands = new Dictionary<string, IHandleService>();

        public void RegisterCommand(string command, string doxygen, IHandleService handler)
        {
            lock (commands)
            {
                commands[command] = handler;
            }
        }

        public void UnregisterCommand(object command)
        {
            lock (commands)
            {
                commands.Remove(command as string ?? "");
            }
        }

        public bool IsServiceReady(string command)
        {
            lock (commands)
            {
                return commands.ContainsKey(command);
            }
        }

        public void InvokeService(string command, Dictionary<string, string> values, ReplyCallback callback = null)
        {
            IHandleService handler;
            lock (commands)
            {
                commands.TryGetValue(command, out handler);
            }
            if (handler == null)
            {
                Platform.Log("E", "CoBA", "no service for command " + command, "", "", 0);
                return;
            }
            Platform.Post(() => handler.OnCommand(command, values ?? new Dictionary<string, string>(), callback));
        }
    }

    /// <summary>Installed packages: a package's folder is the running program's folder (GUIDE.md).</summary>
    public class PackageManagerAgent : Singleton<PackageManagerAgent>
    {
        public string Path(string packageId) => AppContext.BaseDirectory.TrimEnd('/', '\\');
    }

    /// <summary>A CoBA component of the home program: a class id and an instance id.</summary>
    public class Component
    {
        /// <summary>The id of a component instance: "classId/instanceId".</summary>
        public static string ComponentID(string classId, string instanceId) => classId + "/" + instanceId;
    }
}
