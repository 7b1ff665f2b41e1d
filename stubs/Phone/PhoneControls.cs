// Stand-in of the Windows Phone SDK (Microsoft.Phone), its toolkit's controls, Coding4Fun's
// ToastPrompt and IsolatedStorageSettings, for the phone stand-in. Launchers print what they would
// open; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;
using Phone;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; } = new NavigationContext();
        public ApplicationBar ApplicationBar { get; set; }
        protected virtual void OnBackKeyPress(CancelEventArgs e) { }

        internal bool BackKeyPress()
        {
            var e = new CancelEventArgs();
            OnBackKeyPress(e);
            return !e.Cancel;
        }
    }

    // Navigates to the page a uri names, filling its query string; back returns to the page left before.
    public class PhoneApplicationFrame : ContentControl
    {
        readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        public PhoneApplicationFrame() { PhoneHost.Current.Frame = this; }
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool Navigate(Uri source)
        {
            PhoneHost.Current.Dispatcher.Post(_ => Show(source.OriginalString), null);
            return true;
        }

        void Show(string uri)
        {
            string[] parts = uri.Split('?', 2);
            Type type = Loader.ClassOf(parts[0]);
            if (type == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(type);
            page.NavigationService = new NavigationService(this);
            foreach (string pair in parts.Length > 1 ? parts[1].Split('&') : new string[0])
            {
                string[] nameValue = pair.Split('=', 2);
                page.NavigationContext.QueryString[Uri.UnescapeDataString(nameValue[0])] = Uri.UnescapeDataString(nameValue.Length > 1 ? nameValue[1] : "");
            }
            if (Content is PhoneApplicationPage left)
                backStack.Push(left);
            Enter(page);
        }

        /// <summary>
        /// Only Loaded and Unloaded are raised. The SDK's frame also calls the pages'
        /// OnNavigatedFrom and OnNavigatedTo, which this stub page does not have.
        /// </summary>
        void Enter(PhoneApplicationPage page)
        {
            (Content as PhoneApplicationPage)?.RaiseUnloaded();
            Content = page;
            page.RaiseLoaded();
            Navigated?.Invoke(this, new NavigationEventArgs());
        }

        // False when there is no page to go back to, so the app closes.
        internal bool GoBack()
        {
            if (!((PhoneApplicationPage)Content).BackKeyPress())
                return true;
            if (backStack.Count == 0)
                return false;
            Enter(backStack.Pop());
            return true;
        }
    }

    public class TransitionFrame : PhoneApplicationFrame { }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class Pivot : ItemsControl
    {
        int selectedIndex;
        public string Title { get; set; }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        internal override string Shown => Title + ": " + string.Join(" ", Items.OfType<PivotItem>().Select((item, i) => i == selectedIndex ? "[" + item.Header + "]" : item.Header));

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value)
                    return;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }

    // Shows the page of the app's isolated store that a relative uri names, as text without its tags.
    public class WebBrowser : Control
    {
        string text;
        internal override string Shown => text;

        public void Navigate(Uri uri)
        {
            var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication();
            text = "The page cannot be shown";
            if (store.FileExists(uri.OriginalString))
                using (var reader = new System.IO.StreamReader(store.OpenFile(uri.OriginalString, System.IO.FileMode.Open)))
                    text = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(reader.ReadToEnd(), "<[^>]*>", " "), @"\s+", " ").Trim();
        }
    }

    public class WrapPanel : Panel { }

    public class MultiselectList : ItemsControl
    {
        public IList SelectedItems { get; } = new List<object>();
        internal override bool IsSelected(int index) { return SelectedItems.Contains(View[index]); }

        internal override void Reset()
        {
            base.Reset();
            SelectedItems.Clear();
        }
    }

    public class LongListSelector : ItemsControl
    {
        public DataTemplate GroupHeaderTemplate { get; set; }

        internal override IEnumerable<FrameworkElement> Generate()
        {
            return View.SelectMany(group => new[] { Container(GroupHeaderTemplate, group) }
                .Concat(((IEnumerable)group).Cast<object>().Select(item => Container(ItemTemplate, item))));
        }
    }

    public class HubTile : Control
    {
        public string Title { get; set; }
        public ImageSource Source { get; set; }
        public string Notification { get; set; }
        public event EventHandler<GestureEventArgs> Tap;
        internal override string Shown => Title + " (" + Source + ")";

        internal override bool Press()
        {
            Tap?.Invoke(this, new GestureEventArgs());
            return true;
        }
    }

    public class ContextMenu : ItemsControl { }

    public static class ContextMenuService
    {
        public static void SetContextMenu(FrameworkElement element, ContextMenu value)
        {
            element.Menu = value;
            element.Adopt(value);
        }
    }

    public class MenuItem : Control
    {
        public object Header { get; set; }
        public object CommandParameter { get; set; }
        public event RoutedEventHandler Click;
        internal override string Shown => Header?.ToString();

        internal override bool Press()
        {
            Click?.Invoke(this, new RoutedEventArgs());
            return true;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    // Its lifetime events are printed as they are raised.
    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }
        /// <summary>
        /// Both modes are only stored here. On the phone, disabling them keeps the lock screen from
        /// engaging, or lets the app keep running under it.
        /// </summary>
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        /// <summary>
        /// Only Launching and Closing are raised, through Launch and Close; the phone also raises
        /// Activated and Deactivated when the app is returned to or left.
        /// </summary>
        public event EventHandler<ClosingEventArgs> Closing;

        internal void Launch()
        {
            PhoneHost.Current.Print("[Launching]");
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void Close()
        {
            PhoneHost.Current.Print("[Closing]");
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar
    {
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
        public bool IsVisible { get; set; } = true;
        public bool IsMenuEnabled { get; set; } = true;
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;
        internal void Press() { Click?.Invoke(this, EventArgs.Empty); }
        public override string ToString() { return Text + (IsEnabled ? "" : " (disabled)"); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
        public override string ToString() { return base.ToString() + " " + System.IO.Path.GetFileName(IconUri?.OriginalString); }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum ConnectionSettingsType { WiFi }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() { PhoneHost.Current.Print("EmailComposeTask to: " + To + " | subject: " + Subject + " | body: " + Body); }
    }

    public class MarketplaceReviewTask
    {
        public void Show() { PhoneHost.Current.Print("MarketplaceReviewTask: the store's review page of this app"); }
    }

    public class MarketplaceDetailTask
    {
        /// <summary>
        /// Has no Show here; the SDK's MarketplaceDetailTask has one that opens the item's store
        /// page.
        /// </summary>
        public string ContentIdentifier { get; set; }
    }

    public class ConnectionSettingsTask
    {
        public ConnectionSettingsType ConnectionSettingsType { get; set; }
        public void Show() { PhoneHost.Current.Print("ConnectionSettingsTask: the " + ConnectionSettingsType + " settings"); }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType { None, Ethernet, Wireless80211, MobileBroadbandGsm, MobileBroadbandCdma }

    // The network type is the setting PHONE_NETWORK, Wireless80211 when unset.
    public static class NetworkInterface
    {
        public static NetworkInterfaceType NetworkInterfaceType =>
            Enum.Parse<NetworkInterfaceType>(Environment.GetEnvironmentVariable("PHONE_NETWORK") ?? "Wireless80211");
    }
}

namespace Coding4Fun.Phone.Controls
{
    public class ToastPrompt
    {
        public string Title { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// TextOrientation is ignored, and Show only records the title and message with the host;
        /// Coding4Fun's ToastPrompt draws a prompt on the screen.
        /// </summary>
        public Orientation TextOrientation { get; set; }
        public void Show() { PhoneHost.Current.Toasts.Add(Title + ": " + Message); }
    }
}

namespace System.IO.IsolatedStorage
{
    // One dictionary for the app, kept as XML in the app's isolated store so that it outlives a restart.
    public sealed class IsolatedStorageSettings
    {
        const string FileName = "__ApplicationSettings.xml";
        static IsolatedStorageSettings applicationSettings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings => applicationSettings ??= Load();
        internal static void Forget() { applicationSettings = null; }

        public object this[string key] { get { return values[key]; } set { values[key] = value; } }
        public void Clear() { values.Clear(); }

        public bool TryGetValue<T>(string key, out T value)
        {
            bool found = values.TryGetValue(key, out object o) && o is T;
            value = found ? (T)o : default;
            return found;
        }

        /// <summary>
        /// Writes only when called; the phone's IsolatedStorageSettings also saves on its own when
        /// the app exits.
        /// </summary>
        public void Save()
        {
            var root = new XElement("Settings", values.Select(pair => new XElement("Value", new XAttribute("Key", pair.Key), pair.Value)));
            using (var file = IsolatedStorageFile.GetUserStoreForApplication().CreateFile(FileName))
                root.Save(file);
        }

        static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            // Values come back as strings, or as their first child element. A saved int or bool
            // therefore returns as text, and TryGetValue<int> or TryGetValue<bool> then gives
            // false. The phone's settings serialize values and return them with their types.
            if (store.FileExists(FileName))
                using (var file = store.OpenFile(FileName, FileMode.Open))
                    foreach (XElement value in XElement.Load(file).Elements())
                        settings.values[value.Attribute("Key").Value] = (object)value.Elements().FirstOrDefault() ?? value.Value;
            return settings;
        }
    }
}
