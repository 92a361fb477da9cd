/*
 * Shows a compiled-XAML profile header whose bindings read from the supplied view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCrew.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileHeaderView : ContentView
    {
        public ProfileHeaderView(ProfileHeaderViewModel model)
        {
            InitializeComponent();

            // Child controls declared in the XAML inherit this context for their bindings.
            BindingContext = model;
        }
    }
}
