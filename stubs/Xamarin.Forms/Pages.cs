// Stand-in for Xamarin.Forms (no registry here serves it), pages and the app: navigation on a stack,
// Appearing and Disappearing as the top page changes, dialogs that wait for the phone to tap a button.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        Task PopToRootAsync();
        void InsertPageBefore(Page page, Page before);
    }

    public class Page : VisualElement
    {
        public string Title { get => Get<string>(); set => SetValue(value); }
        public IList<ToolbarItem> ToolbarItems => GetList<ToolbarItem>();
        public INavigation Navigation { get; internal set; }
        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public void SendAppearing()
        {
            Appearing?.Invoke(this, EventArgs.Empty);
            foreach (var web in Descendants().OfType<WebView>().Where(w => !w.Shown))
            {
                web.Shown = true;
                web.Load();
            }
        }

        public void SendDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);

        public Task DisplayAlert(string title, string message, string cancel) => new Dialog(title, message, cancel).Result.Task;

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel) => await new Dialog(title, message, accept, cancel).Result.Task == accept;

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons) =>
            new Dialog(title, null, buttons.Concat(new[] { destruction, cancel }).Where(b => b != null).ToArray()).Result.Task;
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public View Content { get => Get<View>(); set => SetValue(value); }
    }

    public class NavigationPage : Page, INavigation
    {
        public List<Page> Stack { get; } = new List<Page>();

        public NavigationPage(Page root)
        {
            Stack.Add(root);
            root.Navigation = this;
        }

        public Page CurrentPage => Stack.Last();

        public Task PushAsync(Page page)
        {
            var old = CurrentPage;
            Stack.Add(page);
            page.Navigation = this;
            old.SendDisappearing();
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            var old = CurrentPage;
            if (Stack.Count > 1) Pop();
            return Task.FromResult(old);
        }

        public Task PopToRootAsync()
        {
            if (Stack.Count > 1)
            {
                Stack.RemoveRange(1, Stack.Count - 2);
                Pop();
            }
            return Task.CompletedTask;
        }

        void Pop()
        {
            var old = CurrentPage;
            Stack.Remove(old);
            old.SendDisappearing();
            CurrentPage.SendAppearing();
        }

        public void InsertPageBefore(Page page, Page before)
        {
            Stack.Insert(Stack.IndexOf(before), page);
            page.Navigation = this;
        }
    }

    public class Application : Element
    {
        public Page MainPage { get; set; }
    }

    /// <summary>An open alert or action sheet; the phone shows it and taps one of its buttons.</summary>
    public class Dialog
    {
        public static readonly List<Dialog> Open = new List<Dialog>();
        public string Title { get; }
        public string Message { get; }
        public string[] Buttons { get; }
        internal readonly TaskCompletionSource<string> Result = new TaskCompletionSource<string>();

        public Dialog(string title, string message, params string[] buttons)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
            lock (Open) Open.Add(this);
        }

        public void Tap(string button)
        {
            lock (Open) Open.Remove(this);
            Result.SetResult(button);
        }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> registered = new Dictionary<Type, Type>();
        public static void Register<T, TImpl>() where T : class where TImpl : class, T => registered[typeof(T)] = typeof(TImpl);
        /// <summary>
        /// Each call creates a new instance, and an unregistered type throws; Xamarin.Forms by
        /// default hands back one shared instance per type and gives null for a type never
        /// registered.
        /// </summary>
        public static T Get<T>() where T : class => (T)Activator.CreateInstance(registered[typeof(T)]);
    }

    public class ResourceDictionary : Dictionary<string, object> { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }
}
