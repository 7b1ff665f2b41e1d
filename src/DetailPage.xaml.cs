/*
 * Shows one article as web text, picture, title, date, a lyric list and an audio player. On first
 * load the page reads the article address from the query string, builds a MediaElement and asks
 * PageData for content; PageData answers through delegates that fill fields and controls, and the
 * HTML callback calls LoadMedia. The app-bar handlers share playback state through media and
 * distimer, and each timer tick moves the slider and highlights the lyric whose key equals the
 * current minute:second. On unload, a set title means the article loaded, and it is recorded in
 * history.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace VOA
{
    public partial class DetailPage : PhoneApplicationPage
    {
        /// <summary>
        /// Guards the Loaded handler so the player and downloads are set up once, because Loaded
        /// can fire again when the page is returned to; it also keeps the pivot handler from
        /// toggling the app bar during setup.
        /// </summary>
        private bool firstLoad = true;

        private string ContentUrl { get; set; }
        public DetailPage()
        {
            InitializeComponent();
        }
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!firstLoad)
                return;
            // The indexer throws if the page was opened without a url query parameter.
            this.ContentUrl = NavigationContext.QueryString["url"];
            this.media = new MediaElement();
            this.LayoutRoot.Children.Add(this.media);
            // Handlers are attached before LoadHtml, which can reach LoadMedia and playback during
            // its own call.
            media.CurrentStateChanged += new RoutedEventHandler(media_CurrentStateChanged);
            media.BufferingProgressChanged += new RoutedEventHandler(media_BufferingProgressChanged);
            media.MediaEnded += new RoutedEventHandler(media_MediaEnded);
            // For a cached article PageData reports during this call, so media must already exist,
            // because the HTML callback calls LoadMedia, which sets media.Source.
            LoadHtml();
            firstLoad = false;
        }
        /// <summary>
        /// 加载Html text
        /// </summary>
        private void LoadHtml()
        {
            // A new PageData per load; every delegate is assigned before PageSource because
            // PageData invokes them without null checks, for cached articles inside the PageSource
            // call itself.
            this.page = new PageData(this.ContentUrl);
            //继续按次序初始化委托并赋予类中的字段
            this.page.onDownHtmComplete = new PageData.OnDownHtmComplete((uri, pa) =>
            {
                // A null URI means the article could not be downloaded or its cached copy read;
                // the page stays blank.
                if (String.IsNullOrEmpty(uri))
                    return;
                // These fields are read later by LoadMedia, ShowLrc and the Unloaded handler; the
                // title also marks the article as loaded.
                this.title = pa.Title;
                this.pubDate = pa.Date;
                this.mp3Url = pa.Mp3Url;
                this.lrcUrl = pa.Lrc;
                this.localUrl = uri;
                // A relative URI makes the browser open News.htm inside the article's
                // isolated-storage folder.
                this.ReadingWebBrowser.Navigate(new Uri(uri + "//News.htm", UriKind.Relative));

                LoadMedia();
                this.TitileTextBlock.Text = this.title;
                this.PubDateTextBlock.Text = this.pubDate;
                this.ProgressGrid.Visibility = Visibility.Collapsed;
            });

            page.onDownLrcComplete = new PageData.OnDownLrcComplete((stream) =>
            {
                // A null stream is handled inside ShowLrc, which then falls back to the saved file
                // or a placeholder line.
                ShowLrc(stream);

                this.ProgressGrid.Visibility = Visibility.Collapsed;
            });

            //初始化一个委托，用以处理下载完成的图片。
            this.page.onDownImgComplete = new PageData.OnDownImgComplete((stream) =>
            {
                // Null means there is no picture or it could not be read; the image and imageUrl
                // stay as they were.
                if (stream == null)
                    return;
                BitmapImage bmpImg = new BitmapImage();
                bmpImg.SetSource(stream);
                this.NewsImage.Source = bmpImg;
                // imageUrl changes from "none" only once a picture is shown, and it is stored with
                // the history entry.
                imageUrl = this.localUrl + "//News.jpg";
                this.ProgressGrid.Visibility = Visibility.Collapsed;
            });
            this.page.downLoadProgressChanged = new PageData.DownLoadProgressChanged((progress) =>
            {

                // Every progress report shows the overlay again; the completion callbacks hide it.
                this.ProgressGrid.Visibility = Visibility.Visible;
                this.ProgressTextBlock.Text = progress;
            });
            this.page.PageSource();
        }

        #region 播放行为
        /// <summary>
        /// Media的CurrentStateChanged事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void media_CurrentStateChanged(object sender, RoutedEventArgs e)
        {
            this.StateTextBlock.Text = this.media.CurrentState.ToString();
        }
        /// <summary>
        ///   播放键 , PalyAppbarButton的事件处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private ApplicationBarIconButton apllicationBarButton;
        /// <summary>
        /// The action follows the current state: Stopped, Paused and Opening start playback,
        /// Playing and Buffering pause, and Closed reloads the source first. The first app-bar
        /// button's icon shows what the next tap will do; any other state leaves everything
        /// unchanged.
        /// </summary>
        private void PalyAppbarButton_Click(object sender, EventArgs e)
        {
            apllicationBarButton = this.ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            switch (this.media.CurrentState)
            {

                case System.Windows.Media.MediaElementState.Stopped:
                    apllicationBarButton.IconUri = new Uri("/Images/Pause.png", UriKind.Relative);
                    this.Play();
                    break;
                case System.Windows.Media.MediaElementState.Paused:
                    apllicationBarButton.IconUri = new Uri("/Images/Pause.png", UriKind.Relative);
                    this.Play();
                    break;
                case System.Windows.Media.MediaElementState.Playing:
                    apllicationBarButton.IconUri = new Uri("/Images/Play2.png", UriKind.Relative);
                   this. media.Pause();
                    // Stopping the timer freezes the clock, slider and lyric highlight while
                    // paused.
                    this.distimer.Stop();
                    break;
                case System.Windows.Media.MediaElementState.Opening:
                    apllicationBarButton.IconUri = new Uri("/Images/Pause.png", UriKind.Relative);
                    this.Play();
                    break;
                case System.Windows.Media.MediaElementState.Closed:
                    apllicationBarButton.IconUri = new Uri("/Images/Pause.png", UriKind.Relative);
                    this.LoadMedia();
                    this.Play();
                    break;
                case System.Windows.Media.MediaElementState.Buffering:
                    apllicationBarButton.IconUri = new Uri("/Images/Play2.png", UriKind.Relative);
                    this.media.Pause();
                    this.distimer.Stop();
                    break;
            }
        }
        /// <summary>
        /// 重播键 ,ResetAppbarButton的事件处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetAppbarButton_Click(object sender, EventArgs e)
        {
            // Stop rewinds the media, and the clock and slider are reset by hand because the
            // stopped timer no longer updates them.
            apllicationBarButton = this.ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            if (this.media == null)
                this.LoadMedia();
            else
            {
                this.media.Stop();
                apllicationBarButton.IconUri = new Uri("/Images/Play2.png", UriKind.Relative);
            }
            if (this.distimer != null)
                this.distimer.Stop();
            this.NowTimeTextBlock.Text = "00:00:00";
            this.MediaSlider.Value = 0.0;
        }
        /// <summary>
        /// 重播按钮，ResetMenuItem的事件处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetBarMenuItem_Click(object sender, EventArgs e)
        {
            // Besides rewinding, this clears the lyric list and runs LoadHtml again, which builds
            // a new PageData and rereads the article, from its folder if that exists.
            apllicationBarButton = this.ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            if (this.media != null)
            {
                this.media.Stop();
                apllicationBarButton.IconUri = new Uri("/Images/Play2.png", UriKind.Relative);
            }
            if (this.distimer != null)
                this.distimer.Stop();
            this.NowTimeTextBlock.Text = "00:00:00";
            this.MediaSlider.Value = 0.0;
            this.LrcListBox.Items.Clear();
            LoadHtml();
        }

        /// <summary>
        /// 读取要播放的媒体文件
        /// </summary>
        private void LoadMedia()
        {
            // Without an audio address the slider and play button are disabled and the method
            // returns before touching media, so distimer is not created here.
            if (String.IsNullOrEmpty(this.mp3Url))
            {
                this.StateTextBlock.Text = "暂无音频";
                this.MediaSlider.IsEnabled = false;
                apllicationBarButton = this.ApplicationBar.Buttons[0] as ApplicationBarIconButton;
                apllicationBarButton.IsEnabled = false;
                return;
            }
            // A path such as "/path.asp?url=/x.mp3" becomes the download host followed by
            // "/x.mp3"; any other text is kept, and it must then already be an absolute address or
            // the Uri constructor throws.
            string uri = this.mp3Url.Replace("/path.asp?url=", "http://down.51voa.com");



            this.media.Source = new Uri(uri, UriKind.Absolute);
            this.media.BufferingTime = new TimeSpan(0, 0, 5);
            this.media.Volume = 1.0;
            // With AutoPlay off, the audio waits for the play button.
            this.media.AutoPlay = false;
            this.distimer = new DispatcherTimer();
            // The TimeSpan(long) constructor takes ticks, so this interval is 1000 ticks, which is
            // 0.1 ms.
            this.distimer.Interval = new TimeSpan(1000);
            this.distimer.Tick += new EventHandler(distimer_Tick);


        }
        /// <summary>
        /// 处理播放事件
        /// </summary>
        private void Play()
        {
            // The timer is made here when LoadMedia has not made one.
            if (this.distimer != null)
            {
                this.distimer.Start();
                this.media.Play();
            }
            else
            {
                this.distimer = new DispatcherTimer();
                this.distimer.Interval = new TimeSpan(1000);
                this.distimer.Tick += new EventHandler(distimer_Tick);
                this.distimer.Start();
                this.media.Play();

            }
            // Disabling idle detection lets the app keep running, and the audio playing, under the
            // lock screen.
            PhoneApplicationService.Current.ApplicationIdleDetectionMode = IdleDetectionMode.Disabled;
            // The length is known only once the media has opened; before that, reading it throws.
            if (!this.media.NaturalDuration.HasTimeSpan)
                return;
            // TimeSpan text is hh:mm:ss plus any fraction, so the first 8 characters give e.g.
            // "/00:04:31" from 00:04:31.2500000; the slider range is in seconds to match the value
            // set on each tick.
            this.TimeInfoTextBlock.Text = "/" + this.media.NaturalDuration.TimeSpan.ToString().Substring(0, 8);
            this.MediaSlider.Maximum = this.media.NaturalDuration.TimeSpan.TotalSeconds;
        }
        /// <summary>
        /// 歌曲计时,distimer的事行处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void distimer_Tick(object sender, EventArgs e)
        {
            // Position 00:01:23.4560000 gives "01:23" (characters 3 to 7) as the lyric key and
            // "00:01:23" for the clock.
            TimeSpan span = this.media.Position;
            string curTime = span.ToString().Substring(3, 5);
            this.NowTimeTextBlock.Text = span.ToString().Substring(0, 8);
            string text = "";
            // A line is highlighted only when a LrcDic key equals that mm:ss text exactly.
            if (this.LrcDic.TryGetValue(curTime, out text))
            {
                this.LrcListBox.SelectedItem = text;
                LrcListBox.ScrollIntoView(LrcListBox.SelectedItem);
            }
            this.MediaSlider.Value = span.TotalSeconds;
        }
        /// <summary>
        ///读取Lrc字幕
        /// </summary>
        public void ShowLrc(Stream stream)
        {
            // A null stream means PageData had no lyrics to hand over; the method then tries the
            // saved file named by lrcUrl, else shows a placeholder line. LrcDic is replaced in
            // every case, and its values are appended to the list, which this method does not
            // clear.
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();

            if (stream == null)
            {
                if(String.IsNullOrEmpty(this.lrcUrl)||!isoFile.FileExists(this.lrcUrl))
               {
                   this.LrcDic = new Dictionary<string, string>();
                   this.LrcListBox.Items.Add("暂无字幕");
                    return;
               }

                // The saved lrc is read from isolated storage, where it was found.
                IsolatedStorageFileStream lrcStream = isoFile.OpenFile(this.lrcUrl, FileMode.Open, FileAccess.Read);
                LrcProcess lp = new LrcProcess();
                LrcDic = lp.GetLrcDic(lrcStream);
                lrcStream.Close();
               
            }
            else 
            {
                // The stream is not closed here because PageData still owns it: cached lyrics are
                // disposed after this callback, downloaded ones are rewound and read again to be
                // saved.
                LrcProcess lp = new LrcProcess();
                LrcDic = lp.GetLrcDic(stream);
            }
            // Lines are added in the order LrcDic enumerates its values.
            foreach (string lrc in LrcDic.Values)
            {
                this.LrcListBox.Items.Add(lrc);
            }
        }


        /// <summary>
        /// 播放结束事件处理
        /// </summary>      
        public void media_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Stopping the timer halts clock and slider updates; the first lyric is selected and
            // the icon returns to play.
            if (this.distimer != null)
                this.distimer.Stop();
            this.LrcListBox.SelectedIndex = 0;
            apllicationBarButton = this.ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            apllicationBarButton.IconUri = new Uri("/Images/Play2.png", UriKind.Relative);
        }
        /// <summary>
        /// 进度条事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaSlider_MouseMove(object sender, MouseEventArgs e)
        {
            // Seeks to the slider value cut to whole seconds, so 83.7 seeks to 00:01:23.
            this.media.Position = new TimeSpan(0, 0, (int)this.MediaSlider.Value);
        }



        #endregion
        #region 工具方法

        private PageData page;
        private string mp3Url;
        private string title;
        private string pubDate;
        private string lrcUrl;
        public void media_BufferingProgressChanged(object sender, RoutedEventArgs e)
        {
            // BufferingProgress runs from 0 to 1, so 0.456 is shown as 45%.
            int progress = (int)(media.BufferingProgress * 100);
            this.StateTextBlock.Text = "buffer...(" + progress + "%)";

        }
        #endregion
        private MediaElement media;
        /// <summary>
        /// Looked up by the mm:ss text built in distimer_Tick; it starts empty so a tick before
        /// lyrics arrive finds nothing.
        /// </summary>
        private Dictionary<string, string> LrcDic = new Dictionary<string, string>();
        private DispatcherTimer distimer;
        private string localUrl;

        /// <summary>
        /// Stays "none" until a picture is displayed; the value goes into the history entry.
        /// </summary>
        private string imageUrl="none";
        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves the pivot to its second item.
            this.PagePivot.SelectedIndex = 1;
        }

        private void PagePivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every pivot change after setup flips the app-bar visibility, so the bar alternates
            // between shown and hidden.
            if (!this.firstLoad)
            this.ApplicationBar.IsVisible = !this.ApplicationBar.IsVisible;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // The title is set only by a successful HTML callback, so pages that never loaded add
            // no history entry.
            if (String.IsNullOrEmpty(this.title))
                return;
            Address ad = new Address();
            Item item = new Item();
            item.Title = this.title;
            item.Url = ContentUrl;
            item.ImageUrl = imageUrl;
            // page is not null here, since a title can only come from its callback.
            item.Description = this.page.Description;
            // Records the article under the History position with its address, picture path and
            // description.
            ad.Add(Postion.History, item);

             
        }



    }
}
