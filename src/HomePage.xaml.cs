/*
 * Home page that shows recently viewed items, the latest news list and grouped categories. Every
 * Loaded event rebuilds the recent strip. Only the first load fetches news and categories, using
 * the local copies when there is no network and downloads otherwise. The network state is read
 * once, when the page is constructed. Click and tap handlers pass the chosen URL, escaped, to
 * DetailPage. Its context menu removes an item from History or adds it to Favorite, and the back
 * key asks for confirmation before leaving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using VOA;
using Coding4Fun.Phone.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Tasks;
using System.ComponentModel;
using System.IO;


//Home页面
namespace VOA
{
    public partial class HomePage : PhoneApplicationPage
    {
        private delegate void LoadResource();
        public HomePage()
        {
            InitializeComponent();
            Loaded +=new RoutedEventHandler(HomePage_Loaded);
        }
        /// <summary>
        /// Loaded fires again when returning to this page, so this flag limits fetching to the
        /// first time.
        /// </summary>
        bool firstLoad = true;
        /// <summary>
        /// Captured at construction and not rechecked, so a later change in connectivity is not
        /// seen by this page instance.
        /// </summary>
        string netstatu = NetDivice.GetNetStates();
        public void HomePage_Loaded(object sender,RoutedEventArgs e)
        {
            LoadRecent();
            //仅在第一次启动时更新
            if (!firstLoad)
                return;
            LoadNews();
            firstLoad = false;

            ItemDaoImp itemDaImp = new ItemDaoImp();
            if (netstatu == "none")
            {
                // Offers to open the Wi-Fi settings.
                MessageBoxResult result = MessageBox.Show("网络不可用，是否进行设置?", "网络信息", MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    ConnectionSettingsTask connectionSettingsTask = new ConnectionSettingsTask
                    {
                        ConnectionSettingsType = ConnectionSettingsType.WiFi
                    };
                    connectionSettingsTask.Show();
                }
                //当没有网络时，无法通过网络进行更新，则直接从本地获取数据
                LoadGroup(itemDaImp.LoadFromLocal());
                return;
            }

            //当不处于Wi-Fi环境下提示用户
            if (netstatu != "wifi")
            {
                ToastPrompt toastPrompt = new ToastPrompt
                {
                    Title = "VOA",
                    Message = "建议在Wi-Fi下使用以节约浏览!",
                    TextOrientation = System.Windows.Controls.Orientation.Vertical
                };
                toastPrompt.Show();
            }
            //更新目录文件

            itemDaImp.DownLoadFile();
            // LoadGroup receives the item list once the download completes.
            itemDaImp.getItemList += new ItemDaoImp.GetItemList(LoadGroup);
        }
        public void LoadGroup(List<Item> list)
        {
            //linq 语法合集
            var items = from item in list
                        group item by item.Sort into NewGroup
                        orderby NewGroup.Key
                        select new Group<string,Item>(NewGroup.Key, NewGroup);
            longListSelector.ItemsSource = items;
            //关闭进度条
            ProgressGrid.Visibility = Visibility.Collapsed;
        }
        //加载文件
        public void LoadNews()
        {
            DetailDaoImp dImp = new DetailDaoImp();
            //从网络更新数据
            if (netstatu == "none")
            {
                // Without a network the saved feed is shown instead.
                NewsListBox.DataContext = dImp.LoadFromLocal();
                return;
            }
            dImp.DownLoadFile();
            dImp.getDetails += new DetailDaoImp.GetDetails(details => { NewsListBox.DataContext = details; });

        }
        private void LoadRecent()
        {
            // Cleared first because this runs on every Loaded and would otherwise duplicate
            // entries.
            RecentWarp.Children.Clear();
            ContentControl contentControl = null;
            Address address = new Address();
            BitmapImage bitmapImage;
            int i=0;
            FileControl filecontrol = new FileControl();
            foreach(Item item in address.RecentObservableCollection())
            {
                bitmapImage = new BitmapImage();
                // "none" marks an item with no saved image; a bundled placeholder image is used.
                if(item.ImageUrl=="none")
                    bitmapImage.UriSource=new Uri("Images/News1.jpg",UriKind.Relative);
                else
                    using (Stream imageStream = filecontrol.GetFileStream(item.ImageUrl))
                        bitmapImage.SetSource(imageStream);
                item.ImageResource = bitmapImage;
                // Sort is replaced by the position in the strip so ItemDelete_Click can find the
                // control: the third item gets "2" and is RecentWarp.Children[2].
                item.Sort = i.ToString();
                contentControl = new ContentControl();
                contentControl.Template = Resources["RecentItemTemplate"] as ControlTemplate;
                contentControl.DataContext = item;
                RecentWarp.Children.Add(contentControl);

                i++;
            }
        }
        //最新事件
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            string url = button.CommandParameter.ToString();
            // Escaping keeps the whole URL as one query value even if it contains '&' or '?'.
            NavigationService.Navigate(new Uri("/DetailPage.xaml?url=" + Uri.EscapeDataString(url), UriKind.Relative));
        }
        //二级列表点击事件
        private void NewsItemTemplate(object sender, RoutedEventArgs e)
        {
            HyperlinkButton hyperlinkButton = sender as HyperlinkButton;
            string url = hyperlinkButton.CommandParameter.ToString();
            NavigationService.Navigate(new Uri("/DetailPage.xaml?url=" + Uri.EscapeDataString(url), UriKind.Relative));
        }
        //目录点击事件
        private void HubTile_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            HubTile tile = sender as HubTile;
            // The tile's Notification text carries the target URL.
            string url=tile.Notification;
            NavigationService.Navigate(new Uri("/DetailPage.xaml?url=" + Uri.EscapeDataString(url), UriKind.Relative));
        }
        private void ItemDelete_Click(object sender, RoutedEventArgs e)
        {
            var itemMenu=sender as MenuItem;
            Item item = itemMenu.CommandParameter as Item;
            Address address = new Address();
            address.Delete(Postion.History, item,true);
            // Collapsed rather than removed, so the indexes stored in the other items' Sort stay
            // valid until the next LoadRecent.
            RecentWarp.Children[int.Parse(item.Sort)].Visibility = Visibility.Collapsed;
        }
        private void ItemAdd_Click(object sender, RoutedEventArgs e)
        {
            var itemMenu = sender as MenuItem;
            Item item = itemMenu.CommandParameter as Item;
            Address address = new Address();
            address.Add(Postion.Favorite, item);

        }
        //返回键确认
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            //离开时退出
            if (MessageBox.Show("确认退出?", "退出提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Leaving Cancel false lets the back navigation proceed; otherwise the page stays.
                e.Cancel = false;
                base.OnBackKeyPress(e);
            }
            else { e.Cancel = true; }
        }
    }
}
