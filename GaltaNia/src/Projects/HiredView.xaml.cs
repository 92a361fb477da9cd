/*
 * A Xamarin.Forms row view bound to a HireViewModel; tapping it opens ProjectDetailTabbed for the
 * lead and order when the device is online, otherwise it shows a no-internet alert.
 */
using GaltaNia.Leads.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HiredView : ContentView
    {
        private HireViewModel _Model = new HireViewModel();
        public Guid LeadId { get; set; }
        public Guid OrderId { get; set; }

        public HiredView(HireViewModel model)
        {
            InitializeComponent();
            BindingContext = model;
            // Replacing the field's initial instance means the tap handler reads OrderNo from the
            // model the view is bound to.
            _Model = model;
           // Ids are copied once here, so later changes to the model's ids don't reach the tap
           // handler.
           LeadId = model.LeadId;
            OrderId = model.OrderId;
            var leadRecognizer = new TapGestureRecognizer();
            leadRecognizer.Tapped += Row_Tapped;
            // The recognizer is on the whole view, so a tap anywhere on it fires Row_Tapped.
            GestureRecognizers.Add(leadRecognizer);
        }

        private void Row_Tapped(object sender, EventArgs e)
        {
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                Navigation.PushAsync(new ProjectDetailTabbed(LeadId, OrderId, "Hired", _Model.OrderNo));
            }
            else
            {
                Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
            }
            
        }
    }
}
