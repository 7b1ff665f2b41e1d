// Stand-in of Silverlight's controls, media, timer, input, navigation and resource types for the
// phone stand-in: they hold their properties and raise their events; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Phone;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }
    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public class UIElementCollection : Collection<UIElement>
    {
        readonly FrameworkElement owner;
        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }
        protected override void InsertItem(int index, UIElement item) { base.InsertItem(index, item); owner.Adopt(item); }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        internal override IEnumerable<FrameworkElement> Kids => Children.OfType<FrameworkElement>();
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        internal override string Shown => Text;
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        internal override string Shown => Source?.ToString();
    }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class ControlTemplate : FrameworkTemplate { }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        object content;
        ControlTemplate template;
        FrameworkElement templated;

        public object Content { get { return content; } set { content = value; Adopt(value); } }
        public ControlTemplate Template { get { return template; } set { template = value; templated = value?.Build(); Adopt(templated); } }
        internal override IEnumerable<FrameworkElement> Kids => new[] { templated ?? content as FrameworkElement }.Where(k => k != null);
        internal override string Shown => content is FrameworkElement ? null : content?.ToString();
    }

    public class ButtonBase : ContentControl
    {
        public object CommandParameter { get; set; }
        public event RoutedEventHandler Click;

        internal override bool Press()
        {
            if (IsEnabled)
                Click?.Invoke(this, new RoutedEventArgs());
            return true;
        }
    }

    public class Button : ButtonBase { }

    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }

        internal override bool Press()
        {
            base.Press();
            if (IsEnabled && NavigateUri != null)
                PhoneHost.Current.Frame.Navigate(NavigateUri);
            return true;
        }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        IEnumerable itemsSource;
        DataTemplate itemTemplate;
        List<FrameworkElement> containers;

        public ItemsControl() { Items.CollectionChanged += (sender, e) => Reset(); }
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
        public IEnumerable ItemsSource { get { return itemsSource; } set { itemsSource = value; Reset(); } }
        public DataTemplate ItemTemplate { get { return itemTemplate; } set { itemTemplate = value; Reset(); } }

        internal IList<object> View => itemsSource?.Cast<object>().ToList() ?? (IList<object>)Items;
        internal override IEnumerable<FrameworkElement> Kids => containers ??= Generate().ToList();
        internal virtual void Reset() { containers = null; }
        internal virtual bool IsSelected(int index) { return false; }
        internal virtual IEnumerable<FrameworkElement> Generate() { return View.Select(item => Container(itemTemplate, item)); }

        // An item is shown through the template, as itself when it is an element, else as its text.
        internal FrameworkElement Container(DataTemplate template, object item)
        {
            FrameworkElement container = template?.Build() ?? item as FrameworkElement ?? new TextBlock { Text = item?.ToString() };
            if (template != null)
                container.DataContext = item;
            Adopt(container);
            return container;
        }
    }

    public class ListBox : ItemsControl
    {
        /// <summary>
        /// Setting it raises no event, because this ListBox has no SelectionChanged; Silverlight's
        /// ListBox raises SelectionChanged when the selection changes.
        /// </summary>
        public int SelectedIndex { get; set; } = -1;
        public object SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < View.Count ? View[SelectedIndex] : null; }
            set { SelectedIndex = View.IndexOf(value); }
        }
        /// <summary>
        /// Does nothing in this stub; Silverlight's ListBox scrolls its list so that the item comes
        /// into view.
        /// </summary>
        public void ScrollIntoView(object item) { }
        internal override bool IsSelected(int index) { return index == SelectedIndex; }
    }

    public class Slider : Control
    {
        /// <summary>
        /// Value is stored as given. Unlike Silverlight's Slider, it is not held between 0 and
        /// Maximum and raises no ValueChanged.
        /// </summary>
        public double Value { get; set; }
        public double Maximum { get; set; } = 10;
        public event EventHandler<MouseEventArgs> MouseMove;
        internal override string Shown => Value.ToString("0.#") + "/" + Maximum.ToString("0.#");

        internal void Drag(double value)
        {
            Value = value;
            MouseMove?.Invoke(this, new MouseEventArgs());
        }
    }

    // Opens its Source over HTTP as the app's downloads do, takes its length from the MP3 frame
    // header's bitrate and the byte count, and keeps the clock while playing. No sound is made.
    public class MediaElement : FrameworkElement
    {
        static readonly int[] Mpeg1Rates = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] Mpeg2Rates = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        readonly Stopwatch clock = new Stopwatch();
        Uri source;
        TimeSpan start;
        bool opened, playWhenOpened;
        DispatcherTimer ending;

        public MediaElementState CurrentState { get; private set; }
        public Duration NaturalDuration { get; private set; }
        public double BufferingProgress { get; private set; }
        public TimeSpan BufferingTime { get; set; }
        /// <summary>
        /// Defaults to 0 and affects nothing here; Silverlight's MediaElement starts at 0.5.
        /// </summary>
        public double Volume { get; set; }
        public bool AutoPlay { get; set; } = true;
        public event RoutedEventHandler CurrentStateChanged, BufferingProgressChanged, MediaEnded;
        internal override string Shown => CurrentState.ToString();

        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                opened = false;
                NaturalDuration = default;
                Stop();
                SetState(MediaElementState.Opening);
                var client = new WebClient();
                client.DownloadDataCompleted += (sender, e) => { if (ReferenceEquals(source, value)) Open(e); };
                client.DownloadDataAsync(value);
            }
        }

        public TimeSpan Position
        {
            get
            {
                TimeSpan position = start + clock.Elapsed;
                if (!NaturalDuration.HasTimeSpan)
                    return start;
                return position < NaturalDuration.TimeSpan ? position : NaturalDuration.TimeSpan;
            }
            set
            {
                start = value;
                if (clock.IsRunning)
                    clock.Restart();
            }
        }

        public void Play()
        {
            playWhenOpened = !opened;
            if (!opened || CurrentState == MediaElementState.Playing)
                return;
            clock.Restart();
            SetState(MediaElementState.Playing);
            if (ending == null)
            {
                ending = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };
                ending.Tick += (sender, e) =>
                {
                    if (Position < NaturalDuration.TimeSpan)
                        return;
                    Pause();
                    Raise(MediaEnded);
                };
            }
            ending.Start();
        }

        public void Pause()
        {
            if (CurrentState != MediaElementState.Playing)
                return;
            start = Position;
            clock.Reset();
            ending.Stop();
            SetState(MediaElementState.Paused);
        }

        public void Stop()
        {
            start = TimeSpan.Zero;
            clock.Reset();
            ending?.Stop();
            if (opened)
                SetState(MediaElementState.Stopped);
        }

        void Open(DownloadDataCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // A failed download only sets Closed. Silverlight's MediaElement raises
                // MediaFailed, an event this stub does not have.
                SetState(MediaElementState.Closed);
                return;
            }
            byte[] mp3 = e.Result;
            int i = mp3.Length > 10 && mp3[0] == 'I' && mp3[1] == 'D' && mp3[2] == '3' ? 10 + (mp3[6] << 21 | mp3[7] << 14 | mp3[8] << 7 | mp3[9]) : 0;
            while (i + 2 < mp3.Length && !(mp3[i] == 0xFF && (mp3[i + 1] & 0xE0) == 0xE0))
                i++;
            int kbps = i + 2 < mp3.Length ? ((mp3[i + 1] & 0x18) == 0x18 ? Mpeg1Rates : Mpeg2Rates)[Math.Min(mp3[i + 2] >> 4, 14)] : 0;
            NaturalDuration = new Duration(kbps == 0 ? TimeSpan.Zero : TimeSpan.FromSeconds((mp3.Length - i) * 8.0 / (kbps * 1000)));
            // Progress jumps from 0 to 1 once the whole file has arrived; Silverlight's
            // MediaElement reports it step by step as its buffer fills.
            BufferingProgress = 1;
            Raise(BufferingProgressChanged);
            opened = true;
            SetState(MediaElementState.Stopped);
            if (AutoPlay || playWhenOpened)
                Play();
        }

        void SetState(MediaElementState state)
        {
            CurrentState = state;
            Raise(CurrentStateChanged);
        }

        void Raise(RoutedEventHandler handler) { PhoneHost.Current.Dispatcher.Post(_ => handler?.Invoke(this, new RoutedEventArgs()), null); }
    }
}

