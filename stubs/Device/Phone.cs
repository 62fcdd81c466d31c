// The phone: launches the app's Android head on the Android stand-in, shows its screen as text and
// acts as the user (taps, typing, back) and as the device (NFC tags, QR codes, GPS, photos).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using ZXing.Net.Mobile.Forms;
using Application = Xamarin.Forms.Application;
using XMap = Xamarin.Forms.Maps.Map;
using Switch = Xamarin.Forms.Switch;

namespace GalteVio.Device
{
    public class Phone
    {
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static int hooked;
        int toastMark, uriMark, crashMark;
        string startedDir;
        object transitionMark;

        /// <summary>dataDir is the app's data folder on this phone (Application.Properties, pictures);
        /// null keeps the default, a folder in the temp directory that lasts between runs.</summary>
        public Phone(string dataDir = null)
        {
            if (dataDir != null) PhoneState.DataDir = dataDir;
        }

        /// <summary>Launches the app (its MainLauncher activity) and waits until it is idle.</summary>
        public void Start()
        {
            Directory.CreateDirectory(PhoneState.DataDir);
            DeviceState.DeviceName = DeviceState.DeviceName ?? "Android Phone";
            DeviceState.AppVersion = DeviceState.AppVersion ?? "1.0";
            DeviceState.AppBuild = DeviceState.AppBuild ?? "1";
            DeviceState.PackageName = DeviceState.PackageName ?? "com.galtevio";
            DeviceState.ScreenWidth = PhoneState.WidthPixels;
            DeviceState.ScreenHeight = PhoneState.HeightPixels;
            DeviceState.ScreenDensity = PhoneState.Density;
            if (Interlocked.Exchange(ref hooked, 1) == 0)
            {
                DeviceState.Opened += uri => { lock (PhoneState.OpenedUris) PhoneState.OpenedUris.Add(uri); };
                ToastExtensions.ToastShown += text => { lock (PhoneState.Toasts) PhoneState.Toasts.Add(text); };
                DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
                _ = new TaskWatch();   // listens until the process ends
            }
            var next = PhoneState.DataDir;
            if (PhoneState.Activities.Count > 0)
            {
                // A second start in the same process restarts the app: its screens close first,
                // and it saves its properties into its own data folder, not the next one.
                PhoneState.DataDir = startedDir ?? next;
                PopupNavigation.Instance.PopAllAsync();
                MainThread.Invoke(() => { PhoneState.Activities.ForEach(a => a.Finish()); return 0; });
                WaitIdle();
                PhoneState.DataDir = next;
            }
            startedDir = next;
            // The phone's language setting, which the app's "System" language follows.
            MainThread.Invoke(() => { CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US"); return 0; });
            lock (PhoneState.Dialogs) PhoneState.Dialogs.Clear();
            toastMark = PhoneState.Toasts.Count; uriMark = PhoneState.OpenedUris.Count; crashMark = PhoneState.Crashes.Count;
            var launcher = typeof(GalteVio.Droid.MainActivity).Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            // A launch is a new app process: the NFC reader and the messaging center keep no handlers of an earlier run.
            Plugin.NFC.NfcDevice.Reset();
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            PhoneState.Launch(launcher);
            WaitIdle();
        }

        /// <summary>Waits until no web request is open, no task the app queued on the thread pool
        /// is left to run, and the main thread has been quiet for quietMs; false if that does not
        /// happen within timeoutMs.</summary>
        public bool WaitIdle(int quietMs = 300, int timeoutMs = 20000)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                MainThread.Invoke(() => { if (Root() is Page top) Platform.Current?.Attach(top); return 0; });
                if (!MainThread.WaitIdle(quietMs, (int)Math.Max(1, timeoutMs - clock.ElapsedMilliseconds))) return false;
                if (HttpWatch.Open == 0 && TaskWatch.Open == 0) return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>Waits until the screen shows text; false after timeoutMs.</summary>
        public bool WaitFor(string text, int timeoutMs = 20000)
        {
            var clock = Stopwatch.StartNew();
            while (!Screen().Contains(text))
            {
                if (clock.ElapsedMilliseconds > timeoutMs) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>The page in front: the top popup, else the top modal page, else the main page,
        /// followed down to the page its navigation shows.</summary>
        public Page TopPage => MainThread.Invoke(() => Shown(Root()));

        Page Root() => PopupNavigation.Instance.PopupStack.LastOrDefault() ?? (Page)Platform.Current?.ModalStack.LastOrDefault() ?? Application.Current?.MainPage;

        static Page Shown(Page page)
        {
            while (true)
            {
                if (page is IPageContainer<Page> container && container.CurrentPage != null) page = container.CurrentPage;
                else if (page is FlyoutPage flyout) page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else return page;
            }
        }

        /// <summary>Runs one command line and returns what the phone then shows (or what went wrong).
        /// Commands: tap NAME|TEXT|LINE (as shown), type NAME TEXT, nfc HEX, qr TEXT, gps LAT LNG, photo FILE,
        /// answer BUTTON, back, screen.</summary>
        public string Run(string command)
        {
            var line = command.Trim();
            var verb = line.Split(' ')[0].ToLowerInvariant();
            var arg = line.Length > verb.Length ? line.Substring(verb.Length).Trim() : "";
            if (verb == "screen") return Screen();
            if (PhoneState.Activities.Count == 0 && verb != "gps" && verb != "photo") return "? app closed";
            lock (PhoneState.Toasts) toastMark = PhoneState.Toasts.Count;
            lock (PhoneState.OpenedUris) uriMark = PhoneState.OpenedUris.Count;
            lock (PhoneState.Crashes) crashMark = PhoneState.Crashes.Count;
            transitionMark = MainThread.Invoke(() => Transition()?.LastTransaction);
            string error;
            switch (verb)
            {
                case "tap": error = MainThread.Invoke(() => Tap(arg)); break;
                case "type": error = MainThread.Invoke(() => Type(arg)); break;
                case "answer": error = MainThread.Invoke(() => Answer(arg)); break;
                case "back": error = MainThread.Invoke(Back); break;
                case "nfc": error = Nfc(arg); break;
                case "qr": error = MainThread.Invoke(() => Qr(arg)); break;
                case "gps": error = Gps(arg); break;
                case "photo": error = Photo(arg); break;
                default: error = "unknown command: " + verb; break;
            }
            if (error != null) return "? " + error;
            WaitIdle();
            return Screen();
        }

        // ---- the screen ----

        sealed class Node
        {
            public Element Element;
            public Node Parent;
            public string Name, Text, Line;
            public bool InItem;
            public object Item;
            public Element Owner;
            public Cell Cell;
            public Marker Marker;
            public GoogleMap Map;
        }

        /// <summary>The screen as text: the page shown, its visible controls one a line (kind#name
        /// text), list items as "* texts", then open dialogs, and the toasts, opened links,
        /// page transition and crashes since the last command.</summary>
        public string Screen() => MainThread.Invoke(() =>
        {
            var lines = new List<string>();
            var root = PhoneState.Activities.Count == 0 ? null : Root();
            if (root == null) lines.Add("(app closed)");
            if (root != null)
            {
                Platform.Current?.Attach(root);
                var page = Shown(root);
                var where = PopupNavigation.Instance.PopupStack.Count > 0 ? "popup " : Platform.Current?.ModalStack.Count > 0 ? "modal " : "";
                lines.Add($"== {where}{page.GetType().Name}" + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\""));
                lines.AddRange(Walk(page).Where(n => n.Line != null && !n.InItem).Select(n => n.Line));
            }
            lock (PhoneState.Dialogs)
                foreach (var d in PhoneState.Dialogs)
                {
                    if (d is AlertArguments a) lines.Add($"alert: {a.Title} | {a.Message}" + Buttons(a.Accept, a.Cancel));
                    if (d is ActionSheetArguments s) lines.Add($"sheet: {s.Title}" + Buttons(s.Buttons.Concat(new[] { s.Destruction, s.Cancel }).ToArray()));
                }
            lock (PhoneState.Toasts) lines.AddRange(PhoneState.Toasts.Skip(toastMark).Select(t => "toast: " + t));
            lock (PhoneState.OpenedUris) lines.AddRange(PhoneState.OpenedUris.Skip(uriMark).Select(u => "opened: " + u));
            var nav = root == null ? null : Transition();
            if (nav?.LastTransaction != null && nav.LastTransaction != transitionMark && nav.LastTransaction.Animations.Any(id => id != 0))
                lines.Add($"transition: {(nav.LastWasPush ? "push" : "pop")} " + string.Join(" ", nav.LastTransaction.Animations.Select(id => Android.Content.Res.Resources.NameOf(id)?.Substring(5) ?? "-")));
            lock (PhoneState.Crashes) lines.AddRange(PhoneState.Crashes.Skip(crashMark).Select(e => $"crash: {e.GetType().Name}: {e.Message}"));
            return string.Join("\n", lines);
        });

        static string Buttons(params string[] buttons) => string.Concat(buttons.Where(b => b != null).Select(b => $" [{b}]"));

        /// <summary>The renderer of the navigation page shown under any popups.</summary>
        static NavigationPageRenderer Transition()
        {
            for (var p = Platform.Current?.TopPage; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
                if (p is NavigationPage n) return Platform.GetRenderer(n) as NavigationPageRenderer;
            return null;
        }

        List<Node> Walk(Page page)
        {
            var nodes = new List<Node>();
            var names = new Dictionary<object, string>();
            Visit(page, null, nodes, names);
            foreach (var item in page.ToolbarItems)
                nodes.Add(new Node { Element = item, Text = item.Text, Line = $"toolbar [{item.Text}]" });
            // Controls that can be told apart by nothing else get a handle: @1, @2, ...
            var handle = 0;
            foreach (var n in nodes.Where(n => n.Name == null && string.IsNullOrEmpty(n.Text) && (n.Element is Button || n.Element is ImageButton
                || n.Element is Image i && (i.GestureRecognizers.Count > 0 || TouchEffect.GetCommand(i) != null))))
            {
                n.Name = "@" + ++handle;
                Describe(n);
            }
            return nodes;
        }

        void Visit(Element e, Node parent, List<Node> nodes, Dictionary<object, string> names)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            if (NameScope.GetNameScope(e) is NameScope scope)
                foreach (var pair in (Dictionary<string, object>)typeof(NameScope).GetField("_names", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scope))
                    names[pair.Value] = pair.Key;
            // Pages and views built in code keep their parts in fields.
            for (var t = e.GetType(); t != null && t.Assembly != typeof(Element).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(f.FieldType) && !f.Name.Contains("<") && f.GetValue(e) is Element part && !names.ContainsKey(part))
                        names[part] = f.Name;
            var node = new Node { Element = e, Parent = parent, InItem = parent != null && (parent.InItem || parent.Item != null) };
            names.TryGetValue(e, out node.Name);
            Describe(node);
            nodes.Add(node);
            switch (e)
            {
                case ListView list:
                    if (list.Header is View header) Visit(header, node, nodes, names);
                    var cells = (IEnumerable<Cell>)((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    var groups = list.IsGroupingEnabled ? cells.Select((c, g) => ((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGroup(g)).ToList() : null;
                    foreach (var cell in groups == null ? cells : groups.SelectMany(g => g))
                        Item(cell, cell.BindingContext, list, node, nodes, names, (cell as ViewCell)?.View, (cell as TextCell) is TextCell t ? t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " | " + t.Detail) : null);
                    break;
                case ItemsView items:
                    var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                    if (items is StructuredItemsView s && s.Header is View h) Visit(h, node, nodes, names);
                    if (source.Count == 0 && items.EmptyView != null)
                    {
                        if (items.EmptyView is View empty) Visit(empty, node, nodes, names);
                        else nodes.Add(new Node { Element = e, Parent = node, Text = items.EmptyView.ToString(), Line = "  (" + items.EmptyView + ")" });
                    }
                    var views = itemViews.GetOrCreateValue(items);
                    foreach (var item in source)
                    {
                        if (!views.TryGetValue(item, out var view) && items.ItemTemplate != null)
                        {
                            var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                            view = (View)template.CreateContent();
                            view.BindingContext = item;
                            view.Parent = items;
                            views[item] = view;
                        }
                        Item(null, item, items, node, nodes, names, view, view == null ? item?.ToString() : null);
                    }
                    break;
                case SwipeView swipe:
                    // The swipe items are shown after the content, as if swiped open.
                    foreach (var child in ((IElementController)e).LogicalChildren.Concat(new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems }.SelectMany(i => i).OfType<Element>()).ToList())
                        Visit(child, node, nodes, names);
                    break;
                case XMap map when Platform.GetRenderer(map) is Xamarin.Forms.Maps.Android.MapRenderer renderer:
                    foreach (var marker in renderer.NativeMap.Markers)
                    {
                        var info = renderer.NativeMap.ShowInfoWindow(marker) is Android.Views.ViewGroup window
                            ? string.Join(" | ", window.Children.OfType<Android.Widget.TextView>().Select(v => v.Text)) : marker.Title;
                        nodes.Add(new Node { Element = e, Parent = node, Text = marker.Title, Marker = marker, Map = renderer.NativeMap, Line = $"  pin {marker.Title} ({marker.Position.Latitude}, {marker.Position.Longitude}) info: {info}" });
                    }
                    break;
                default:
                    foreach (var child in ((IElementController)e).LogicalChildren.ToList()) Visit(child, node, nodes, names);
                    break;
            }
        }

        /// <summary>One list item: its view's texts on one line, tappable as the item.</summary>
        void Item(Cell cell, object item, Element owner, Node parent, List<Node> nodes, Dictionary<object, string> names, View view, string text)
        {
            var node = new Node { Element = (Element)cell ?? view ?? owner, Parent = parent, InItem = parent.InItem || parent.Item != null, Item = item ?? new object(), Owner = owner, Cell = cell, Text = text };
            nodes.Add(node);
            var first = nodes.Count;
            if (view != null)
            {
                Platform.Current?.Attach(view);
                Visit(view, node, nodes, names);
                text = string.Join(" | ", nodes.Skip(first).Where(n => n.Line != null).Select(n => Short(n)));
            }
            node.Text = node.Text ?? text;
            node.Line = "  * " + text;
        }

        static string Short(Node n) => n.Element is CheckBox cb ? (cb.IsChecked ? "[x]" : "[ ]") : n.Element is Button || n.Element is ImageButton ? $"[{(string.IsNullOrEmpty(n.Text) ? n.Name : n.Text)}]" : n.Element is InputView ? $"\"{n.Text}\"" : n.Text;

        static void Describe(Node n)
        {
            string kind, line;
            switch (n.Element)
            {
                case Label l:
                    n.Text = l.Text ?? (l.FormattedText == null ? null : string.Concat(l.FormattedText.Spans.Select(s => s.Text)));
                    if (string.IsNullOrEmpty(n.Text)) return;
                    kind = "label"; line = n.Text; break;
                case Button b: n.Text = b.Text; kind = "button"; line = $"[{b.Text}]" + (b.IsEnabled ? "" : " disabled"); break;
                case ImageButton _: kind = "imagebutton"; line = "[]"; break;
                case Entry en: n.Text = en.Text; kind = "entry"; line = $"\"{(en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text)}\"" + (string.IsNullOrEmpty(en.Placeholder) ? "" : $" ({en.Placeholder})"); break;
                case Editor ed: n.Text = ed.Text; kind = "editor"; line = $"\"{ed.Text}\"" + (string.IsNullOrEmpty(ed.Placeholder) ? "" : $" ({ed.Placeholder})"); break;
                case SearchBar sb: n.Text = sb.Text; kind = "search"; line = $"\"{sb.Text}\"" + (string.IsNullOrEmpty(sb.Placeholder) ? "" : $" ({sb.Placeholder})"); break;
                case Switch sw: kind = "switch"; line = sw.IsToggled ? "on" : "off"; break;
                case CheckBox cb: kind = "checkbox"; line = cb.IsChecked ? "[x]" : "[ ]"; break;
                case RadioButton rb: n.Text = rb.Content?.ToString(); kind = "radio"; line = (rb.IsChecked ? "(o) " : "( ) ") + n.Text; break;
                case Picker p: n.Text = p.SelectedItem == null ? null : p.ItemDisplayBinding == null ? p.SelectedItem.ToString() : p.Items.ElementAtOrDefault(p.SelectedIndex); kind = "picker"; line = $"{n.Text ?? "-"} ({p.Title})"; break;
                case DatePicker dp: kind = "date"; line = dp.Date.ToString(dp.Format ?? "d"); break;
                case ActivityIndicator ai when ai.IsRunning: kind = "busy"; line = ""; break;
                case ZXingScannerView z: kind = "qr-scanner"; line = z.IsScanning ? "scanning" : "off"; break;
                case CameraView _: kind = "camera"; line = ""; break;
                case XMap _: kind = "map"; line = ""; break;
                case ListView _ when n.Name != null: kind = "list"; line = ""; break;
                case ItemsView _ when n.Name != null: kind = "list"; line = ""; break;
                case Image i when n.Name != null: kind = "image"; line = (i.Source as UriImageSource)?.Uri.ToString() ?? ""; break;
                case View v when n.Name != null && (v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || TouchEffect.GetCommand(v) != null): kind = "tappable"; line = ""; break;
                default: return;
            }
            n.Line = kind + (n.Name == null ? "" : "#" + n.Name) + (line.Length > 0 ? " " + line : "");
        }

        Node Find(string target, Func<Node, bool> filter = null)
        {
            var page = Shown(Root());
            var nodes = Walk(page).Where(n => filter == null || filter(n)).ToList();
            var hit = nodes.FirstOrDefault(n => n.Name == target)
                ?? nodes.FirstOrDefault(n => n.Text == target)
                ?? nodes.FirstOrDefault(n => n.Line == target)
                ?? nodes.FirstOrDefault(n => string.Equals(n.Text, target, StringComparison.OrdinalIgnoreCase))
                ?? nodes.FirstOrDefault(n => n.Text != null && n.Text.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0);
            // A finger lands on the innermost view showing the text (a list item's own label, not the row).
            return hit == null ? null : nodes.LastOrDefault(n => n.Text == hit.Text && Under(n, hit)) ?? hit;
        }

        static bool Under(Node n, Node top) { for (; n != null; n = n.Parent) if (n == top) return true; return false; }

        // ---- the user ----

        /// <summary>Taps the element named or showing target: the first thing up from it that
        /// takes a tap (button, check box, switch, tap gesture, touch effect, list item, map pin).</summary>
        string Tap(string target)
        {
            for (var n = Find(target); n != null; n = n.Parent)
            {
                // An input-transparent view lets the tap through to what a Grid stacks beneath it.
                if (n.Element is View t && t.InputTransparent && t.Parent is Grid grid && grid.Children.Take(grid.Children.IndexOf(t)).LastOrDefault(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || TouchEffect.GetCommand(v) != null) is View under)
                { if (under.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer g) g.SendTapped(under); else TouchEffect.Tap(under); return null; }
                switch (n.Element)
                {
                    case Button b: if (!b.IsEnabled) return "disabled: " + target; b.SendClicked(); return null;
                    case ImageButton ib: ib.SendClicked(); return null;
                    case CheckBox cb: cb.IsChecked = !cb.IsChecked; return null;
                    case Switch sw: sw.IsToggled = !sw.IsToggled; return null;
                    case RadioButton rb: rb.IsChecked = true; return null;
                    case ToolbarItem ti: ((IMenuItemController)ti).Activate(); return null;
                    case SwipeItemView siv: siv.OnInvoked(); return null;
                }
                if (n.Marker != null) { n.Map.ClickInfoWindow(n.Marker); return null; }
                if (n.Element is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap) { tap.SendTapped(v); return null; }
                if (TouchEffect.GetCommand(n.Element) != null) { TouchEffect.Tap(n.Element); return null; }
                if (n.Owner is ListView list)
                {
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    var index = list.IsGroupingEnabled ? cells.GetGroupAndIndexOfItem(n.Item) : Tuple.Create(0, ((IEnumerable<Cell>)cells).ToList().IndexOf(n.Cell));
                    if (list.IsGroupingEnabled) list.NotifyRowTapped(index.Item1, index.Item2, n.Cell); else list.NotifyRowTapped(index.Item2, n.Cell);
                    return null;
                }
                if (n.Owner is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                {
                    if (selectable.SelectionMode == SelectionMode.Single) selectable.SelectedItem = n.Item;
                    else selectable.SelectedItems.Add(n.Item);
                    return null;
                }
            }
            return "nothing to tap: " + target;
        }

        /// <summary>Types text into the entry, editor or search bar named (or with that placeholder):
        /// it gets the focus, takes the text (a search bar's search key is pressed), and loses the focus.</summary>
        string Type(string arg)
        {
            var space = arg.IndexOf(' ');
            var target = space < 0 ? arg : arg.Substring(0, space);
            var text = space < 0 ? "" : arg.Substring(space + 1);
            var input = Find(target, n => n.Element is InputView && n.Name == target)?.Element as InputView;
            // A placeholder may hold spaces: the longest one the line starts with.
            if (input == null && Walk(Shown(Root())).Select(n => n.Element).OfType<InputView>().Where(i => Placeholder(i) is string p && p.Length > 0
                && (arg == p || arg.StartsWith(p + " "))).OrderByDescending(i => Placeholder(i).Length).FirstOrDefault() is InputView held)
                (input, text) = (held, arg.Substring(Placeholder(held).Length).TrimStart());
            if (input == null) return "no entry: " + target;
            input.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            input.Text = text;
            (input as SearchBar)?.OnSearchButtonPressed();
            input.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            return null;
        }

        static string Placeholder(InputView i) => (i as Entry)?.Placeholder ?? (i as Editor)?.Placeholder ?? (i as SearchBar)?.Placeholder;

        /// <summary>Presses a button of the newest open alert or action sheet.</summary>
        string Answer(string button)
        {
            object dialog;
            lock (PhoneState.Dialogs) dialog = PhoneState.Dialogs.LastOrDefault();
            bool Is(string b) => b != null && string.Equals(b, button, StringComparison.OrdinalIgnoreCase);
            switch (dialog)
            {
                case AlertArguments a when Is(a.Accept) || Is(a.Cancel):
                    lock (PhoneState.Dialogs) PhoneState.Dialogs.Remove(a);
                    a.SetResult(Is(a.Accept));
                    return null;
                case ActionSheetArguments s when s.Buttons.Concat(new[] { s.Destruction, s.Cancel }).FirstOrDefault(Is) is string pressed:
                    lock (PhoneState.Dialogs) PhoneState.Dialogs.Remove(s);
                    s.SetResult(pressed);
                    return null;
            }
            return dialog == null ? "no dialog open" : "no such button: " + button;
        }

        /// <summary>The back key: the top popup closes unless it keeps itself open; else the
        /// activity handles it (modal or navigation pop, or the app closes).</summary>
        string Back()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed()) PopupNavigation.Instance.PopAsync();
                return null;
            }
            var activity = PhoneState.Activities.LastOrDefault();
            if (activity == null) return "app closed";
            activity.OnBackPressed();
            return null;
        }

        // ---- the device ----

        /// <summary>Holds a tag with that id (hex) to the phone's NFC reader.</summary>
        string Nfc(string hex)
        {
            hex = hex.Replace(":", "").Replace(" ", "");
            if (hex.Length == 0 || hex.Length % 2 != 0 || !hex.All(Uri.IsHexDigit)) return "not a hex id: " + hex;
            var id = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            return MainThread.Invoke(() => Plugin.NFC.NfcDevice.ReadTag(id)) ? null : "nfc: the app is not reading tags now";
        }

        /// <summary>Shows a QR code with that text to the scanner on the screen; the scan result
        /// comes from the camera's thread.</summary>
        string Qr(string text)
        {
            var scanner = Walk(Shown(Root())).Select(n => n.Element).OfType<ZXingScannerView>().FirstOrDefault();
            if (scanner == null) return "no scanner on the screen";
            Task.Run(() => scanner.RaiseScanResult(new ZXing.Result(text, System.Text.Encoding.UTF8.GetBytes(text), new ZXing.ResultPoint[0], ZXing.BarcodeFormat.QR_CODE)));
            return null;
        }

        /// <summary>Gives the GPS a fix ("gps off" takes it away).</summary>
        static string Gps(string arg)
        {
            if (arg == "off") { DeviceState.Location = null; return null; }
            var parts = arg.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2 || !double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lat)
                || !double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lng))
                return "gps LAT LNG";
            DeviceState.Location = new Location(lat, lng);
            return null;
        }

