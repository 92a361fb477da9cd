/*
 * Code-behind for a Xamarin.Forms page whose layout comes from build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages.Cancel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobCancelPage : ContentPage
    {
        public JobCancelPage()
        {
            // Builds the XAML layout; named controls are unset until this call returns.
            InitializeComponent();
        }

    }
}
