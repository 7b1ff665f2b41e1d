/*
 * Drives the app through the PhoneTest host against the local site server and checks what it
 * downloads, shows and caches in isolated storage, including when the network type changes or the
 * site stops answering. Each test begins with an empty store because the base constructor clears
 * it. Tests that need cached files therefore call Start while the site is up, and only then call
 * SiteUp(false) or change PHONE_NETWORK before starting or tapping again. Screens are compared as
 * text, so assertions match exact lines such as "TextBlock Title\n", where the newline keeps a
 * title from matching a longer one.
 */
using System.IO.IsolatedStorage;
using Xunit;

namespace VOA.Tests
{
    public class NetworkTests : PhoneTest
    {
        /// <summary>
        /// Isolated-store folder holding the cached files of the Scientists Study Sleep article,
        /// which NewsItemOpensTheArticleAndCachesIt lists and reads.
        /// </summary>
        const string Sleep = "http~__www.51voa.com_voa_special_english_sleep-43101.html";

        /// <summary>
        /// The store is fetched again on each use, so it reflects whatever the app has written by
        /// that point.
        /// </summary>
        static IsolatedStorageFile Store => IsolatedStorageFile.GetUserStoreForApplication();

        [Fact]
        public void StartOnWifiShowsLatestAndCatalogueFromTheSiteAndCachesTheFeeds()
        {
            // No toast should appear because the base constructor clears PHONE_NETWORK, unlike in
            // StartOnMobileNetworkAdvisesWifi.
            string latest = Start();
            Assert.DoesNotContain("Toast", latest);
            Assert.Contains("TextBlock Scientists Study Sleep\n", latest);
            Assert.Contains("TextBlock Scientists learn why people need sleep.", latest);
            string catalogue = Do("tap 目录");
            // Since . does not match a newline, each .* only skips the start of the following
            // line. The pattern therefore requires each heading and its items on consecutive lines
            // in this order, with Farmers Plant Early and Scientists Study Sleep each listed under
            // two groups.
            Assert.Matches("TextBlock English Learning\n.*Words And Their Stories\n.*Farmers Plant Early\n.*TextBlock Special English\n"
                + ".*Scientists Study Sleep\n.*Farmers Plant Early\n.*TextBlock Standard English\n.*Heavy Rain In The South\n.*Scientists Study Sleep\n", catalogue);
            Assert.DoesNotContain("ProgressGrid", catalogue);
            // Ordinal ordering sorts the upper-case names before "latest english". There is one
            // cached feed file per catalogue group plus the latest feed.
            Assert.Equal(new[] { "English Learning", "Special English", "Standard English", "latest english" }, Store.GetFileNames("xml/*").Order(StringComparer.Ordinal));
        }

        [Fact]
        public void LatestFeedReadAgainListsEachItemOnce()
        {
            Start();
            // A second DAO first reads the feed that Start cached, then downloads it twice. Each
            // download must replace the list through getDetails rather than append to it, so two
            // callbacks still leave each title once.
            var latest = new DetailDaoImp();
            var details = latest.LoadFromLocal();
            int told = 0;
            latest.getDetails = list => { details = list; told++; };
            latest.DownLoadFile();
            latest.DownLoadFile();
            // Lets both asynchronous downloads complete before their results are checked.
            Do("wait 1");
            Assert.Equal(new[] { "Scientists Study Sleep", "Farmers Plant Early" }, details.Select(detail => detail.Title));
            Assert.Equal(2, told);
        }

        [Fact]
        public void StartOnMobileNetworkAdvisesWifi()
        {
            // Set before Start so the app sees a mobile network at launch. The base constructor
            // clears it again for the next test.
            Environment.SetEnvironmentVariable("PHONE_NETWORK", "MobileBroadbandGsm");
            string screen = Start();
            Assert.Contains("Toast VOA: 建议在Wi-Fi下使用以节约浏览!", screen);
            Assert.Contains("TextBlock Scientists Study Sleep\n", screen);
        }

        [Fact]
        public void StartWithoutNetworkOffersSettingsAndReadsTheCache()
        {
            Start();
            // The first Start cached the feeds while online. From here the network reports none
            // and SiteUp(false) points every request at a closed port, so the next start can only
            // show cached content.
            Environment.SetEnvironmentVariable("PHONE_NETWORK", "None");
            SiteUp(false);
            // The queued ok answers the network message box, and the app then opens the WiFi
            // connection settings.
            string screen = Start("ok");
            Assert.Contains("MessageBox 网络信息: 网络不可用，是否进行设置? [ok/cancel]\n> ok\nConnectionSettingsTask: the WiFi settings", screen);
            Assert.Contains("TextBlock Scientists Study Sleep\n", screen);
            Assert.Contains("HyperlinkButton Heavy Rain In The South", Do("tap 目录"));
        }

