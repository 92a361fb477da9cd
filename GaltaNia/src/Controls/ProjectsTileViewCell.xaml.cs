/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectsTileViewCell : ContentView
    {
        public ProjectsTileViewCell()
        {
            // Builds the XAML-declared content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
