/*
 * Shows one NoteModel by building the compiled XAML layout and binding it to the given note.
 */
using GaltaNia.Notes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages.Chatbox
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomingView : ContentView
    {
        public IncomingView(NoteModel model)
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this note.
            BindingContext = model;
        }
    }
}
