// Stand-in of Silverlight's System.Windows core for the phone stand-in: the application, the element
// base with its data context, bindings and name scope, and the message box. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Resources;
using Phone;

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost { public Settings Settings { get; } = new Settings(); }
    /// <summary>
    /// Setting EnableFrameRateCounter here only stores the flag; on the phone it turns on the
    /// on-screen frame-rate counters, and nothing is drawn here.
    /// </summary>
    public class Settings { public bool EnableFrameRateCounter { get; set; } }
}

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    /// <summary>
    /// These args carry no OriginalSource, which Silverlight's RoutedEventArgs provides.
    /// </summary>
    public class RoutedEventArgs : EventArgs { }
    public class ResourceDictionary : Dictionary<object, object> { }

    // The default value is the platform's Automatic: no length known yet, and reading TimeSpan throws.
    public struct Duration
    {
        readonly TimeSpan? timeSpan;
        public Duration(TimeSpan timeSpan) { this.timeSpan = timeSpan; }
        public bool HasTimeSpan => timeSpan.HasValue;
        public TimeSpan TimeSpan => timeSpan ?? throw new InvalidOperationException("The duration is Automatic: the media has not opened");
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception e) { ExceptionObject = e; }
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application() { Current = this; }
        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator) { Loader.Load(component, resourceLocator); }

        // "/Assembly;component/File" is a resource embedded in that assembly; any other relative uri a
        // file of the app's folder.
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string uri = uriResource.OriginalString;
            int i = uri.IndexOf(";component/");
            Stream stream;
            if (i >= 0)
                stream = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == uri.Substring(1, i - 1))
                    ?.GetManifestResourceStream(uri.Substring(i + 11));
            else
            {
                string path = Path.Combine(Path.GetDirectoryName(PhoneHost.Current.App.Location), uri.TrimStart('/'));
                stream = File.Exists(path) ? File.OpenRead(path) : null;
            }
            return stream == null ? null : new StreamResourceInfo(stream, null);
        }

        internal bool Handle(Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(e);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        object dataContext;
        bool ownDataContext;
        List<KeyValuePair<PropertyInfo, string>> bindings;
        internal Dictionary<string, object> NameScope;
        internal FrameworkElement Menu;

        public string Name { get; set; }
        public FrameworkElement Parent { get; private set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public event RoutedEventHandler Loaded, Unloaded;

        public object DataContext
        {
            get { return ownDataContext ? dataContext : Parent?.DataContext; }
            set { dataContext = value; ownDataContext = true; Rebind(); }
        }

        public object FindName(string name)
        {
            object found = null;
            NameScope?.TryGetValue(name, out found);
            return found;
        }

        // The logical children, the text the screen shows, and what a tap does (true when handled).
        internal virtual IEnumerable<FrameworkElement> Kids => Enumerable.Empty<FrameworkElement>();
        internal virtual string Shown => null;
        internal virtual bool Press() { return false; }

        internal void Bind(PropertyInfo property, string path)
        {
            (bindings ??= new List<KeyValuePair<PropertyInfo, string>>()).Add(new KeyValuePair<PropertyInfo, string>(property, path));
            Rebind();
        }

        // Applies this element's bindings to its data context, then its children's that inherit it.
        internal void Rebind()
        {
            object context = DataContext;
            foreach (var binding in bindings ?? Enumerable.Empty<KeyValuePair<PropertyInfo, string>>())
            {
                object value = binding.Value == "" || context == null ? context : context.GetType().GetProperty(binding.Value)?.GetValue(context);
                binding.Key.SetValue(this, binding.Key.PropertyType == typeof(string) ? value?.ToString() : value);
            }
            foreach (FrameworkElement kid in Kids.Append(Menu))
                if (kid != null && !kid.ownDataContext)
                    kid.Rebind();
        }

        internal void Adopt(object child)
        {
            if (child is FrameworkElement element)
            {
                element.Parent = this;
                element.Rebind();
            }
        }

        internal void RaiseLoaded() { Loaded?.Invoke(this, new RoutedEventArgs()); }
        internal void RaiseUnloaded() { Unloaded?.Invoke(this, new RoutedEventArgs()); }
    }

    public class DataTemplate : FrameworkTemplate { }

    // A template keeps its XAML and builds a fresh tree from it each time, with events hooked to
    // the page that holds it.
    public class FrameworkTemplate
    {
        internal System.Xml.Linq.XElement Xaml;
        internal object Owner;
        internal FrameworkElement Build() { return (FrameworkElement)new Loader(Owner, null).Create(Xaml); }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) { return Show(messageBoxText, "", MessageBoxButton.OK); }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            PhoneHost host = PhoneHost.Current;
            host.Print("MessageBox " + caption + ": " + messageBoxText + (button == MessageBoxButton.OK ? "" : " [ok/cancel]"));
            // An OK-only box returns OK at once and reads no answer, where the platform's Show
            // waits until the user dismisses the box. An OK/Cancel box takes its answer from the
            // host, and any answer but "ok" counts as Cancel.
            if (button == MessageBoxButton.OK)
                return MessageBoxResult.OK;
            return host.Answer() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}
