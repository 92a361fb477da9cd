/*
 * Content view laid out in XAML that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatCellView : ContentView
    {
        public ChatCellView()
        {
            // Creates the child controls declared in the XAML.
            InitializeComponent();
        }
    }
}
