/*
 * Chat view that loads its compiled XAML layout and binds it to one note.
 */
using GaltaNia.Notes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages.Chatbox
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutgoingView : ContentView
    {
        public OutgoingView(NoteModel model)
        {
            InitializeComponent();

            // Set after InitializeComponent, so the XAML bindings read from this note.
            BindingContext = model;
        }
    }
}
