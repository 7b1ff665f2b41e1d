// Stand-in of the phone itself: loads the app, raises Launching, navigates to the manifest's start
// page, then takes one command a line and shows the current page as indented text. The program
// reads the commands from standard input; tests drive the same class in-process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Phone
{
    public class PhoneHost
    {
        readonly StringBuilder printed = new StringBuilder();

        public PhoneHost(Assembly app) { App = app; }
        public static PhoneHost Current { get; private set; }
        public Assembly App { get; }
        public PhoneApplicationFrame Frame { get; internal set; }
        public bool Closed { get; private set; }
        // Answers to OK/Cancel message boxes: the queued ones first, then ReadAnswer's.
        public Queue<string> Answers { get; } = new Queue<string>();
        public Func<string> ReadAnswer { get; set; }
        // Where what is printed goes at once (the program's console); else Start and Do return it.
        public TextWriter Echo { get; set; }
        internal Dispatcher Dispatcher { get; } = new Dispatcher();
        internal List<string> Toasts { get; } = new List<string>();

        public static int Main(string[] args)
        {
            var host = new PhoneHost(Assembly.LoadFrom(Path.GetFullPath(args[0]))) { ReadAnswer = Console.ReadLine, Echo = Console.Out };
            try
            {
                host.Start();
                string line;
                while (!host.Closed && (line = Console.ReadLine()) != null)
                    host.Do(line);
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("The app stopped: " + e);
                return 1;
            }
        }

        public string Start()
        {
            Current = this;
            IsolatedStorageSettings.Forget();
            Dispatcher.Run(() =>
            {
                Activator.CreateInstance(App.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
                PhoneApplicationService.Current.Launch();
                string manifest = Path.Combine(Path.GetDirectoryName(App.Location), "WMAppManifest.xml");
                string page = XElement.Load(manifest).Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
                Frame.Navigate(new Uri("/" + page, UriKind.Relative));
            });
            return Screen();
        }

        // tap TEXT, select TEXT, drag NAME VALUE, back, wait SECONDS, quit.
        public string Do(string command)
        {
            Print("> " + command);
            string[] words = command.Trim().Split(' ', 2);
            string text = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "tap": Dispatcher.Run(() => Tap(text)); break;
                case "select": Dispatcher.Run(() => Select(text)); break;
                case "drag": Dispatcher.Run(() => Drag(text.Split(' ')[0], double.Parse(text.Split(' ')[1]))); break;
                // Back on the first page ends the app, as the phone's Back key does when there is
                // no page left to go back to.
                case "back": Dispatcher.Run(() => { if (!Frame.GoBack()) Close(); }); break;
                case "wait": Dispatcher.Run(null, TimeSpan.FromSeconds(double.Parse(text))); break;
                case "quit": Closed = true; break;
                default: Print("Commands: tap TEXT, select TEXT, drag NAME VALUE, back, wait SECONDS, quit"); break;
            }
            return Screen();
        }

        internal void Print(string line)
        {
            printed.AppendLine(line);
            Echo?.WriteLine(line);
        }

        internal string Answer()
        {
            string answer = Answers.Count > 0 ? Answers.Dequeue() : ReadAnswer?.Invoke() ?? throw new InvalidOperationException("No answer for the message box");
            Print("> " + answer);
            return answer;
        }

        void Close()
        {
            PhoneApplicationService.Current.Close();
            Closed = true;
        }

        PhoneApplicationPage Page => Frame?.Content as PhoneApplicationPage;

        // The page's shown elements with their depth: collapsed ones are left out, a pivot shows its selected item.
        static IEnumerable<(FrameworkElement Element, int Depth)> Shown(FrameworkElement element, int depth)
        {
            if (element.Visibility == Visibility.Collapsed)
                yield break;
            yield return (element, depth);
            var kids = element is Pivot pivot ? pivot.Kids.Skip(pivot.SelectedIndex).Take(1) : element.Kids;
            foreach (FrameworkElement kid in kids.Append(element.Menu).Where(k => k != null))
                foreach (var shown in Shown(kid, depth + 1))
                    yield return shown;
        }

        string Screen()
        {
            var screen = new StringBuilder();
            if (Page != null && !Closed)
            {
                screen.AppendLine("== " + Page.GetType().Name + " ==");
                foreach (var (element, depth) in Shown(Page, 0).Skip(1))
                {
                    var owner = element.Parent as ItemsControl;
                    bool selected = owner != null && owner.IsSelected(owner.Kids.ToList().IndexOf(element));
                    screen.AppendLine(new string(' ', 2 * depth - 2) + element.GetType().Name + (element.Name == null ? "" : " #" + element.Name)
                        + (element.Shown == null ? "" : " " + element.Shown) + (selected ? " *" : "")
                        + (element is Control control && !control.IsEnabled ? " (disabled)" : ""));
                }
                ApplicationBar bar = Page.ApplicationBar;
                if (bar != null && bar.IsVisible)
                    screen.AppendLine("AppBar: " + string.Join(" | ", bar.Buttons.Cast<object>()) + (bar.IsMenuEnabled ? " ; menu: " + string.Join(" | ", bar.MenuItems.Cast<object>()) : ""));
            }
            foreach (string toast in Toasts)
                screen.AppendLine("Toast " + toast);
            Toasts.Clear();
            Print(screen.ToString().TrimEnd());
            string all = printed.ToString();
            printed.Clear();
            return all;
        }

        FrameworkElement Find(string text)
        {
            return Shown(Page, 0).Select(shown => shown.Element).FirstOrDefault(e => e.Name == text || e.Shown == text);
        }

        void Tap(string text)
        {
            foreach (var (element, _) in Shown(Page, 0))
            {
                int header = element is Pivot pivot ? pivot.Items.OfType<PivotItem>().Select(item => item.Header).ToList().IndexOf(text) : -1;
                if (header >= 0)
                {
                    ((Pivot)element).SelectedIndex = header;
                    return;
                }
                if (element.Name == text || element.Shown == text)
                {
                    // The tap goes up to the first element that takes it, as a routed event does.
                    for (FrameworkElement e = element; e != null; e = e.Parent)
                        if (e.Press())
                            return;
                    break;
                }
            }
            ApplicationBar bar = Page.ApplicationBar;
            var item = bar == null || !bar.IsVisible ? null : bar.Buttons.Cast<ApplicationBarMenuItem>()
                .Concat(bar.IsMenuEnabled ? bar.MenuItems.Cast<ApplicationBarMenuItem>() : Enumerable.Empty<ApplicationBarMenuItem>())
                .FirstOrDefault(i => i.Text == text);
            if (item != null && item.IsEnabled)
                item.Press();
            else if (item == null)
                Print("Nothing to tap is shown as " + text);
        }

        void Select(string text)
        {
            for (FrameworkElement e = Find(text); e != null; e = e.Parent)
                if (e.Parent is MultiselectList list)
                {
                    object item = list.View[list.Kids.ToList().IndexOf(e)];
                    if (list.SelectedItems.Contains(item))
                        list.SelectedItems.Remove(item);
                    else
                        list.SelectedItems.Add(item);
                    return;
                }
            Print("No list item is shown as " + text);
        }

        void Drag(string name, double value)
        {
            if (Find(name) is Slider slider && slider.IsEnabled)
                slider.Drag(value);
            else
                Print("No slider to drag is shown as " + name);
        }
    }

    // The UI thread: work posted to it (WebClient's completions among it) runs in order on the
    // thread that runs it, and timers tick between.
    internal class Dispatcher : SynchronizationContext
    {
        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        readonly AutoResetEvent posted = new AutoResetEvent(false);
        int running;
        internal List<DispatcherTimer> Timers { get; } = new List<DispatcherTimer>();

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Enqueue(() => d(state));
            posted.Set();
        }

        /// <summary>
        /// The base SynchronizationContext's OperationStarted and OperationCompleted do nothing.
        /// These count pending operations so that Run keeps going while any is outstanding, and
        /// each completion wakes the loop.
        /// </summary>
        public override void OperationStarted() { Interlocked.Increment(ref running); }
        public override void OperationCompleted() { Interlocked.Decrement(ref running); posted.Set(); }
        public override SynchronizationContext CreateCopy() { return this; }

        // Runs the thread for the given time, else until nothing has been posted or awaited for a short while.
        internal void Run(Action work, TimeSpan? time = null)
        {
            SetSynchronizationContext(this);
            if (work != null)
                Post(_ => work(), null);
            var clock = Stopwatch.StartNew();
            var idle = Stopwatch.StartNew();
            // The phone's UI thread runs for the app's whole life, but this loop ends. With a time
            // given it stops after that time. With none, it stops once 100 ms pass with no posted
            // work run and no operation pending, or after 30 seconds in any case, so each command
            // returns.
            while (time == null ? idle.ElapsedMilliseconds < 100 && clock.Elapsed.TotalSeconds < 30 : clock.Elapsed < time)
            {
                if (running > 0)
                    idle.Restart();
                if (queue.TryDequeue(out Action action))
                {
                    Execute(action);
                    idle.Restart();
                }
                else if (Timers.FirstOrDefault(t => t.Due <= DateTime.UtcNow) is DispatcherTimer due)
                    Execute(due.Fire);
                else
                    posted.WaitOne(5);
            }
        }

        // An exception the app leaves unhandled ends it, as on the phone.
        static void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e) when (Application.Current?.Handle(e) == true)
            {
            }
        }
    }
}
