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
            // Whitespace-only text passes this check and is accepted.
            if (String.IsNullOrEmpty (NoteEntry.Text))
            {
                await DisplayAlert ("", "PleaseAddYourMessage".Translate (), "Ok".Translate ());
                return;
            }

            await DisplayAlert ("", "SavedSuccessfully".Translate (), "Ok".Translate ());

            result = true;

            // The page beneath this modal is read before popping; after PopModalAsync it would no
            // longer sit at Count - 2. This assumes at least two modal pages are open, otherwise
            // the index is negative and throws.
            var navPage = Navigation.ModalStack [Navigation.ModalStack.Count - 2];
            await Navigation.PopModalAsync (true);
            var NewPage = new OrderDetail (null, 0, OrderId);
            
            // Pushing on the underlying page's navigation opens the order details inside that
            // stack rather than as another modal.
            await navPage.Navigation.PushAsync (NewPage);
        }
    }
}
