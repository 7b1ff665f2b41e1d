// What the phone SDK's build generates beside CollectionPage.xaml: the fields of its named elements and InitializeComponent.
namespace VOA
{
    public partial class CollectionPage
    {
        internal Microsoft.Phone.Controls.MultiselectList CollectionmultiselectList;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/VOA;component/CollectionPage.xaml", System.UriKind.Relative));
            this.CollectionmultiselectList = (Microsoft.Phone.Controls.MultiselectList)this.FindName("CollectionmultiselectList");
        }
    }
}
