/*
 * A Xamarin.Forms view built from compiled XAML that centres itself and expands within its parent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoHelp : ContentView
    {
        public PhotoHelp()
        {
            // Set before InitializeComponent, so any layout options the XAML sets on the root
            // override these defaults.
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;

            InitializeComponent();
        }
    }
}
