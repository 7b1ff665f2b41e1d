/*
 * Checks the launch screen, navigation between the home, history, favourites and about pages, and
 * the prompt shown before exiting. Answers queued through Start are used by the message boxes in
 * order.
 */
using Xunit;

namespace VOA.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void StartShowsHomeAfterLaunching()
        {
            string screen = Start();
            Assert.Contains("[Launching]", screen);
            Assert.Contains("== HomePage ==", screen);
            Assert.Contains("Pivot Nimbo VOA: [最新] 最近 目录", screen);
        }

        [Fact]
        public void HistoryLinkOpensHistoryThenAboutAndBackReloadsHome()
        {
            Start();
            // Counting Loaded on this home instance shows it is reused: the count reaches one only
            // when the final back returns to it.
            var home = Phone.Frame.Content as Microsoft.Phone.Controls.PhoneApplicationPage;
            int loaded = 0;
            home.Loaded += (sender, e) => loaded++;
            string history = Do("tap 最近", "tap 历史记录");
            Assert.Contains("== RecentDetail ==", history);
            // The history starts empty, so no link buttons appear.
            Assert.DoesNotContain("HyperlinkButton", history);
            Assert.Contains("AppBar: 删除 appbar.delete.rest.png | 收藏 appbar.favs.addto.rest.png ; menu: 清除 | 关于", history);
            Assert.Contains("== AboutPage ==", Do("tap 关于"));
            Assert.Contains("== RecentDetail ==", Do("back"));
            Assert.Contains("== HomePage ==", Do("back"));
            Assert.Equal(1, loaded);
        }

        [Fact]
        public void FavouritesLinkOpensFavourites()
        {
            Start();
            string screen = Do("tap 最近", "tap 收藏夹");
            Assert.Contains("== CollectionPage ==", screen);
            Assert.Contains("AppBar: 删除 appbar.delete.rest.png ; menu: 清除所有", screen);
        }

        [Fact]
        public void BackOnHomeAsksBeforeClosing()
        {
            // cancel answers the first exit prompt and keeps the app open, and ok answers the
            // second and closes it.
            Start("cancel", "ok");
            string stay = Do("back");
            Assert.Contains("MessageBox 退出提示: 确认退出? [ok/cancel]", stay);
            Assert.Contains("== HomePage ==", stay);
            Assert.False(Phone.Closed);
            Assert.Contains("[Closing]", Do("back"));
            Assert.True(Phone.Closed);
        }
    }
}
