/*
 * Makes a row view for one invited lead that opens that lead's details when tapped. The
 * constructor binds the given model, copies its LeadId and adds a tap recognizer. A tap while a
 * network connection is available either opens the detail page for an active lead or shows a
 * cancelled-lead alert. Without a connection it shows a no-internet alert instead.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitedView : ContentView
    {
        public Guid LeadId { get; set; }
        public Guid OrderId { get; set; }
        /// <summary>
        /// The constructor replaces this default instance with the passed model, which later
        /// supplies LeadNo for navigation.
        /// </summary>
        Views.InReviews.InReviewModel _Model = new Views.InReviews.InReviewModel();
        public InvitedView(Views.InReviews.InReviewModel model)
        {
            InitializeComponent();
            _Model = model;
            BindingContext = model;
            LeadId = model.LeadId;
            TapGestureRecognizer t = new TapGestureRecognizer();
            t.Tapped += Row_Tapped;
            this.GestureRecognizers.Add(t);
        }
        void Row_Tapped(object sender, EventArgs e)
        {
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected == true)
            {
                Device.BeginInvokeOnMainThread(() =>
                {

                    // BindingContext is read at tap time, so a context that is not an
                    // InReviewModel makes the tap do nothing.
                    var Model = this.BindingContext as Views.InReviews.InReviewModel;
                    if (Model != null)
                    {
                        if (Model.IsActive == true)
                        {
                            Navigation.PushAsync(new ProjectDetailTabbed(LeadId,OrderId, "Invited",_Model.LeadNo));
                        }
                        else
                        {
                            // The alert task is not awaited, so the handler returns while the
                            // alert is still showing.
                            var Ok = Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.LeadWasCancelled, GaltaNia.Resources.Global.Ok);
                        }
                    }
                    return;
                });
            }
            else
            {
                var Ok = Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);

            }

        }
    }
}