        /// <summary>Puts a photo file in front of the camera and makes it the one the picker gives.</summary>
        static string Photo(string file)
        {
            var path = Path.GetFullPath(file);
            if (!File.Exists(path)) return "no such file: " + file;
            DeviceState.PickedPhotoPath = path;
            CameraView.NextPhoto = File.ReadAllBytes(path);
            return null;
        }

        /// <summary>Counts the web requests in flight, through the HttpClient diagnostics.</summary>
        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            static int open;
            public static int Open => Volatile.Read(ref open);
            public void OnNext(DiagnosticListener listener) { if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this); }
            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref open);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref open);
            }
            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }

        /// <summary>Counts the tasks queued on the thread pool from the main thread, or from such a
        /// task, that have not finished running (Task.Run work that has not yet sent its request),
        /// through the task library's events.</summary>
        sealed class TaskWatch : EventListener
        {
            static readonly ConcurrentDictionary<int, bool> running = new ConcurrentDictionary<int, bool>();
            public static int Open => running.Count;

            // Keywords: Tasks (0x2) for a task scheduled, TaskStops (0x40) for one completed.
            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Threading.Tasks.TplEventSource") EnableEvents(source, EventLevel.Informational, (EventKeywords)0x42);
            }

            // Payload: scheduler id, id of the task running where the event is raised, task id.
            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "TaskScheduled" && (int)e.Payload[0] == TaskScheduler.Default.Id && (MainThread.IsCurrent || running.ContainsKey((int)e.Payload[1])))
                    running[(int)e.Payload[2]] = true;
                else if (e.EventName == "TaskCompleted") running.TryRemove((int)e.Payload[2], out _);
            }
        }
    }
}
