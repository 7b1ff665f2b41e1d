using System.IO.IsolatedStorage;
using System.Net;
using Phone;
using Site;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VOA.Tests
{
    // Starts the app as the phone does, on an empty isolated store, with the site stand-in as its proxy.
    public abstract class PhoneTest
    {
        static readonly int SitePort = new SiteServer(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/Site/www")).Start();
        protected PhoneHost Phone;

        protected PhoneTest()
        {
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
            IsolatedStorageSettings.ApplicationSettings.Clear();
            Environment.SetEnvironmentVariable("PHONE_NETWORK", null);
            SiteUp(true);
        }

        protected static void SiteUp(bool up)
        {
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + (up ? SitePort : 9));
        }

        // Starts (or restarts) the app; answers go to its OK/Cancel message boxes.
        protected string Start(params string[] answers)
        {
            Phone = new PhoneHost(typeof(App).Assembly);
            foreach (string answer in answers)
                Phone.Answers.Enqueue(answer);
            return Phone.Start();
        }

        // Runs the commands and gives the last screen.
        protected string Do(params string[] commands)
        {
            return commands.Select(Phone.Do).ToList().Last();
        }
    }
}
