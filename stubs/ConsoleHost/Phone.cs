// Stand-in for the phone: its screen and the user's hands, for the console host. Starts the app (new App()), follows
// the pages it shows (platform enabled, appearing, disappearing), holds its open dialogs, carries out the commands,
// switches the device stand-ins (stubs/Plugins) and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Plugin.AzurePushNotification;
using Plugin.Connectivity;
using Plugin.FacebookClient;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GaltaNia.Host
{
    public sealed class Phone : IDisposable
    {
        public const string Commands = "show, tap X, type X TEXT, pick X N, back, tab TITLE, answer TEXT, offline, online, "
            + "photo PATH, location LAT LON, facebook EMAIL FIRST LAST, notify EVENT ID, quit";

        static readonly FieldInfo ScopeNames = typeof(NameScope).GetField("_values", BindingFlags.NonPublic | BindingFlags.Instance);
        readonly object subscriber = new object();
        readonly List<Dialog> dialogs = new List<Dialog>();
        static int abandoned;
        readonly Dictionary<Cell, Action> rowTaps = new Dictionary<Cell, Action>();
        List<Page> shown = new List<Page>();
        List<Item> items = new List<Item>();

        public Application App { get; private set; }

        public Phone()
        {
            Platform.Start();
            Platform.Settle = Settle;
            Platform.Waiting = () => { lock (dialogs) return abandoned + dialogs.Count; };
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, a) =>
                Open(a.Title, a.Message, false, b => a.SetResult(b == a.Accept), a.Accept, a.Cancel));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) =>
                Open(a.Title, null, false, a.SetResult, a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).ToArray()));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (p, a) =>
                Open(a.Title, a.Message, true, b => a.SetResult(b == a.Cancel ? null : b), a.Accept, a.Cancel));
            UserDialogs.Ask = (title, message, buttons) =>
            {
                var answer = new System.Threading.Tasks.TaskCompletionSource<string>();
                Open(title, message, false, answer.SetResult, buttons);
                return answer.Task;
            };
        }

        /// <summary>The start: new App() on the main thread, as the platform starts it; returns the first screen.</summary>
        public string Start()
        {
            Platform.Invoke(() =>
            {
                App = new App();
                App.SendStart();
                return 0;
            });
            return Wait(null);
        }

        /// <summary>Carries out one command line and returns the screen once the app has finished what it started.</summary>
        public string Run(string command)
        {
            var words = Regex.Matches(command, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
            string note;
            try { note = words.Count == 0 ? null : Platform.Invoke(() => Do(words[0].ToLowerInvariant(), words.Skip(1).ToList())); }
            catch (Exception e) { note = e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message; }
            return Wait(note);
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName);
            UserDialogs.Ask = null;
            Platform.Settle = null;
            // Handlers of an earlier phone left waiting on its dialogs never finish: they don't count as busy.
            lock (dialogs) abandoned += dialogs.Count;
            Platform.Waiting = () => abandoned;
        }

        string Wait(string note)
        {
            var idle = Platform.WaitIdle();
            return Platform.Invoke(() => Screen(note, idle));
        }

        void Open(string title, string message, bool free, Action<string> answer, params string[] buttons)
        {
            lock (dialogs)
                dialogs.Add(new Dialog { Title = title, Message = message, Free = free, Answer = answer, Buttons = buttons.Where(b => b != null).ToArray() });
        }

        // The pages on screen, from the root (top modal, else MainPage) down through navigation stacks and current tabs.
        IEnumerable<Page> Chain()
        {
            var modals = App?.NavigationProxy.ModalStack;
            for (var page = modals?.Count > 0 ? modals[modals.Count - 1] : App?.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                yield return page;
        }

        // What a renderer does as pages come and go: a page leaving disappears; a page shown is platform enabled and appears.
        void Settle()
        {
            for (var i = 0; i < 10; i++)
            {
                var now = Chain().ToList();
                if (now.SequenceEqual(shown))
                    return;
                var old = shown;
                shown = now;
                foreach (var page in Enumerable.Reverse(old).Where(p => !now.Contains(p)))
                    Platform.Try(page.SendDisappearing);
                foreach (var page in now.Where(p => !old.Contains(p)))
                {
                    // A tabbed page's renderer makes every tab's page at once.
                    foreach (var made in new[] { page }.Concat((page as TabbedPage)?.Children ?? Enumerable.Empty<Page>()))
                        made.IsPlatformEnabled = true;
                    Hook(page);
                    page.DescendantAdded -= Added;
                    page.DescendantAdded += Added;
                }
                foreach (var page in now.Where(p => !old.Contains(p)))
                    Platform.Try(page.SendAppearing);
            }
        }

        void Added(object sender, ElementEventArgs e) => Hook(e.Element);

        // A scroll view's renderer scrolls at once when asked, so ScrollToAsync completes.
        void Hook(Element e)
        {
            if (e is ScrollView scroll)
            {
                scroll.ScrollToRequested -= Scrolled;
                scroll.ScrollToRequested += Scrolled;
            }
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                Hook(child);
        }

        /// <summary>
        /// Unlike a Xamarin.Forms renderer, which moves the native scroll view and reports the new
        /// ScrollX and ScrollY before the scroll finishes, this only completes the pending scroll
        /// task: the position stays where it was and no Scrolled event is raised.
        /// </summary>
        static void Scrolled(object sender, ScrollToRequestedEventArgs e) => ((IScrollViewController)sender).SendScrollFinished();

        string Do(string command, List<string> args)
        {
            var rest = string.Join(" ", args);
            items = Walk();
            switch (command)
            {
                case "show":
                    return null;
                case "tap":
                    var tapped = Find(rest, i => !(i.El is InputView));
                    return tapped == null ? "nothing called " + rest : tapped.Tap != null ? Guarded(tapped.El, tapped.Tap) : Fire(tapped.El);
                case "type":
                    for (var k = 1; k <= args.Count; k++)
                        if (Find(string.Join(" ", args.Take(k)), i => i.El is InputView)?.El is InputView input)
                        {
                            if (!input.IsEnabled || input.IsReadOnly)
                                return "read-only";
                            // The whole text goes in with one assignment, so there is a single
                            // TextChanged, whereas typing on a device changes the text key by key.
                            // The Focused, Unfocused and Completed events that device renderers
                            // raise around typing are not raised here.
                            input.Text = string.Join(" ", args.Skip(k));
                            return null;
                        }
                        // A date picker takes yyyy-MM-dd and offers no date before its minimum.
                        else if (Find(string.Join(" ", args.Take(k)), i => i.El is DatePicker)?.El is DatePicker picker)
                        {
                            if (!picker.IsEnabled)
                                return "read-only";
                            if (!DateTime.TryParseExact(string.Join(" ", args.Skip(k)), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                                return "type X yyyy-MM-dd";
                            if (day < picker.MinimumDate)
                                return "no date before " + picker.MinimumDate.ToString("yyyy-MM-dd");
                            picker.Date = day;
                            return null;
                        }
                    return "no entry " + rest;
                case "pick":
                    return args.Count < 2 || !int.TryParse(args[^1], out var n) ? "pick X N" : Pick(string.Join(" ", args.SkipLast(1)), n);
                case "back":
                    if (TakeDialog() is Dialog open)
                    {
                        open.Answer(open.Buttons.LastOrDefault());
                        return null;
                    }
                    var modals = App.NavigationProxy.ModalStack;
                    if (modals.Count > 0 ? modals[modals.Count - 1].SendBackButtonPressed() : App.MainPage.SendBackButtonPressed())
                        return null;
                    // On Android an unhandled back with no modal open closes the app; here only a
                    // note comes back and the app keeps running. With a modal on top that did not
                    // handle back, the modal is popped as the platform would pop it.
                    if (modals.Count == 0)
                        return "back would leave the app";
                    App.MainPage.Navigation.PopModalAsync();
                    return null;
                case "tab":
                    var tabs = shown.OfType<TabbedPage>().LastOrDefault();
                    var tab = tabs?.Children.FirstOrDefault(p => Same(TabName(p), rest) || Same(Path.GetFileNameWithoutExtension(TabName(p)), rest));
                    if (tab == null)
                        return "no tab " + rest;
                    tabs.CurrentPage = tab;
                    return null;
                case "answer":
                    if (!(TakeDialog() is Dialog dialog))
                        return "no dialog";
                    var button = dialog.Buttons.FirstOrDefault(b => Same(b, rest)) ?? (dialog.Free ? rest : null);
                    if (button == null)
                    {
                        lock (dialogs) dialogs.Add(dialog);
                        return "no button " + rest;
                    }
                    dialog.Answer(button);
                    return null;
                case "offline":
                case "online":
                    CrossConnectivity.Current.IsConnected = command == "online";
                    return null;
                case "photo":
                    CrossMedia.Current.PhotoPath = Path.GetFullPath(rest);
                    return null;
                case "location":
                    // Accuracy is always 10 here, whereas a device reports the accuracy it
                    // measured, in metres.
                    CrossGeolocator.Current.Position = new Position(double.Parse(args[0], CultureInfo.InvariantCulture),
                        double.Parse(args[1], CultureInfo.InvariantCulture)) { Accuracy = 10 };
                    return null;
                case "facebook":
                    CrossFacebookClient.Current.SetProfile(args[0], args[1], args[2]);
                    return null;
                case "notify":
                    CrossAzurePushNotification.Current.RaiseNotificationOpened(new Dictionary<string, object> { ["event"] = args[0], ["id"] = args[1], ["body"] = args[0] });
                    return null;
                default:
                    return "commands: " + Commands;
            }
        }

        Dialog TakeDialog()
        {
            lock (dialogs)
            {
                var top = dialogs.LastOrDefault();
                dialogs.Remove(top);
                return top;
            }
        }

        // Item N of a picker, list or table, or child N of a layout (through layouts that hold just one view).
        string Pick(string name, int n)
        {
            var item = Find(name, i => i.Rows != null) ?? Find(name, i => i.Kind == "group" || i.Kind == "tile");
            if (item == null)
                return "no list " + name;
            if (item.Rows != null)
                return n < 1 || n > item.Rows.Count ? "no item " + n : Guarded(item.El, item.Rows[n - 1]);
            var children = Children(item.El);
            while (children.Count == 1 && !items.Any(i => i.El == children[0] && (i.Rows != null || i.Kind == "tile")))
                children = Children(children[0]);
            if (children.Count == 1 && items.FirstOrDefault(i => i.El == children[0] && i.Rows != null) is Item list)
                return n < 1 || n > list.Rows.Count ? "no item " + n : Guarded(list.El, list.Rows[n - 1]);
            if (n < 1 || n > children.Count)
                return "no item " + n;
            var target = Flatten(children[n - 1]).FirstOrDefault(e => e is Button || e is ImageButton || e is View v && Taps(v).Any());
            return Fire(target ?? children[n - 1]);
        }

        static List<Element> Children(Element e) =>
            ((IElementController)e).LogicalChildren.Where(c => !(c is VisualElement v) || v.IsVisible).ToList();

        static IEnumerable<Element> Flatten(Element e) => new[] { e }.Concat(Children(e).SelectMany(Flatten));

        static IEnumerable<TapGestureRecognizer> Taps(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();

        static string Guarded(Element e, Action act)
        {
            if (e is VisualElement v && !v.IsEnabled || e is MenuItem m && !m.IsEnabled)
                return "disabled";
            act();
            return null;
        }

        // A tap on e reaches the first of e and its parents that takes it: a button, a tap gesture or a list row.
        string Fire(Element e)
        {
            for (; e != null && !(e is Page); e = e.Parent)
            {
                if (e is VisualElement v && !v.IsEnabled)
                    return "disabled";
                if (e is Button button)
                    button.SendClicked();
                else if (e is ImageButton image)
                    image.SendClicked();
                else if (e is View view && Taps(view).Any())
                    foreach (var tap in Taps(view))
                        tap.SendTapped(view);
                else if (e is Cell cell && rowTaps.TryGetValue(cell, out var row))
                    row();
                else
                    continue;
                return null;
            }
            return "nothing to tap there";
        }

        // By name, else by text or placeholder, else by kind ("list": the first list).
        Item Find(string x, Func<Item, bool> ok) =>
            items.FirstOrDefault(i => ok(i) && Same(i.Name, x)) ?? items.FirstOrDefault(i => ok(i) && (Same(i.Text, x) || Same(i.Hint, x)))
            ?? items.FirstOrDefault(i => ok(i) && Same(i.Kind, x));

        static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        static string TabName(Page p) => !string.IsNullOrEmpty(p.Title) ? p.Title : (p.IconImageSource as FileImageSource)?.File ?? p.GetType().Name;

        static string Source(ImageSource s) => s is FileImageSource f ? f.File : s is UriImageSource u ? u.Uri?.ToString() : s?.GetType().Name;

        string Screen(string note, bool idle)
        {
            Settle();
            items = Walk();
            var leaf = shown.LastOrDefault();
            var text = new StringBuilder("# " + (leaf == null ? "(no page)" : string.IsNullOrEmpty(leaf.Title) ? leaf.GetType().Name : leaf.Title + " (" + leaf.GetType().Name + ")"));
            text.AppendLine(App?.NavigationProxy.ModalStack.Count > 0 ? " (modal)" : "");
            if (shown.OfType<TabbedPage>().LastOrDefault() is TabbedPage tabs)
                text.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(p => (p == tabs.CurrentPage ? "*" : "") + TabName(p))));
            var tools = items.Where(i => i.Kind == "toolbar").Select(i => i.Text).ToList();
            if (tools.Count > 0)
                text.AppendLine("toolbar: " + string.Join(" | ", tools));
            foreach (var i in items.Where(i => i.Shown && i.Kind != "toolbar"))
                text.AppendLine(i.Kind == "row" ? $"  {i.Hint}. {i.Text}" : i.Kind == "head" ? "  -- " + i.Text : i.Kind + (i.Name == null ? "" : " " + i.Name)
                    + (i.Hint == null ? "" : " [" + i.Hint + "]") + (i.Text == "" ? "" : ": " + i.Text)
                    + (i.Options == null ? "" : " {" + string.Join(" | ", i.Options.Select((o, k) => k + 1 + " " + o)) + "}"));
            lock (dialogs)
                if (dialogs.LastOrDefault() is Dialog d)
                    text.AppendLine("dialog: " + string.Join(": ", new[] { d.Title, d.Message }.Where(s => !string.IsNullOrEmpty(s)))
                        + (d.Free ? " (answer with text)" : "") + " " + string.Join(" ", d.Buttons.Select(b => "[" + b + "]")));
            foreach (var error in Platform.TakeErrors())
                text.AppendLine("! " + error);
            if (note != null)
                text.AppendLine("! " + note);
            if (!idle)
                text.AppendLine("! (still busy)");
            return text.ToString().TrimEnd();
        }

        // The views on screen, in order: the toolbar items of the shown pages, then the leaf page's visible views.
        List<Item> Walk()
        {
            var list = new List<Item>();
            rowTaps.Clear();
            foreach (var tool in shown.SelectMany(p => p.ToolbarItems))
                list.Add(new Item { El = tool, Kind = "toolbar", Text = string.IsNullOrEmpty(tool.Text) ? Source(tool.IconImageSource) : tool.Text, Tap = ((IMenuItemController)tool).Activate });
            if (shown.LastOrDefault() is Page leaf)
                Visit(leaf, list, new Dictionary<object, string>(), true);
            return list;
        }

        void Visit(Element e, List<Item> list, Dictionary<object, string> names, bool show)
        {
            if (e is VisualElement visual && !visual.IsVisible)
                return;
            if (NameScope.GetNameScope(e) is NameScope scope)
                foreach (var pair in (Dictionary<object, string>)ScopeNames.GetValue(scope))
                    names.TryAdd(pair.Key, pair.Value);
            names.TryGetValue(e, out var name);
            Item Add(string kind, string text, string hint = null)
            {
                var item = new Item { El = e, Kind = kind, Name = name, Text = text ?? "", Hint = hint, Shown = show };
                list.Add(item);
                return item;
            }
            switch (e)
            {
                case Label label:
                    var text = label.Text ?? string.Concat(label.FormattedText?.Spans.Select(s => s.Text) ?? Enumerable.Empty<string>());
                    if (!string.IsNullOrWhiteSpace(text) || name != null)
                        Add(Taps(label).Any() ? "link" : "label", text);
                    return;
                case Button button:
                    Add(button.IsEnabled ? "button" : "button (off)", button.Text);
                    return;
                case ImageButton imageButton:
                    Add("button", Source(imageButton.Source));
                    return;
                case InputView input:
                    Add(input is Editor ? "editor" : "entry", input is Entry entry && entry.IsPassword ? new string('*', input.Text?.Length ?? 0) : input.Text, input.Placeholder);
                    return;
                case Picker picker:
                    var pick = Add("picker", picker.SelectedIndex < 0 ? "" : picker.Items[picker.SelectedIndex], picker.Title);
                    pick.Options = picker.Items.ToList();
                    // Each row sets SelectedIndex directly and no picker dialog opens, so the
                    // picker gets none of the Focused and Unfocused events that a device's picker
                    // raises around a choice.
                    pick.Rows = picker.Items.Select((_, k) => (Action)(() => picker.SelectedIndex = k)).ToList();
                    return;
                case Syncfusion.SfRating.XForms.SfRating rating:
                    var stars = Add("rating", rating.Value.ToString(CultureInfo.InvariantCulture));
                    if (!rating.ReadOnly && !rating.IsReadOnly) // pick X N: tap star N
                        stars.Rows = Enumerable.Range(1, rating.ItemCount).Select(k => (Action)(() => rating.Value = k)).ToList();
                    return;
                case DatePicker date:
                    Add("date", date.Date.ToString("yyyy-MM-dd"));
                    return;
                case Switch toggle:
                    Add("switch", toggle.IsToggled ? "on" : "off");
                    return;
                case CheckBox box:
                    Add("check", box.IsChecked ? "on" : "off");
                    return;
                case Image image:
                    Add("image", Source(image.Source));
                    return;
                case ListView listView:
                    var rows = Add("list", "").Rows = new List<Action>();
                    var cells = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
                    for (var g = 0; g < (listView.IsGroupingEnabled ? cells.Count : 1); g++)
                    {
                        var group = listView.IsGroupingEnabled ? cells.GetGroup(g) : cells;
                        if (listView.IsGroupingEnabled)
                            list.Add(new Item { El = cells[g], Kind = "head", Text = CellText(cells[g], list, names), Shown = show });
                        for (var r = 0; r < group.Count; r++)
                        {
                            var (gi, ri, cell) = (g, r, group[r]);
                            Action tap = listView.IsGroupingEnabled ? () => listView.NotifyRowTapped(gi, ri, cell) : () => listView.NotifyRowTapped(ri, cell);
                            rowTaps[cell] = tap;
                            rows.Add(tap);
                            Row(cell, rows.Count, tap, list, names, show);
                        }
                    }
                    return;
                case TableView table:
                    var model = ((ITableViewController)table).Model;
                    var tableRows = Add("table", "").Rows = new List<Action>();
                    for (var s = 0; s < model.GetSectionCount(); s++)
                    {
                        if (!string.IsNullOrEmpty(model.GetSectionTitle(s)))
                            list.Add(new Item { El = table, Kind = "head", Text = model.GetSectionTitle(s), Shown = show });
                        for (var r = 0; r < model.GetRowCount(s); r++)
                        {
                            var (si, ri) = (s, r);
                            Action tap = () => model.RowSelected(si, ri);
                            rowTaps[model.GetCell(s, r)] = tap;
                            tableRows.Add(tap);
                            Row(model.GetCell(s, r), tableRows.Count, tap, list, names, show);
                        }
                    }
                    return;
            }
            var check = e.GetType().GetProperty("Checked")?.GetValue(e) is bool on ? Add("check", on ? "on" : "off") : null;
            var before = list.Count;
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                Visit(child, list, names, show && check == null);
            var inner = list.Skip(before).ToList();
            // A checkbox with a caption shows as one line.
            if (check != null)
            {
                check.Text = string.Join(" | ", new[] { check.Text }.Concat(inner.Where(i => i.Kind == "label" && i.Text != "").Select(i => i.Text)));
                return;
            }
            var tile = e is View view && Taps(view).Any();
            // A tappable view of texts and images (a tile) shows as one line; its parts stay findable.
            var whole = tile && inner.All(i => i.Kind == "label" || i.Kind == "link" || i.Kind == "image" || i.Kind == "check");
            if (whole)
                inner.ForEach(i => i.Shown = false);
            if (tile || name != null)
                list.Insert(before, new Item
                {
                    El = e, Kind = tile ? "tile" : "group", Name = name, Shown = show && whole,
                    Text = string.Join(" | ", inner.Where(i => i.Kind != "image" && i.Text != "").Select(i => i.Text).DefaultIfEmpty(string.Join(" | ", inner.Select(i => i.Text))))
                });
        }

        // A list or table row: its number, and the texts of its cell on one line; the cell's views stay findable.
        void Row(Cell cell, int number, Action tap, List<Item> list, Dictionary<object, string> names, bool show)
        {
            var row = new Item { El = cell, Kind = "row", Hint = number.ToString(), Shown = show, Tap = tap };
            list.Add(row);
            row.Text = CellText(cell, list, names);
        }

        string CellText(Cell cell, List<Item> list, Dictionary<object, string> names)
        {
            switch (cell)
            {
                case TextCell t:
                    return string.Join(" | ", new[] { t.Text, t.Detail }.Where(s => !string.IsNullOrEmpty(s)));
                case SwitchCell s:
                    return s.Text + ": " + (s.On ? "on" : "off");
                case EntryCell entry:
                    return entry.Label + ": " + entry.Text;
                case ViewCell v when v.View != null:
                    var before = list.Count;
                    Visit(v.View, list, names, false);
                    return string.Join(" | ", list.Skip(before).Where(i => i.Kind != "group" && i.Kind != "tile" && i.Text != "").Select(i => i.Text));
                default:
                    return cell.GetType().Name;
            }
        }

        sealed class Item
        {
            public Element El;
            public string Kind, Name, Text, Hint;
            public bool Shown;
            public Action Tap;
            public List<Action> Rows;
            public List<string> Options;
        }

        sealed class Dialog
        {
            public string Title, Message;
            public string[] Buttons;
            public bool Free;
            public Action<string> Answer;
        }
    }
}