        [Fact]
        public void StartWithTheSiteDownStopsLoading()
        {
            // The site is down before the first start, so nothing is cached. The catalogue must
            // still end its progress display instead of waiting.
            SiteUp(false);
            Start();
            Assert.DoesNotContain("ProgressGrid", Do("tap 目录"));
        }

        [Fact]
        public void FailedDownloadsHandTheirCallersNothing()
        {
            Start();
            // Both start as Stream.Null rather than null, so Assert.Null proves each callback ran
            // and passed null.
            Stream page = Stream.Null, html = Stream.Null;
            new DateAccess { onDownLoadOneFileCompletd = stream => page = stream }.DownLoadHTML("http://www.51voa.com/missing.html");
            new HtmlReader1("http://www.51voa.com/missing.html") { onDownLoadCompletd = stream => html = stream }.DownLoadHTML();
            Do("wait 1");
            Assert.Null(page);
            Assert.Null(html);
        }

        [Fact]
        public void NewsItemOpensTheArticleAndCachesIt()
        {
            Start();
            string summary = Do("tap Scientists Study Sleep");
            Assert.Contains("TextBlock #TitileTextBlock Scientists Study Sleep\n", summary);
            Assert.Contains("TextBlock #PubDateTextBlock 2012-3-15", summary);
            Assert.Contains("Image #NewsImage picture (316 bytes)", summary);
            Assert.Contains("TextBlock Scientists study sleep.\n          TextBlock People need rest.", Do("tap 字幕"));
            Assert.Contains("WebBrowser #ReadingWebBrowser Scientists Study Sleep 2012-3-15 Scientists study sleep. People need rest.", Do("tap 概要", "tap 阅读全文"));
            // The article leaves four files: page, picture, subtitles and its xml record.
            Assert.Equal(new[] { "News.htm", "News.jpg", "News.lrc", "News.xml" }, Store.GetFileNames(Sleep + "/*").Order());
            // The record keeps the picture's site path, while the picture itself is cached
            // separately as News.jpg.
            using (var xml = Store.OpenFile(Sleep + "/News.xml", FileMode.Open))
                Assert.Equal("/images/201203/sleep.jpg", System.Xml.Linq.XElement.Load(xml).Element("ImgUrl").Value);
        }

        [Fact]
        public void CatalogueItemOpensTheArticle()
        {
            Start();
            Assert.Contains("TextBlock #TitileTextBlock Heavy Rain In The South", Do("tap 目录", "tap Heavy Rain In The South"));
        }

        [Fact]
        public void ArticleWithoutAudioOrSubtitlesSaysSo()
        {
            Start();
            string summary = Do("tap Farmers Plant Early");
            Assert.Contains("AppBar: 播放 (disabled) Play2.png", summary);
            string subtitles = Do("tap 字幕");
            Assert.Contains("TextBlock 暂无字幕", subtitles);
            Assert.Contains("TextBlock #StateTextBlock 暂无音频", subtitles);
        }

        [Fact]
        public void BackPutsTheArticleInTheHistoryAndItsTileOpensTheCache()
        {
            Start();
            // Going back from an article adds it to the history, so both articles are opened and
            // left before the 最近 tab is shown.
            Do("tap Scientists Study Sleep", "back", "tap Farmers Plant Early", "back");
            string recent = Do("tap 最近");
            // An article without its own picture gets the app's default image, while the other
            // shows its cached 316-byte picture.
            Assert.Contains("HubTile Farmers Plant Early (Images/News1.jpg)", recent);
            Assert.Contains("HubTile Scientists Study Sleep (picture (316 bytes))", recent);
            // With the site down, the reopened article can only come from the cache. The tap
            // target is the tile text, including its picture label.
            SiteUp(false);
            string article = Do("tap Scientists Study Sleep (picture (316 bytes))");
            Assert.Contains("TextBlock #TitileTextBlock Scientists Study Sleep", article);
            Assert.Contains("Image #NewsImage picture (316 bytes)", article);
            // This subtitle line was not checked before, so it shows that the whole cached lrc is
            // read back.
            Assert.Contains("TextBlock Dreams remain a mystery.", Do("tap 字幕"));
        }

        [Fact]
        public void ReloadLoadsTheArticleAgain()
        {
            Start();
            Do("tap Scientists Study Sleep");
            // Reload and then subtitles. Assert.Single below checks that reloading did not add a
            // second copy of the lines.
            string reloaded = Do("tap 重新加载", "tap 字幕");
            Assert.Contains("TextBlock #TitileTextBlock Scientists Study Sleep", Do("tap 概要"));
            Assert.Single(reloaded.Split('\n'), line => line.Trim() == "TextBlock People need rest.");
        }
    }
}
