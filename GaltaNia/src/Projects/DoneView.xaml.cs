/*
 * Shows a completed project as a tappable view. The constructor binds it to the given
 * HireViewModel and copies the lead and order ids from it. A tap opens the project detail tabs in
 * the "Done" state when the device is online, and shows a no-internet alert otherwise.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Leads.ViewModel;

namespace GaltaNia.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoneView : ContentView
    {        
        public Guid LeadId
        {
            get;
            set;
        }
        public Guid OrderId
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor replaces this initial instance. It is kept only to supply OrderNo when
        /// the detail page is pushed.
        /// </summary>
        HireViewModel _Model = new HireViewModel();
        public DoneView(HireViewModel model)
        {
        
            InitializeComponent();  
            this.BindingContext = model;
            this.LeadId = model.LeadId;
            _Model = model;
            this.OrderId = model.OrderId;
            // The recognizer is attached to the whole view, so a tap anywhere on it runs
            // Row_Tapped.
            var TapGesture = new TapGestureRecognizer();
            TapGesture.Tapped += Row_Tapped;
            GestureRecognizers.Add(TapGesture);
        }

        void Row_Tapped(object sender, EventArgs e)
        {
			if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
			{
				// The ids come from the public properties, which callers may reset after
				// construction, while OrderNo still comes from the model.
				this.Navigation.PushAsync(new ProjectDetailTabbed(this.LeadId, this.OrderId, "Done", _Model.OrderNo));
			}
			else
			{
				Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
			}
		}   
     }
}
