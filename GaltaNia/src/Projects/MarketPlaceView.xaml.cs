/*
 * Shows one marketplace entry bound to an InMarketplaceModel; tapping it opens the project detail
 * page when the device is online, or shows a no-internet alert otherwise. The constructor copies
 * the model's ids into properties that the tap handler later reads.
 */
using System;
using GaltaNia.Projects.Views.InMarketplace;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MarketPlaceView : ContentView
    {
        public Guid LeadId { get; set; }
        public Guid OrderId { get; set; }
        /// <summary>
        /// The constructor replaces this instance with the passed model, whose LeadNo the tap
        /// handler reads.
        /// </summary>
        InMarketplaceModel _Model = new InMarketplaceModel();

        public MarketPlaceView(InMarketplaceModel model)
        {
            InitializeComponent();

            this.BindingContext = model;

            _Model = model;

            LeadId = model.LeadId;
            OrderId = model.OrderId;

            // Attached to the whole view, so a tap anywhere on it runs Row_Tapped.
            TapGestureRecognizer tappedOne = new TapGestureRecognizer();
            tappedOne.Tapped += Row_Tapped;
            this.GestureRecognizers.Add(tappedOne);
        }


        void Row_Tapped(object sender, EventArgs e)
        {
            // Checked on each tap, not once at construction.
            var isConnected = CrossConnectivity.Current.IsConnected;

            if (isConnected)
            {
                this.Navigation.PushAsync(new ProjectDetailTabbed(LeadId, OrderId, "Marketplace", _Model.LeadNo));
            }
            else
            {
                Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
            }
        }
    }
}