namespace System.Windows.Media
{
    public enum MediaElementState { Closed, Opening, Buffering, Playing, Paused, Stopped }
    public class ImageSource { }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        byte[] picture;
        public Uri UriSource { get; set; }

        public void SetSource(Stream streamSource)
        {
            // The bytes are kept as they are, not decoded the way Silverlight's BitmapImage
            // decodes the picture.
            var copy = new MemoryStream();
            streamSource.CopyTo(copy);
            picture = copy.ToArray();
        }

        public override string ToString() { return UriSource?.OriginalString ?? "picture (" + picture?.Length + " bytes)"; }
    }
}

namespace System.Windows.Threading
{
    // Ticks through the phone's dispatcher, no more often than every 10 ms.
    public class DispatcherTimer
    {
        internal DateTime Due;
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            Due = DateTime.UtcNow + Step;
            if (!PhoneHost.Current.Dispatcher.Timers.Contains(this))
                PhoneHost.Current.Dispatcher.Timers.Add(this);
        }

        public void Stop() { PhoneHost.Current.Dispatcher.Timers.Remove(this); }

        TimeSpan Step => Interval < TimeSpan.FromMilliseconds(10) ? TimeSpan.FromMilliseconds(10) : Interval;

        internal void Fire()
        {
            Due = DateTime.UtcNow + Step;
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs { }
    public class GestureEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Navigation
{
    /// <summary>
    /// Carries no Uri or Content, unlike Silverlight's NavigationEventArgs.
    /// </summary>
    public class NavigationEventArgs : EventArgs { }
    public class NavigationFailedEventArgs : EventArgs { }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    public sealed class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;
        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }
        /// <summary>
        /// Only Navigate is offered; Silverlight's NavigationService also has GoBack and CanGoBack.
        /// </summary>
        public bool Navigate(Uri source) { return frame.Navigate(source); }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        /// <summary>
        /// contentType is dropped; Silverlight's StreamResourceInfo keeps it as ContentType.
        /// </summary>
        public StreamResourceInfo(Stream stream, string contentType) { Stream = stream; }
        public Stream Stream { get; }
    }
}
