/*
 * Displays a CrewServiceModel in a compiled XAML view whose bindings read from the constructor's
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Crews;

namespace GaltaNia.ProfileCrew.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileRateCell : ContentView
    {
        public ProfileRateCell(CrewServiceModel each)
        {
            InitializeComponent();

            // The XAML bindings in this view resolve against this model instance.
            BindingContext = each;
        }
    }
}
