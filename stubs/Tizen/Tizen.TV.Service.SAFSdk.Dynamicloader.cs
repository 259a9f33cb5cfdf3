// Stand-in for the platform API `Tizen.TV.Service.SAFSdk.Dynamicloader`: loads a plug-in class from a DLL. A
// device path is tried first, then the file of the same name in the running program's folder.
using System;
using System.IO;
using System.Linq;

namespace Tizen.TV.Service.SAFSdk.Dynamicloader
{
    public static class SAFDynamicLoader
    {
        public static object CreateInstance(string dllPath, string className)
        {
            string path = File.Exists(dllPath) ? dllPath : Path.Combine(AppContext.BaseDirectory, Path.GetFileName(dllPath));
            if (!File.Exists(path))
            {
                return null;
            }
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == Path.GetFileNameWithoutExtension(path))
                ?? global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
            var type = assembly.GetType(className);
            return type == null ? null : Activator.CreateInstance(type, true);
        }
    }
}
