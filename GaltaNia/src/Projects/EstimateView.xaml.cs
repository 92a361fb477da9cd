/*
 * Shows an estimate bound to its view model and, when tapped, opens that estimate's detail page
 * modally.
 */
using GaltaNia.Leads.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace GaltaNia.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstimateView : ContentView
    {
        public Guid EstimateId { get; set; }
        public EstimateView(EstimateViewModel model)
        {
            InitializeComponent();
            // The id is kept in its own property, so the tap handler uses the value read at
            // construction and does not read it from BindingContext.
            this.EstimateId = model.EstimateId;
            BindingContext = model;
        }
        /// <summary>
        /// Tap handler wired in the XAML; opens the estimate's detail modally.
        /// </summary>
        private async void OnEstimate(object sender, EventArgs e)
        {
            // The detail page is wrapped in a NavigationPage so that the modal has its own
            // navigation stack.
            await Navigation.PushModalAsync(new NavigationPage(new Pages.EstimateDetail(EstimateId)));
        }
    }
}
