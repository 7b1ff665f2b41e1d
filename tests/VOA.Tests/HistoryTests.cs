/*
 * Drives the app through its screen commands to check the history and favourites lists. Reading an
 * article puts it at the top of the history and caches it in an isolated-storage folder named
 * after its url. Deleting or clearing history removes those folders, while deleting from or
 * clearing the favourites leaves them. The state these lists keep is also checked across a second
 * Start and when it is written through Address before the app launches.
 */
using System.IO.IsolatedStorage;
using Xunit;

namespace VOA.Tests
{
    public class HistoryTests : PhoneTest
    {
        /// <summary>
        /// Each folder name is the article's url with ':' turned into '~' and '/' into '_'.
        /// </summary>
        const string Sleep = "http~__www.51voa.com_voa_special_english_sleep-43101.html";
        const string Farm = "http~__www.51voa.com_voa_special_english_farm-43102.html";

        static bool Cached(string folder) => IsolatedStorageFile.GetUserStoreForApplication().DirectoryExists(folder);

        // Reads two articles, sleep then farm, so farm is the newest in the history.
        void ReadTwo()
        {
            Start();
            // Farm is read last, so it is the first entry of the history and the first tile on the
            // home page.
            Do("tap Scientists Study Sleep", "back", "tap Farmers Plant Early", "back");
            Assert.True(Cached(Sleep) && Cached(Farm));
        }

        [Fact]
        public void TileMenuDeletesFromHistoryAndAddsToFavourites()
        {
            ReadTwo();
            // Tap picks the first shown element with that text, which is in the newest tile's
            // menu, Farm's, so Farm is the one favourited and then deleted.
            Do("tap 最近", "tap 收藏");
            string screen = Do("tap 删除");
            Assert.DoesNotContain("HubTile Farmers Plant Early", screen);
            Assert.Contains("HubTile Scientists Study Sleep", screen);
            // Deleting from the home tiles removes the history entry's cached folder, yet the
            // favourite made a step earlier still lists it.
            Assert.False(Cached(Farm));
            Assert.Contains("HyperlinkButton Farmers Plant Early", Do("tap 收藏夹"));
        }

        [Fact]
        public void HistoryListsNewestFirstAndOpensAnEntry()
        {
            ReadTwo();
            // The four spaces are the indentation the screen gives at depth three, so the two
            // links must be adjacent siblings, newest first.
            Assert.Contains("HyperlinkButton Farmers Plant Early\n    HyperlinkButton Scientists Study Sleep", Do("tap 最近", "tap 历史记录"));
            Assert.Contains("TextBlock #TitileTextBlock Scientists Study Sleep", Do("tap Scientists Study Sleep"));
        }

        [Fact]
        public void HistoryDeletesOrFavouritesTheSelected()
        {
            ReadTwo();
            Do("tap 最近", "tap 历史记录");
            // With nothing selected, delete and favourite each show a toast ("no entry selected")
            // and change nothing.
            Assert.Contains("Toast VOA: 无选择条目!", Do("tap 删除"));
            Assert.Contains("Toast VOA: 无选择条目!", Do("tap 收藏"));
            // Select toggles an item in the multiselect list, so these two calls select both
            // entries.
            Assert.Contains("Toast VOA: 添加成功!", Do("select Scientists Study Sleep", "select Farmers Plant Early", "tap 收藏"));
            Assert.DoesNotContain("HyperlinkButton", Do("tap 删除"));
            Assert.False(Cached(Sleep) || Cached(Farm));
            // The favourites keep the history's order, Farm above Sleep.
            Assert.Contains("HyperlinkButton Farmers Plant Early\n    HyperlinkButton Scientists Study Sleep", Do("back", "tap 收藏夹"));
        }

        [Fact]
        public void HistoryClearEmptiesItWithItsFoldersAndAboutOpens()
        {
            ReadTwo();
            string cleared = Do("tap 最近", "tap 历史记录", "tap 清除");
            Assert.Contains("Toast VOA: 清除成功!", cleared);
            Assert.DoesNotContain("HyperlinkButton", cleared);
            Assert.False(Cached(Sleep) || Cached(Farm));
            Assert.Contains("== AboutPage ==", Do("tap 关于"));
        }

        [Fact]
        public void FavouritesListDeleteKeepsTheCacheAndOpens()
        {
            ReadTwo();
            // Farm is favourited from its tile first and Sleep from the history list after it, so
            // the favourites list shows the later addition, Sleep, on top.
            Do("tap 最近", "tap 收藏", "tap 历史记录", "select Scientists Study Sleep", "tap 收藏", "back");
            Assert.Contains("HyperlinkButton Scientists Study Sleep\n    HyperlinkButton Farmers Plant Early", Do("tap 收藏夹"));
            Assert.Contains("Toast VOA: 无选择条目!", Do("tap 删除"));
            Assert.DoesNotContain("Scientists Study Sleep", Do("select Scientists Study Sleep", "tap 删除"));
            Assert.True(Cached(Sleep));
            Assert.Contains("TextBlock #TitileTextBlock Farmers Plant Early", Do("tap Farmers Plant Early"));
        }

        [Fact]
        public void FavouritesClearAllEmptiesThem()
        {
            ReadTwo();
            string cleared = Do("tap 最近", "tap 收藏", "tap 收藏夹", "tap 清除所有");
            Assert.Contains("Toast VOA: 清除所有成功!", cleared);
            Assert.DoesNotContain("HyperlinkButton", cleared);
            // Clearing all favourites leaves the cached folders in place, unlike clearing the
            // history.
            Assert.True(Cached(Farm));
        }

        [Fact]
        public void HistoryAndFavouritesOutliveARestart()
        {
            ReadTwo();
            Do("tap 最近", "tap 收藏");
            // A second Start relaunches the app over the same isolated storage, so both lists must
            // come back from what was stored.
            Start();
            Assert.Contains("HubTile Scientists Study Sleep", Do("tap 最近"));
            Assert.Contains("HyperlinkButton Farmers Plant Early", Do("tap 收藏夹"));
        }

        [Fact]
        public void HomeShowsTheNineNewestTiles()
        {
            // The history is written through Address before Start, so the home page builds its
            // tiles from stored entries.
            var address = new Address();
            for (int i = 1; i <= 12; i++)
                address.Add(Postion.History, new Item { Title = "t" + i, Url = "u" + i, ImageUrl = "none" });
            Start();
            string recent = Do("tap 最近");
            // Of the twelve entries only the newest nine get tiles, t12 down to t4, so t3 is the
            // newest one left out.
            Assert.Equal(9, recent.Split('\n').Count(line => line.Contains("HubTile")));
            Assert.Contains("HubTile t12 ", recent);
            Assert.DoesNotContain("HubTile t3 ", recent);
        }

        [Fact]
        public void AboutPageSendsFeedbackRatesAndShares()
        {
            Start();
            Do("tap 最近", "tap 历史记录", "tap 关于");
            Assert.Contains("EmailComposeTask to: feedback@voa-app.example | subject: VOA 反馈信息 | body: 请键入内容！", Do("tap feedback@voa-app.example"));
            Assert.Contains("MarketplaceReviewTask", Do("tap 评价"));
            Assert.Contains("EmailComposeTask to:  | subject:  赶快使用Nimbo VOA吧 | body: Nimbo Voa 是一款不错的应用，快来试试吧:6c1a8a4e-3f0b-4d6e-9c57-2f1d0b7e5a11", Do("tap 分享"));
        }
    }
}
