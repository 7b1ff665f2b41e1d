// What the phone SDK's build generates beside AboutPage.xaml: the fields of its named elements and InitializeComponent.
namespace VOA
{
    public partial class AboutPage
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/VOA;component/AboutPage.xaml", System.UriKind.Relative));
        }
    }
}
