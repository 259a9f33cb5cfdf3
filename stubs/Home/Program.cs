// Stand-in for the TV's home program (platform): the shortest code that loads the Apps-tab parts the way the home
// does and drives them with the commands of the program loop. It loads AppsCommon.dll and the Apps-tab widget from
// the store's shared/res (this program's folder), creates the widget's start class and calls its Load(), which
// registers its service commands. Other apps invoke a service command through a message:
//   message <COMMAND> key=value ...   ->  ServiceManager.InvokeService(COMMAND, {key: value}), reply printed as
//   "reply <COMMAND> key=value ...".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Applications.Messages;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Home
{
    public class HomeApp : FluxApplication
    {
        private static readonly string[] Commands = { "AppsTabMessageBoxPopupInfo", "AppsTabBRPinPopupInfo", "AppsTabPinPopupInfo" };
        private readonly List<MessagePort> ports = new List<MessagePort>();

        private static Assembly Load(string dll)
        {
            string path = PackageManagerAgent.GetInstance().Path("com.quavilor.tv.store") + "/shared/res/" + dll;
            if (!File.Exists(path))
            {
                path = Path.Combine(AppContext.BaseDirectory, dll);
            }
            return AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Load("AppsCommon.dll");
            Type widget = Load("AppsTabWidget.dll").GetType("Tizen.TV.Service.AppsTab.Widget.AppsTabWidget");
            object instance = typeof(Singleton<>).MakeGenericType(widget).GetMethod("GetInstance").Invoke(null, null);
            widget.GetMethod("Load").Invoke(instance, null);

            foreach (string command in Commands)
            {
                var port = new MessagePort(command, false);
                port.MessageReceived += (s, e) =>
                {
                    var values = e.Message.Keys.ToDictionary(k => k, k => e.Message.GetItem(k)?.ToString());
                    ServiceManager.GetInstance().InvokeService(command, values, reply =>
                        Console.WriteLine("reply " + command + " " + string.Join(" ", reply.Select(kv => kv.Key + "=" + System.Text.RegularExpressions.Regex.Replace(kv.Value ?? "", @"\s*\n\s*", "")))));
                };
                port.Listen();
                ports.Add(port);
            }
        }

        public static void Main(string[] args)
        {
            new HomeApp().Run(args);
        }
    }
}
