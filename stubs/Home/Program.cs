// Stand-in for the TV's home program (platform): the shortest code that loads the Apps-tab parts the way the home
// does and drives them with the commands of the program loop. It loads AppsCommon.dll and the Apps-tab widget from
// the store's shared/res (this program's folder), creates the widget's start class and calls its Load(), which
// registers its service commands. Other apps invoke a service command through a message:
//   message <COMMAND> key=value ...   ->  ServiceManager.InvokeService(COMMAND, {key: value}), reply printed as
//   "reply <COMMAND> key=value ...".
// It gets the component classes (CompAppsTab.dll) and the view plug-ins (AppsTabViewPluginTile.dll) from their
// factories, runs the tab component "d/apps.tab" and draws its rows: each tile by the view plug-in its UIJson "type"
// names. Keys move the focus (the tab title, then the tiles row by row); Return selects; LongReturn (a long press of
// OK) opens the tile's long-press menu; XF86Home hides or shows the home. The home's state is in vconf
// (memory/eden/current_tab: `set memory/eden/current_tab d/apps.tab` switches to the Apps tab).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Applications.Messages;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.System;
using Component = Tizen.TV.Service.CoBA.Core.Component;
using View = Tizen.NUI.BaseComponents.View;

namespace Home
{
    public class HomeApp : FluxApplication
    {
        private static readonly string[] Commands = { "AppsTabMessageBoxPopupInfo", "AppsTabBRPinPopupInfo", "AppsTabPinPopupInfo" };
        private readonly List<MessagePort> ports = new List<MessagePort>();

        private static Assembly Load(string dll)
        {
            string path = Tizen.TV.Service.CoBA.Core.PackageManagerAgent.GetInstance().Path("com.quavilor.tv.store") + "/shared/res/" + dll;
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

            ComponentVersionManager cvm = new ComponentVersionManager();
            Create<IComponentFactory>("CompAppsTab.dll").GetComponents(ref cvm);
            // The view plug-ins run in the home's presentation process: their own copy of AppsCommon (its own singletons).
            var presentation = new PresentationProcess();
            var factory = presentation.LoadFromAssemblyName(new AssemblyName("AppsTabViewPluginTile")).GetTypes().First(t => typeof(IViewPluginFactory).IsAssignableFrom(t));
            ((IViewPluginFactory)Activator.CreateInstance(factory)).GetViewPlugin(ref vvm);
            Vconf.SetInt("memory/volt/firstscreen_state", 1);
            Vconf.SetString("memory/eden/show_status", "full");
            Vconf.SetString("memory/eden/current_page", "d/media.category");
            tab = ComponentVersionManager.Create("d/apps.tab/0", null);
            Component.Updated += c => Draw();
            // A reloaded row gets new tile views (a failed update's progress goes with the old one).
            Component.Reloaded += c =>
            {
                foreach (var t in tiles.Keys.Where(t => t.Parent == c || t.Parent?.Parent == c).ToList())
                {
                    tiles[t].Plugin.Destroy();
                    tiles.Remove(t);
                }
            };
            Vconf.NotifyKeyChanged("memory/eden/current_tab", (n, d) =>
            {
                BPIFactory.GetInstance().SendEvent(AppsTabShown ? BPIEvent.Show : BPIEvent.Hide);
                Draw();
            }, IntPtr.Zero);
            Window.Instance.KeyEvent += (s, e) => { if (e.Key.State == Key.StateType.Down) OnKey(e.Key.KeyPressedName); };
            Window.Instance.Add(screen);
            tab.Run();
            Draw();
        }

        private readonly View screen = new View { Name = "home" };
        private ViewPluginVersionManager vvm = new ViewPluginVersionManager();
        private readonly Dictionary<Component, (FluxView View, ViewPluginBase Plugin)> tiles = new Dictionary<Component, (FluxView, ViewPluginBase)>();
        private readonly List<List<Component>> rows = new List<List<Component>>();
        private Component tab;
        private TextBox tabTitle;
        private View menu;
        private int row = -1, col;

        private static bool AppsTabShown => Vconf.GetString("memory/eden/current_tab") == "d/apps.tab" && Vconf.GetString("memory/eden/show_status") == "full";

        private static T Create<T>(string dll) => (T)Activator.CreateInstance(Load(dll).GetTypes().First(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract));

