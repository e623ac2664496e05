// Stand-in for Xamarin.Forms (no registry here serves it), the views: no renderer; each view holds
// its values, raises its events after a new value has reached the bound source, and the phone shows it as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Element : BindableObject
    {
        public string StyleId { get; set; }
        internal Dictionary<string, object> NameScope { get; set; }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => element.NameScope != null && element.NameScope.TryGetValue(name, out var v) ? (T)v : default;
    }

    public class VisualElement : Element
    {
        public bool IsVisible { get => Get(true); set => SetValue(value); }
        public ResourceDictionary Resources { get => Get<ResourceDictionary>(); set => SetValue(value); }
        public event EventHandler SizeChanged;
        public void SendSizeChanged() => SizeChanged?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// Always returns true and moves no focus, unlike Xamarin.Forms, where the result says
        /// whether focus was set.
        /// </summary>
        public bool Focus() => true;
    }

    public class View : VisualElement { }

    public abstract class Layout : View
    {
        public IList<View> Children => GetList<View>();
    }

    [ContentProperty("Children")]
    public class StackLayout : Layout
    {
        public StackOrientation Orientation { get => Get<StackOrientation>(); set => SetValue(value); }
    }

    public enum StackOrientation { Vertical, Horizontal }

    [ContentProperty("Children")]
    public class Grid : Layout { }

    [ContentProperty("Content")]
    public class ContentView : View
    {
        public View Content { get => Get<View>(); set => SetValue(value); }
    }

    public class Frame : ContentView { }

    public class ScrollView : ContentView { }

    public class RefreshView : ContentView
    {
        public ICommand Command { get => Get<ICommand>(); set => SetValue(value); }
        public bool IsRefreshing
        {
            get => Get<bool>();
            set { if (SetValue(value) && value) Command?.Execute(null); }
        }
    }

    public class Label : View
    {
        public string Text { get => Get<string>(); set => SetValue(value); }
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get => Get<bool>(); set => SetValue(value); }
    }

    public class BoxView : View { }

    public class Image : View
    {
        public ImageSource Source { get => Get<ImageSource>(); set => SetValue(value); }
    }

    public class Button : View
    {
        public string Text { get => Get<string>(); set => SetValue(value); }
        public ICommand Command { get => Get<ICommand>(); set => SetValue(value); }
        public event EventHandler Clicked;
        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            Command?.Execute(null);
        }
    }

    public class ImageButton : View
    {
        public ImageSource Source { get => Get<ImageSource>(); set => SetValue(value); }
        public event EventHandler Clicked;
        /// <summary>
        /// Raises only Clicked; the ImageButton in Xamarin.Forms also has a Command, which this
        /// stub lacks.
        /// </summary>
        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class InputView : View
    {
        public string Placeholder { get => Get<string>(); set => SetValue(value); }
        public string Text
        {
            get => Get<string>();
            set { if (SetValue(value)) TextChanged?.Invoke(this, new TextChangedEventArgs()); }
        }
        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
        public bool IsPassword { get => Get<bool>(); set => SetValue(value); }
        /// <summary>
        /// Nothing in this stub raises Completed, which Xamarin.Forms raises when the user finishes
        /// the entry.
        /// </summary>
        public event EventHandler Completed;
    }

    public class Editor : InputView { }

    public class SearchBar : InputView { }

    public class Picker : View
    {
        public string Title { get => Get<string>(); set => SetValue(value); }
        public IList ItemsSource { get => Get<IList>(); set => SetValue(value); }
        public BindingBase ItemDisplayBinding { get => Get<BindingBase>(); set => SetValue(value); }
        public object SelectedItem
        {
            get => Get<object>();
            set { if (SetValue(value)) SelectedIndexChanged?.Invoke(this, EventArgs.Empty); }
        }
        public event EventHandler SelectedIndexChanged;
        /// <summary>
        /// Xamarin.Forms' Picker has no Display method; this one evaluates ItemDisplayBinding for
        /// one item and falls back to ToString.
        /// </summary>
        public string Display(object item) => (ItemDisplayBinding as Binding)?.Evaluate(item)?.ToString() ?? item?.ToString();
    }

    public class DatePicker : View
    {
        public DateTime Date
        {
            get => Get(DateTime.Today);
            set { if (SetValue(value)) DateSelected?.Invoke(this, new DateChangedEventArgs()); }
        }
        public event EventHandler<DateChangedEventArgs> DateSelected;
    }

    public class Stepper : View
    {
        public double Maximum { get => Get(100.0); set => SetValue(value); }
        public double Value
        {
            get => Get<double>();
            // Clamps the value to the range 0 through Maximum; this stub has no Minimum property,
            // unlike Xamarin.Forms.
            set { if (SetValue(Math.Max(0, Math.Min(Maximum, value)))) ValueChanged?.Invoke(this, new ValueChangedEventArgs(Value)); }
        }
        public event EventHandler<ValueChangedEventArgs> ValueChanged;
    }

    public abstract class ItemsView : View
    {
        readonly ConditionalWeakTable<object, BindableObject> rows = new ConditionalWeakTable<object, BindableObject>();
        public IEnumerable ItemsSource { get => Get<IEnumerable>(); set => SetValue(value); }
        public DataTemplate ItemTemplate { get => Get<DataTemplate>(); set => SetValue(value); }
        public abstract object SelectedItem { get; set; }

        /// <summary>The items with the view made for each from the template, the item as its BindingContext.</summary>
        public IEnumerable<(object Item, BindableObject View)> Rows => (ItemsSource ?? new object[0]).Cast<object>().ToList()
            .Select(item => (item, rows.GetValue(item, i => (BindableObject)ItemTemplate.CreateContent(i))));
    }

    public class ListView : ItemsView
    {
        public override object SelectedItem
        {
            get => Get<object>();
            set { if (SetValue(value)) ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value)); }
        }
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public void NotifyRowTapped(object item)
        {
            SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
        }
    }

    public class CollectionView : ItemsView
    {
        public object ItemsLayout { get => Get<object>(); set => SetValue(value); }
        public override object SelectedItem
        {
            get => Get<object>();
            set { if (SetValue(value)) SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(value == null ? new object[0] : new[] { value })); }
        }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }

    public class GridItemsLayout : BindableObject
    {
        public int Span { get => Get(1); set => SetValue(value); }
    }

    public class Cell : Element { }

    public class TextCell : Cell
    {
        public string Text { get => Get<string>(); set => SetValue(value); }
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        public View View { get => Get<View>(); set => SetValue(value); }
        public IList<MenuItem> ContextActions => GetList<MenuItem>();
    }

    public class MenuItem : Element
    {
        public string Text { get => Get<string>(); set => SetValue(value); }
        public event EventHandler Clicked;
        public void Activate() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class ToolbarItem : MenuItem
    {
        public ImageSource IconImageSource { get => Get<ImageSource>(); set => SetValue(value); }
    }

    public class WebView : View
    {
        static readonly HttpClient http = new HttpClient();
        internal bool Shown;
        public string Text { get; private set; }
        public WebViewSource Source
        {
            get => Get<WebViewSource>();
            set { if (SetValue(value) && Shown) Load(); }
        }
        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;

        /// <summary>
        /// Downloads the URL as a string into Text, or stores the exception message on failure,
        /// instead of rendering a page.
        /// </summary>
        internal async void Load()
        {
            var url = (Source as UrlWebViewSource)?.Url;
            if (url == null) return;
            Navigating?.Invoke(this, new WebNavigatingEventArgs());
            try { Text = await http.GetStringAsync(url); }
            catch (Exception e) { Text = e.Message; }
            Navigated?.Invoke(this, new WebNavigatedEventArgs());
        }
    }

    public class WebViewSource
    {
        public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
    }

    public class UrlWebViewSource : WebViewSource
    {
        public string Url { get; set; }
    }

    public class ImageSource
    {
        public string File { get; private set; }
        public static ImageSource FromFile(string file) => new ImageSource { File = file };
        /// <summary>
        /// Ignores the assembly and keeps the resource name as if it were a file name.
        /// </summary>
        public static ImageSource FromResource(string resource, Assembly assembly) => new ImageSource { File = resource };
        public static implicit operator ImageSource(string file) => FromFile(file);
        public override string ToString() => File;
    }

    /// <summary>
    /// Holds only a name, so ToString gives, for example, "Gold" rather than the RGBA values that
    /// the Color in Xamarin.Forms prints.
    /// </summary>
    public struct Color
    {
        readonly string name;
        Color(string name) { this.name = name; }
        public static Color Black => new Color("Black");
        public static Color Red => new Color("Red");
        public static Color Gold => new Color("Gold");
        public static Color IndianRed => new Color("IndianRed");
        public static Color LightGray => new Color("LightGray");
        public static Color LightGreen => new Color("LightGreen");
        public override string ToString() => name;
    }

    public class TextChangedEventArgs : EventArgs { }

    public class DateChangedEventArgs : EventArgs { }

    public class WebNavigatingEventArgs : EventArgs { }

    public class WebNavigatedEventArgs : EventArgs { }

    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(double newValue) { NewValue = newValue; }
        public double NewValue { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object item) { Item = item; }
        public object Item { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) { SelectedItem = selectedItem; }
        public object SelectedItem { get; }
    }

    /// <summary>
    /// Carries only the current selection; the Xamarin.Forms arguments also carry
    /// PreviousSelection.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IReadOnlyList<object> currentSelection) { CurrentSelection = currentSelection; }
        public IReadOnlyList<object> CurrentSelection { get; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class iOS { }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public enum LargeTitleDisplayMode { Automatic, Always, Never }
}
