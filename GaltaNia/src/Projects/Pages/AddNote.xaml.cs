/*
 * Collects note text and saves it through a service looked up in Registry, as a lead note when
 * LeadId is set or otherwise as an order note. The constructor attaches the save handler, and each
 * appearance focuses the entry. A successful save shows a confirmation and then pops the page,
 * while empty text or a failed save shows an alert and leaves the page open.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class AddNote : ContentPage
    {
        public Guid LeadId { get; set; }
        public Guid OrderId { get; set; }
        public bool IsSaveClicked { get; set; }
        bool result = false;
        public AddNote (Guid LeadId,Guid OrderId)
		{
            this.LeadId = LeadId;
            InitializeComponent ();
            this.OrderId = OrderId;
            SaveButton.Clicked += SaveButton_Clicked;
		}
        protected override void OnAppearing ()
        {
            IsSaveClicked = false;

            NoteEntry.Focus ();
            base.OnAppearing ();
        }
        async void SaveButton_Clicked (object sender, EventArgs args)
        {
            // Text made only of spaces is not empty here, so it passes on to the save.
            if (String.IsNullOrEmpty (NoteEntry.Text))
            {
                await DisplayAlert ("", GaltaNia.Resources.Global.PleaseAddYourMessageBelow, GaltaNia.Resources.Global.Ok);
                return;
            }

            // The note goes to the lead when there is one, else to the order.
            if (LeadId != Guid.Empty)
                result = await Registry.Get<Leads.ILeadService> ().SaveLeadNote (new Leads.AddLeadNoteModel { LeadId = LeadId, Description = NoteEntry.Text });
            else
                result = await Registry.Get<Orders.IOrderService> ().SaveOrderNote (new Orders.AddOrderNoteModel { OrderId = OrderId, Description = NoteEntry.Text });
            // A false result from either service stops here, keeping the page and its text so the
            // user can try again.
            if (!result)
            {
                await DisplayAlert (GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.SomethingWentWrongCouldSave, GaltaNia.Resources.Global.Ok);
                return;
            }

            // Awaiting the alert means the page is popped only after the user dismisses it.
            await DisplayAlert ("", GaltaNia.Resources.Global.Success, GaltaNia.Resources.Global.Ok);

            // The notes page beneath reloads when it appears again.
            await Navigation.PopAsync (true);
        }
    }
}
