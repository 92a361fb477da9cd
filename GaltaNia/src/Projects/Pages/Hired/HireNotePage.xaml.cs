/*
 * Lists the notes of one order, fetching them from the order service when the page appears.
 * IsLoaded stops repeat fetches while the page stays shown; adding a note or leaving the page
 * clears it, so the list reloads on the next appearance.
 */
using System;
using GaltaNia.Helpers;
using GaltaNia.Notes;
using GaltaNia.Projects.Pages.Chatbox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace GaltaNia.Projects.Pages.Hired
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HireNotePage : ContentPage
    {
        public bool IsLoaded { get; set; } = false;

        public Guid _OrderId { get; set; } = Guid.Empty;

        public HireNotePage(Guid OrderId)
        {
            InitializeComponent();

            _OrderId = OrderId;

            ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.AddNote, null, OnAddNote));
        }

        protected async override void OnAppearing()
        {
            await Bind();
        }

        public async Task Bind()
        {
            if (IsLoaded) return;

            var noteList = await Registry.Get<Orders.IOrderService>().GetCustomerOrderNotes(_OrderId);

            // Each note's Date is parsed with Convert.ToDateTime and turned into relative text for
            // display.
            noteList.ForEach(x => x.DisplayDate = CommonHelper.TimeAgo(Convert.ToDateTime(x.Date)));

            ListOfNotes.ItemsSource = noteList;

            IsLoaded = true;
        }

        void OnAddNote()
        {
            // Cleared before pushing the note editor, so returning refetches and shows the new
            // note.
            IsLoaded = false;
            Navigation.PushAsync(new Chatbox.Note(Guid.Empty, _OrderId, false));
        }

        protected override void OnDisappearing()
        {
            IsLoaded = false;
        }
    }
}
