// Stand-in for the phone (none here): the host's part. It starts the PMS server stand-in in-process
// unless PMS_URL is set, points the app's server settings at it, picks the Essentials folder, runs
// new App(), and after each command, once the app is idle, shows the top page and any open dialog as text.
using Microcharts.Forms;
using Microsoft.AspNetCore.Builder;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace solnono.Phone
{
    public class Phone : IDisposable
    {
        readonly WebApplication server;
        public readonly Dispatcher Dispatcher = new Dispatcher();
        public App App { get; private set; }

        public Phone(string folder = null, DeviceIdiom idiom = DeviceIdiom.Phone)
        {
            var url = Environment.GetEnvironmentVariable("PMS_URL");
            if (url == null)
            {
                server = PmsServerApp.Start("http://127.0.0.1:0");
                url = PmsServerApp.BaseUrl(server);
            }
            Contants.BaseUrl = Contants.HostUrl = url;
            // Xamarin.Essentials has no Preferences.Folder, and there DeviceInfo.Idiom and
            // DeviceDisplay.MainDisplayInfo can only be read; this host sets all three before new
            // App() runs, so the app starts with the given folder, idiom and a portrait display.
            Preferences.Folder = folder ?? Path.Combine(Path.GetTempPath(), "solnono-phone");
            DeviceInfo.Idiom = idiom;
            DeviceDisplay.MainDisplayInfo = new DisplayInfo { Orientation = DisplayOrientation.Portrait };
            Dialog.Open.Clear();
            Dispatcher.Run(() =>
            {
                App = new App();
                Top.SendAppearing();
            });
        }

        public NavigationPage Navigation => (NavigationPage)App.MainPage;
        public Page Top => Navigation.CurrentPage;
        Dialog OpenDialog => Dialog.Open.LastOrDefault();

        public string Do(string line)
        {
            var verb = line.Split(' ')[0];
            var rest = line.Substring(verb.Length).Trim();
            string error = null;
            Dispatcher.Run(() =>
            {
                try { error = Command(verb, rest); }
                catch (Exception e) { error = e.Message; }
            });
            lock (Dispatcher.Errors)
            {
                error = string.Join("\n", new[] { error }.Concat(Dispatcher.Errors.Select(e => e.ToString())).Where(e => e != null));
                Dispatcher.Errors.Clear();
            }
            return (error.Length > 0 ? "!! " + error + "\n" : "") + Screen();
        }

        string Command(string verb, string rest)
        {
            if (OpenDialog != null && verb != "quit")
            {
                if (verb != "tap" || !OpenDialog.Buttons.Contains(rest)) return "tap a button of the open dialog first";
                OpenDialog.Tap(rest);
                return null;
            }
            switch (verb)
            {
                case "tap":
                    var found = Find(rest);
                    if (found.Item is object item)
                    {
                        if (found.Target is ListView list) list.NotifyRowTapped(item);
                        else ((ItemsView)found.Target).SelectedItem = item;
                    }
                    else if (found.Target is Button button) button.SendClicked();
                    else if (found.Target is ImageButton imageButton) imageButton.SendClicked();
                    else if (found.Target is MenuItem menuItem) menuItem.Activate();
                    else return "nothing to tap: " + rest;
                    return null;
                case "type":
                case "pick":
                    foreach (var i in Enumerable.Range(1, rest.Length).Where(i => i == rest.Length || rest[i] == ' '))
                    {
                        var (target, _) = Find(rest.Substring(0, i));
                        var text = i == rest.Length ? "" : rest.Substring(i + 1);
                        if (target is Label label)
                            target = Top.Descendants().OfType<Layout>().Select(l => l.Children).Where(c => c.Contains(label)).Select(c => c.ElementAtOrDefault(c.IndexOf(label) + 1)).FirstOrDefault();
                        if (target is Picker picker)
                            picker.SelectedItem = picker.ItemsSource?.Cast<object>().FirstOrDefault(o => picker.Display(o) == text) ?? throw new Exception("no item " + text);
                        else if (target is InputView) target.SetProperty("Text", text);
                        else if (target is DatePicker) target.SetProperty("Date", text);
                        else if (target is Stepper) target.SetProperty("Value", text);
                        else continue;
                        return null;
                    }
                    return "nothing to " + verb + ": " + rest;
                case "refresh":
                    Top.Descendants().OfType<RefreshView>().First().IsRefreshing = true;
                    return null;
                case "back":
                    Navigation.PopAsync();
                    return null;
                case "rotate":
                    var portrait = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait;
                    DeviceDisplay.MainDisplayInfo = new DisplayInfo { Orientation = portrait ? DisplayOrientation.Landscape : DisplayOrientation.Portrait };
                    Top.SendSizeChanged();
                    return null;
                case "open":
                    Navigation.PushAsync((Page)Activator.CreateInstance(typeof(App).Assembly.GetType("solnono." + rest, true)));
                    return null;
                default:
                    return "commands: type, tap, pick, refresh, back, rotate, open, quit";
            }
        }

        /// <summary>The visible view, toolbar item or list row that a target names: its x:Name, or a visible text, placeholder, title or image name (for type and pick, a Label names the view after it in its row).</summary>
        (BindableObject Target, object Item) Find(string target)
        {
            foreach (var toolbarItem in Top.ToolbarItems)
                if (toolbarItem.StyleId == target || toolbarItem.Text == target || toolbarItem.IconImageSource?.File == target) return (toolbarItem, null);
            var views = new List<(BindableObject, object)>();
            Walk(Top, null, views);
            foreach (var (view, item) in views.OrderBy(v => v.Item1 is Label || v.Item1 is Cell))
            {
                // Xamarin.Forms BindableObject.GetValue takes a BindableProperty, not a property
                // name as it does here.
                var names = new[] { (view as Element)?.StyleId, Text(view), view.GetValue("Placeholder") as string, view.GetValue("Title") as string, (view.GetValue("Source") as ImageSource)?.File };
                if (names.Contains(target)) return item == null || !(view is Label || view is Cell) ? (view, null) : (views.First(v => v.Item2 == null && v.Item1 is ItemsView list && list.Rows.Any(r => r.Item == item)).Item1, item);
            }
            return (null, null);
        }

        static void Walk(BindableObject view, object item, List<(BindableObject, object)> views)
        {
            if (view == null || view is VisualElement visual && !visual.IsVisible) return;
            views.Add((view, item));
            if (view is ContentPage page) Walk(page.Content, item, views);
            if (view is ContentView contentView) Walk(contentView.Content, item, views);
            if (view is ViewCell cell) Walk(cell.View, item, views);
            if (view is Layout layout) foreach (var child in layout.Children) Walk(child, item, views);
            if (view is ItemsView list) foreach (var row in list.Rows) Walk(row.View, row.Item, views);
        }

        static string Text(BindableObject view) => view is Picker picker ? picker.Display(picker.SelectedItem) : view.GetValue("Text")?.ToString();

        public string Screen()
        {
            var lines = new List<string> { "== " + (Top.Title ?? Top.GetType().Name) + " ==" };
            if (Top.ToolbarItems.Count > 0)
                lines.Add("toolbar: " + string.Join(" ", Top.ToolbarItems.Select(t => "[" + (t.Text ?? t.IconImageSource?.File) + "]")));
            lines.AddRange(Render(Top));
            var dialog = OpenDialog;
            if (dialog != null)
                lines.Add(">> " + dialog.Title + (dialog.Message == null ? "" : ": " + dialog.Message) + " " + string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")));
            return string.Join("\n", lines) + "\n";
        }

        static IEnumerable<string> Render(BindableObject view)
        {
            if (view == null || view is VisualElement visual && !visual.IsVisible) return new string[0];
            switch (view)
            {
                case ContentPage page: return Render(page.Content);
                case ContentView contentView: return Render(contentView.Content);
                case ViewCell cell: return Render(cell.View);
                case StackLayout stack when stack.Orientation == StackOrientation.Horizontal:
                    var line = string.Join("  ", stack.Children.SelectMany(Render));
                    return line.Length > 0 ? new[] { line } : new string[0];
                case Layout layout: return layout.Children.SelectMany(Render);
                case ItemsView list:
                    var rows = list.Rows.Select(r => string.Join(" ", Render(r.View))).ToList();
                    var span = ((list as CollectionView)?.ItemsLayout as GridItemsLayout)?.Span ?? 1;
                    return Enumerable.Range(0, (rows.Count + span - 1) / span).Select(i => "- " + string.Join(" | ", rows.Skip(i * span).Take(span)));
                case Entry entry when entry.IsPassword: return new[] { "[" + entry.Placeholder + ": " + new string('*', entry.Text?.Length ?? 0) + "]" };
                case InputView input: return new[] { "[" + input.Placeholder + ": " + input.Text + "]" };
                case Picker picker: return new[] { "[" + picker.Title + ": " + Text(picker) + "]" };
                case DatePicker date: return new[] { "[" + date.StyleId + ": " + date.Date.ToString("dd/MM/yyyy") + "]" };
                case Stepper stepper: return new[] { "[" + stepper.StyleId + ": - " + stepper.Value + " +]" };
                case Button button: return new[] { "<" + button.Text + ">" };
                case ImageButton imageButton: return new[] { "<" + imageButton.Source + ">" };
                case Image image: return new[] { "(image " + image.Source + ")" };
                case ActivityIndicator indicator: return indicator.IsRunning ? new[] { "(loading)" } : new string[0];
                case BoxView box: return box.GetValue("Color") is Color color ? new[] { "(" + color + ")" } : new string[0];
                case WebView web:
                    var text = Regex.Replace(Regex.Replace(web.Text ?? "", "</t[dh]>", " | "), "<(br|/tr|/h1|/p)[^>]*>", "\n");
                    return Regex.Replace(text, "<[^>]+>", "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
                case ChartView chart: return chart.Chart?.Entries.Select(e => e.Label + ": " + e.ValueLabel) ?? new string[0];
                default:
                    var value = Text(view);
                    return string.IsNullOrEmpty(value) ? new string[0] : new[] { value };
            }
        }

        public void Dispose() => server?.StopAsync().Wait();
    }

    static class Program
    {
        static void Main(string[] args)
        {
            using var phone = new Phone(Environment.GetEnvironmentVariable("PHONE_DATA"), args.Contains("--tablet") ? DeviceIdiom.Tablet : DeviceIdiom.Phone);
            Console.Write(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                if (line.Trim().Length > 0) Console.Write("> " + line.Trim() + "\n" + phone.Do(line.Trim()));
        }
    }
}
