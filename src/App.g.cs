// What the phone SDK's build generates beside App.xaml: the fields of its named elements and InitializeComponent.
namespace VOA
{
    public partial class App
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/VOA;component/App.xaml", System.UriKind.Relative));
        }
    }
}
