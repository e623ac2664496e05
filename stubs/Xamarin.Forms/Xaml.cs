// Stand-in for Xamarin.Forms (no registry here serves it), the XAML loader: builds the page from its
// embedded .xaml at run time, wires events to the page's methods, sets bindings and markup values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms
{
    public class DataTemplate
    {
        internal XElement Xml;
        internal Xaml.XamlLoader Loader;

        /// <summary>
        /// Takes the item and sets it as the new view's binding context, unlike Xamarin.Forms,
        /// whose CreateContent takes no argument and leaves the context to the hosting list.
        /// </summary>
        public object CreateContent(object item)
        {
            var view = (BindableObject)new Xaml.XamlLoader(Loader.Root).Create(Xml);
            view.BindingContext = item;
            return view;
        }
    }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The options are discarded, unlike Xamarin.Forms, which keeps them in the attribute's
        /// XamlCompilationOptions property.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions options) { }
    }

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2009/xaml";
            var assembly = callingType.Assembly;
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml")))
            {
                var root = XDocument.Load(assembly.GetManifestResourceStream(name)).Root;
                if ((string)root.Attribute(x + "Class") == callingType.FullName)
                {
                    var loader = new XamlLoader(view);
                    ((Element)(object)view).NameScope = loader.Names;
                    loader.Fill(view, root);
                }
            }
            return view;
        }
    }

    class XamlLoader
    {
        static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2009/xaml";
        public readonly object Root;
        public readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public XamlLoader(object root) { Root = root; }

        public object Create(XElement element)
        {
            if (element.Name.LocalName == "DataTemplate")
                return new DataTemplate { Xml = element.Elements().First(), Loader = this };
            var created = Activator.CreateInstance(ResolveType(element, element.Name.NamespaceName, element.Name.LocalName));
            Fill(created, element);
            return created;
        }

        static Type ResolveType(XElement element, string ns, string name)
        {
            if (!ns.StartsWith("clr-namespace:")) return typeof(View).Assembly.GetType("Xamarin.Forms." + name, true);
            var parts = ns.Substring(14).Split(';');
            if (parts.Length > 1) Assembly.Load(parts[1].Substring(9));
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(parts[0] + "." + name)).First(t => t != null);
        }

        public void Fill(object target, XElement element)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == x + "Name")
                {
                    Names[attribute.Value] = target;
                    ((Element)target).StyleId = attribute.Value;
                }
                else if (attribute.Name.Namespace == XNamespace.None)
                    SetMember(target, attribute.Name.LocalName, attribute.Value, element);
            }
            // Style elements are skipped, so no style is applied, unlike Xamarin.Forms.
            foreach (var child in element.Elements().Where(c => c.Name.LocalName != "Style"))
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    var property = target.GetType().GetCustomAttribute<ContentPropertyAttribute>()?.Name;
                    Add(target, property, Create(child), child);
                }
                else
                    foreach (var value in child.Elements().Where(c => c.Name.LocalName != "Style"))
                        Add(target, child.Name.LocalName.Substring(dot + 1), Create(value), value);
            }
        }

        void Add(object target, string property, object value, XElement element)
        {
            if (target is ResourceDictionary dictionary) { dictionary[(string)element.Attribute(x + "Key")] = value; return; }
            var member = target.GetType().GetProperty(property);
            if (member?.GetValue(target) is IList list && !(value is IList)) list.Add(value);
            else if (member != null && member.CanWrite) member.SetValue(target, value);
            else ((BindableObject)target).SetValue(value, property);
        }

        void SetMember(object target, string name, string text, XElement element)
        {
            var eventInfo = target.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                var method = Root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, Root, method));
                return;
            }
            var member = target.GetType().GetProperty(name);
            object value = text;
            if (text.StartsWith("{"))
            {
                value = Markup(text, element);
                if (value is Binding binding && (member == null || !typeof(BindingBase).IsAssignableFrom(member.PropertyType)))
                {
                    ((BindableObject)target).SetBinding(name, binding);
                    return;
                }
            }
            if (target is BindableObject bindable) bindable.SetProperty(name, value);
            else member.SetValue(target, BindableObject.Convert(value, member.PropertyType));
        }

        object Markup(string text, XElement element)
        {
            var body = text.Substring(1, text.Length - 2).Trim();
            var space = body.IndexOf(' ');
            var kind = space < 0 ? body : body.Substring(0, space);
            var args = new List<string>();
            var current = "";
            var quoted = false;
            foreach (var c in space < 0 ? "" : body.Substring(space + 1))
            {
                if (c == '\'') quoted = !quoted;
                else if (c == ',' && !quoted) { args.Add(current.Trim()); current = ""; }
                else current += c;
            }
            if (current.Trim().Length > 0) args.Add(current.Trim());
            // Looks only in the root page's Resources and throws when the key is absent, unlike
            // Xamarin.Forms, which also searches parent elements and the application's resources.
            if (kind == "StaticResource")
                return ((VisualElement)Root).Resources[args[0]];
            if (kind == "x:Static")
            {
                var colon = args[0].IndexOf(':');
                var lastDot = args[0].LastIndexOf('.');
                var type = ResolveType(element, element.GetNamespaceOfPrefix(args[0].Substring(0, colon)).NamespaceName, args[0].Substring(colon + 1, lastDot - colon - 1));
                var memberName = args[0].Substring(lastDot + 1);
                return type.GetProperty(memberName)?.GetValue(null) ?? type.GetField(memberName)?.GetValue(null);
            }
            // Any other extension name, not only Binding, becomes a Binding here, and keys other
            // than Path and StringFormat have no property to set, unlike the real Binding with
            // Mode, Converter and Source.
            var binding = new Binding();
            foreach (var arg in args)
            {
                var equals = arg.IndexOf('=');
                var key = equals < 0 ? "Path" : arg.Substring(0, equals).Trim();
                var value = equals < 0 ? arg : arg.Substring(equals + 1).Trim();
                typeof(Binding).GetProperty(key).SetValue(binding, value);
            }
            return binding;
        }
    }
}
