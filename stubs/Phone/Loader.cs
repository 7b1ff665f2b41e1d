// Stand-in of the Silverlight XAML parser for the phone stand-in: builds the objects a XAML file
// names and applies them to the component that loads it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Linq;

namespace Phone
{
    internal class Loader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        readonly object component;
        readonly Dictionary<string, object> names;

        // names is the component's name scope; null for a template's tree.
        internal Loader(object component, Dictionary<string, object> names)
        {
            this.component = component;
            this.names = names;
        }

        internal static void Load(object component, Uri uri)
        {
            var info = Application.GetResourceStream(uri) ?? throw new XamlParseException("No XAML resource " + uri);
            var names = new Dictionary<string, object>();
            if (component is FrameworkElement element)
                element.NameScope = names;
            new Loader(component, names).Apply(component, XElement.Load(info.Stream));
        }

        // The class a page's XAML file names in x:Class; null when the app has no such file.
        internal static Type ClassOf(string path)
        {
            var info = Application.GetResourceStream(new Uri("/" + PhoneHost.Current.App.GetName().Name + ";component" + path, UriKind.Relative));
            return info == null ? null : PhoneHost.Current.App.GetType(XElement.Load(info.Stream).Attribute(X + "Class").Value);
        }

        internal object Create(XElement xaml)
        {
            object created = Activator.CreateInstance(TypeOf(xaml.Name) ?? throw new XamlParseException("Unknown element " + xaml.Name));
            Apply(created, xaml);
            return created;
        }

        void Apply(object target, XElement xaml)
        {
            if (target is FrameworkTemplate template)
            {
                // Only the first child is kept, to be built later. Attributes of the template
                // element itself, such as TargetType, are not applied as Silverlight's parser
                // applies them.
                template.Xaml = xaml.Elements().First();
                template.Owner = component;
                return;
            }
            foreach (XAttribute attribute in xaml.Attributes())
                SetAttribute(target, attribute);
            foreach (XElement child in xaml.Elements())
            {
                string[] property = child.Name.LocalName.Split('.');
                if (property.Length == 1)
                {
                    var content = target.GetType().GetCustomAttribute<ContentPropertyAttribute>()
                        ?? throw new XamlParseException(target.GetType().Name + " takes no content");
                    Add(target, target.GetType().GetProperty(content.Name), Create(child), child);
                    continue;
                }
                PropertyInfo info = target.GetType().GetProperty(property[1]);
                if (info != null)
                    foreach (XElement value in child.Elements())
                        Add(target, info, Create(value), value);
                else
                    // An attached property (ContextMenuService.ContextMenu); layout ones are passed over.
                    TypeOf(child.Name.Namespace + property[0])?.GetMethod("Set" + property[1])
                        ?.Invoke(null, new[] { target, Create(child.Elements().First()) });
            }
        }

        void Add(object target, PropertyInfo property, object value, XElement xaml)
        {
            object current = property.GetValue(target);
            if (current is IDictionary dictionary)
                dictionary[xaml.Attribute(X + "Key").Value] = value;
            else if (current is IList list)
                list.Add(value);
            else
                property.SetValue(target, value);
        }

        void SetAttribute(object target, XAttribute attribute)
        {
            string name = attribute.Name.LocalName, text = attribute.Value;
            if (attribute.Name == X + "Name")
            {
                names?.Add(text, target);
                target.GetType().GetProperty("Name")?.SetValue(target, text);
            }
            if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None || name.Contains('.'))
                return;
            Type type = target.GetType();
            EventInfo handlerEvent = type.GetEvent(name);
            MethodInfo handler = component.GetType().GetMethod(text, Methods);
            PropertyInfo property = type.GetProperty(name);
            if (handlerEvent != null)
            {
                handlerEvent.AddEventHandler(target, Delegate.CreateDelegate(handlerEvent.EventHandlerType, component,
                    handler ?? throw new XamlParseException(component.GetType().Name + " has no handler " + text + " for " + name)));
                return;
            }
            if (handler != null && property == null)
                throw new XamlParseException(type.Name + " has no event " + name);
            object value = text;
            if (text.StartsWith("{StaticResource "))
            {
                string key = text.Substring(16).TrimEnd('}');
                // Keys starting with Phone are the phone theme's; the stand-in keeps none of them.
                if (key.StartsWith("Phone"))
                    return;
                value = Resource(component as FrameworkElement, key) ?? Resource(Application.Current, key)
                    ?? throw new XamlParseException("No resource " + key);
            }
            if (property == null || !property.CanWrite)
                return;
            // Only {StaticResource} and {Binding} are understood. Any other markup extension, such
            // as {x:Null}, falls through as literal text, which Silverlight's parser would
            // resolve.
            if (text.StartsWith("{Binding"))
                ((FrameworkElement)target).Bind(property, text.Substring(8).TrimEnd('}').Trim());
            else if (value is string s)
                property.SetValue(target, Convert(s, property.PropertyType));
            else
                property.SetValue(target, value);
        }

        static object Resource(object owner, string key)
        {
            object found = null;
            ((owner as FrameworkElement)?.Resources ?? (owner as Application)?.Resources)?.TryGetValue(key, out found);
            return found;
        }

        static object Convert(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(Uri))
                return new Uri(text, UriKind.RelativeOrAbsolute);
            // Types with no case above go through Convert.ChangeType, which lacks the XAML type
            // converters Silverlight uses for values such as colours or margins.
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        // The default xmlns names the System.Windows namespaces; clr-namespace: names one namespace.
        static Type TypeOf(XName name)
        {
            string ns = name.NamespaceName;
            return typeof(Loader).Assembly.GetTypes().Concat(PhoneHost.Current.App.GetTypes()).FirstOrDefault(t => t.Name == name.LocalName && t.IsPublic
                && (ns.StartsWith("clr-namespace:") ? t.Namespace == ns.Substring(14).Split(';')[0] : t.Namespace?.StartsWith("System.Windows") == true));
        }
    }
}
