/*
 * A Xamarin.Forms content view whose layout comes from its paired, build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View1 : ContentView
    {
        public View1()
        {
            // Builds the XAML-declared elements; named children are unset until this runs.
            InitializeComponent();
        }
    }
}
