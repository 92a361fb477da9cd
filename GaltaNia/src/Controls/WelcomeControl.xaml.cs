/*
 * Shows a greeting whose label text is rebuilt from two localized resource strings around the
 * program title each time ProgramTitle is set.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomeControl : ContentView
    {
        private string _ProgramTitle = string.Empty;
        public string ProgramTitle
        {
            get => _ProgramTitle;
            set
            {
                _ProgramTitle = value;
                // A null or empty title still leaves two spaces between the resource strings.
                ProgramTitleLabel.Text = $"{GaltaNia.Resources.Global.LetsFind} {value} {GaltaNia.Resources.Global.NearYou}";
            }
        }

        public WelcomeControl()
        {
            InitializeComponent();
        }
    }
}
