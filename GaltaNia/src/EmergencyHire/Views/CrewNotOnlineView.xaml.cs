/*
 * Defines a Xamarin.Forms content view whose content comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.EmergencyHire.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrewNotOnlineView : ContentView
    {
        public CrewNotOnlineView()
        {
            // Builds the XAML-declared content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
