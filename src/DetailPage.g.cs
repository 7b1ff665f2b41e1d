// What the phone SDK's build generates beside DetailPage.xaml: the fields of its named elements and InitializeComponent.
namespace VOA
{
    public partial class DetailPage
    {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal Microsoft.Phone.Controls.Pivot PagePivot;
        internal System.Windows.Controls.TextBlock TitileTextBlock;
        internal System.Windows.Controls.TextBlock PubDateTextBlock;
        internal System.Windows.Controls.Image NewsImage;
        internal Microsoft.Phone.Controls.WebBrowser ReadingWebBrowser;
        internal System.Windows.Controls.ListBox LrcListBox;
        internal System.Windows.Controls.TextBlock NowTimeTextBlock;
        internal System.Windows.Controls.TextBlock TimeInfoTextBlock;
        internal System.Windows.Controls.Slider MediaSlider;
        internal System.Windows.Controls.TextBlock StateTextBlock;
        internal System.Windows.Controls.Grid ProgressGrid;
        internal System.Windows.Controls.TextBlock ProgressTextBlock;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/VOA;component/DetailPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = (System.Windows.Controls.Grid)this.FindName("LayoutRoot");
            this.PagePivot = (Microsoft.Phone.Controls.Pivot)this.FindName("PagePivot");
            this.TitileTextBlock = (System.Windows.Controls.TextBlock)this.FindName("TitileTextBlock");
            this.PubDateTextBlock = (System.Windows.Controls.TextBlock)this.FindName("PubDateTextBlock");
            this.NewsImage = (System.Windows.Controls.Image)this.FindName("NewsImage");
            this.ReadingWebBrowser = (Microsoft.Phone.Controls.WebBrowser)this.FindName("ReadingWebBrowser");
            this.LrcListBox = (System.Windows.Controls.ListBox)this.FindName("LrcListBox");
            this.NowTimeTextBlock = (System.Windows.Controls.TextBlock)this.FindName("NowTimeTextBlock");
            this.TimeInfoTextBlock = (System.Windows.Controls.TextBlock)this.FindName("TimeInfoTextBlock");
            this.MediaSlider = (System.Windows.Controls.Slider)this.FindName("MediaSlider");
            this.StateTextBlock = (System.Windows.Controls.TextBlock)this.FindName("StateTextBlock");
            this.ProgressGrid = (System.Windows.Controls.Grid)this.FindName("ProgressGrid");
            this.ProgressTextBlock = (System.Windows.Controls.TextBlock)this.FindName("ProgressTextBlock");
        }
    }
}
