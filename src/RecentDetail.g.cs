// What the phone SDK's build generates beside RecentDetail.xaml: the fields of its named elements and InitializeComponent.
namespace VOA
{
    public partial class RecentDetail
    {
        internal Microsoft.Phone.Controls.MultiselectList RecentmultiselectList;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/VOA;component/RecentDetail.xaml", System.UriKind.Relative));
            this.RecentmultiselectList = (Microsoft.Phone.Controls.MultiselectList)this.FindName("RecentmultiselectList");
        }
    }
}
