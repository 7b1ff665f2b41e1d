/*
 * Checks the Address store directly, without the app's pages. The history keeps at most twenty
 * entries, newest first, and the entry it drops has its cached folder deleted. The favourites keep
 * every entry, and adding a url again moves it to the top without removing its folder.
 */
using System.IO.IsolatedStorage;
using Xunit;

namespace VOA.Tests
{
    public class AddressTests : PhoneTest
    {
        static Item Article(int i) => new Item { Title = "t" + i, Url = "http://x/" + i, ImageUrl = "none" };

        [Fact]
        public void HistoryKeepsTwentyAndDeletesTheDroppedFolderWhileFavouritesKeepAll()
        {
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            store.CreateDirectory("http~__x_1");
            store.CreateFile("http~__x_1/News.htm").Dispose();
            var address = new Address();
            // After 21 additions the history holds 21 down to 2, so entry 1 is dropped and its
            // folder goes with it.
            for (int i = 1; i <= 21; i++)
            {
                address.Add(Postion.History, Article(i));
                address.Add(Postion.Favorite, Article(i));
            }
            var history = address.AllObservableCollection(Postion.History);
            Assert.Equal(20, history.Count);
            Assert.Equal("http://x/21", history[0].Url);
            Assert.Equal("http://x/2", history[19].Url);
            Assert.False(store.DirectoryExists("http~__x_1"));
            Assert.Equal(21, address.AllObservableCollection(Postion.Favorite).Count);
        }

        [Fact]
        public void AddingAUrlAgainMovesItToTheTopAndKeepsItsFolder()
        {
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            store.CreateDirectory("http~__x_1");
            var address = new Address();
            address.Add(Postion.History, Article(1));
            address.Add(Postion.History, Article(2));
            // Adding url 1 again gives [1, 2] with no duplicate, and its folder stays.
            address.Add(Postion.History, Article(1));
            Assert.Equal(new[] { "http://x/1", "http://x/2" }, address.AllObservableCollection(Postion.History).Select(item => item.Url));
            Assert.True(store.DirectoryExists("http~__x_1"));
        }
    }
}
