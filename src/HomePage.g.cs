// What the phone SDK's build generates beside HomePage.xaml: the fields of its named elements and InitializeComponent.
namespace VOA
{
    public partial class HomePage
    {
        internal System.Windows.Controls.ListBox NewsListBox;
        internal Microsoft.Phone.Controls.WrapPanel RecentWarp;
        internal Microsoft.Phone.Controls.LongListSelector longListSelector;
        internal System.Windows.Controls.Grid ProgressGrid;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/VOA;component/HomePage.xaml", System.UriKind.Relative));
            this.NewsListBox = (System.Windows.Controls.ListBox)this.FindName("NewsListBox");
            this.RecentWarp = (Microsoft.Phone.Controls.WrapPanel)this.FindName("RecentWarp");
            this.longListSelector = (Microsoft.Phone.Controls.LongListSelector)this.FindName("longListSelector");
            this.ProgressGrid = (System.Windows.Controls.Grid)this.FindName("ProgressGrid");
        }
    }
}