        /// <summary>Draws the tab title and, while the Apps tab is shown, its rows: a title per category and a view
        /// plug-in per tile (kept while its component lives, updated with its element).</summary>
        private void Draw()
        {
            foreach (var v in screen.Children.ToList())
            {
                screen.Remove(v);
            }
            tabTitle = new TextBox { Name = "tab", Text = Title(tab), Focusable = true };
            screen.Add(tabTitle);
            rows.Clear();
            var alive = new HashSet<Component>();
            foreach (var category in AppsTabShown ? tab.Children : new List<Component>())
            {
                foreach (var layer in category.Children)
                {
                    if (!string.IsNullOrEmpty(Title(layer)))
                    {
                        screen.Add(new TextBox { Name = "row", Text = Title(layer) });
                    }
                    var line = new View { Name = layer.InstanceID };
                    var list = new List<Component>();
                    foreach (var tile in layer.Children.Where(t => t.Visible && t.CurrentElement?.UIJson != null))
                    {
                        if (!tiles.TryGetValue(tile, out var drawn))
                        {
                            var plugin = vvm.Create(JObjectType(tile), null, tile.InstanceID);
                            if (plugin == null)
                            {
                                continue;
                            }
                            drawn = (new FluxView { Name = tile.InstanceID, Focusable = true }, plugin);
                            plugin.Create(drawn.View, tile);
                            tiles[tile] = drawn;
                        }
                        else
                        {
                            drawn.Plugin.Update(tile);
                        }
                        alive.Add(tile);
                        line.Add(drawn.View);
                        list.Add(tile);
                    }
                    if (list.Count > 0)
                    {
                        screen.Add(line);
                        rows.Add(list);
                    }
                }
            }
            foreach (var gone in tiles.Keys.Where(t => !alive.Contains(t)).ToList())
            {
                tiles[gone].Plugin.Destroy();
                tiles.Remove(gone);
            }
            row = Math.Min(row, rows.Count - 1);
            col = row < 0 ? 0 : Math.Min(col, rows[row].Count - 1);
            var current = FocusManager.Instance.GetCurrentFocusView();
            if (menu == null && (current == null || !current.IsOnWindow || IsOurs(current)))
            {
                Focus(false);
            }
        }

        private static string Title(Component c) => Newtonsoft.Json.Linq.JObject.Parse(c.CurrentElement?.UIJson ?? "{}")["title"]?.ToString();

        private static string JObjectType(Component c) => Newtonsoft.Json.Linq.JObject.Parse(c.CurrentElement.UIJson)["type"]?.ToString();

        private Component Focused => row >= 0 && row < rows.Count ? rows[row][col] : null;

        private void Focus(bool moved = true)
        {
            var tile = Focused;
            FocusManager.Instance.SetCurrentFocusView(tile != null ? tiles[tile].View : tabTitle);
            if (tile != null && moved)
            {
                tiles[tile].Plugin.OnFocused();
                (tile.Parent as Component)?.OnChildEvent(ChildEvent.FocusGained, tile);
            }
        }

        private void OnKey(string key)
        {
            var current = FocusManager.Instance.GetCurrentFocusView();
            if (current != null && current.IsOnWindow && !IsOurs(current))
            {
                return;
            }
            if (menu != null)
            {
                OnMenuKey(key);
                return;
            }
            var tile = Focused;
            if (tile != null && key != "Return" && key != "LongReturn")
            {
                tiles[tile].Plugin.OnUnfocused();
            }
            switch (key)
            {
                case "Up":
                    row = Math.Max(-1, row - 1);
                    break;
                case "Down":
                    row = Math.Min(rows.Count - 1, row + 1);
                    break;
                case "Left":
                    col = Math.Max(0, col - 1);
                    break;
                case "Right":
                    col = row < 0 ? 0 : Math.Min(rows[row].Count - 1, col + 1);
                    break;
                case "Return":
                    if (tile == null)
                    {
                        tab.OnSelected(tab.CurrentElement);
                        return;
                    }
                    tiles[tile].Plugin.OnSelected();
                    tile.OnSelected(tile.CurrentElement);
                    return;
                case "LongReturn":
                    ShowMenu(tile?.CurrentElement?.Menu);
                    return;
                case "XF86Home":
                    Vconf.SetString("memory/eden/show_status", Vconf.GetString("memory/eden/show_status") == "full" ? "hide" : "full");
                    BPIFactory.GetInstance().SendEvent(AppsTabShown ? BPIEvent.Show : BPIEvent.Hide);
                    Draw();
                    return;
            }
            col = row < 0 ? 0 : Math.Min(col, rows[row].Count - 1);
            Focus();
        }

        private bool IsOurs(View v)
        {
            for (; v != null; v = v.Parent)
            {
                if (v == screen || v == menu)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The long-press menu: its items' titles, the disabled ones marked; Return selects, Back closes.</summary>
        private void ShowMenu(List<MenuItem> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            menu = new View { Name = "menu" };
            foreach (var item in items)
            {
                item.Update();
                menu.Add(new TextBox { Text = item.Title + (item.Enable ? "" : " (disabled)"), Focusable = true });
            }
            menuItems = items;
            Window.Instance.Add(menu);
            FocusManager.Instance.SetCurrentFocusView(menu.Children[0]);
        }

        private List<MenuItem> menuItems;

        private void OnMenuKey(string key)
        {
            int i = menu.Children.IndexOf(FocusManager.Instance.GetCurrentFocusView());
            switch (key)
            {
                case "Up":
                case "Down":
                    i = Math.Max(0, Math.Min(menu.Children.Count - 1, i + (key == "Up" ? -1 : 1)));
                    FocusManager.Instance.SetCurrentFocusView(menu.Children[i]);
                    return;
                case "Return":
                case "XF86Back":
                    menu.Unparent();
                    menu = null;
                    Focus();
                    if (key == "Return")
                    {
                        menuItems[i].OnSelected();
                    }
                    return;
            }
        }

        private class PresentationProcess : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
                => name.Name == "AppsCommon" || name.Name == "AppsTabViewPluginTile" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }

        public static void Main(string[] args)
        {
            new HomeApp().Run(args);
        }
    }
}
