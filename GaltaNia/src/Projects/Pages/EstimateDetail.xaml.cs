/*
 * Shows one customer estimate as a modal page. When the page appears it checks the network, then
 * fetches the estimate detail through the lead service and fills MainStack with one view per
 * section. Without a connection it asks the user whether to retry, and otherwise closes the modal.
 */
using System;
using System.Threading.Tasks;
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Projects.Views.Detail;
using GaltaNia.Projects.Views.Estimate;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EstimateDetail : ContentPage
	{
        /// <summary>
        /// Identifies the estimate that Bind fetches; it is set from the constructor argument.
        /// </summary>
        public Guid EstimateId { get; set; }
        public bool IsLoaded = false;

        public EstimateDetail(Guid EstimateId)
		{
			InitializeComponent ();
            this.EstimateId = EstimateId;

            // ToolBar Items
            ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.Cancel, "cancel.png", CancelClicked));
        }
        public virtual async void CancelClicked()
        {
            await Navigation.PopModalAsync();
        }
        protected async override void OnAppearing()
        {
            // CheckInternet, and through it Bind, runs each time the page appears while IsLoaded
            // is false.
            if (!IsLoaded)
            {
                IsLoaded = false;
                await CheckInternet();
            }
        }

        async Task Bind()
        {
            // Clearing first keeps a repeated Bind from adding a second copy of every section.
            MainStack.Children.Clear();
            MainStack.IsVisible = true;

            LeadEstimateDetailViewModel EstimateDetails = await Registry.Get<ILeadService>().GetCustomerEstimateDetail(EstimateId);

            // Sections are added in display order: crew profile, job summary, job details, labour,
            // materials, then estimate totals.
            MainStack.Children.Add(new CrewProfileView(EstimateDetails.ProProfile, EstimateDetails.EmployeeId, EstimateDetails.SubProgramId));
            MainStack.Children.Add(new EstimateSummaryView(EstimateDetails.JobSummary));
            MainStack.Children.Add(new EstimateDetailsView(EstimateDetails.JobDetail));
            MainStack.Children.Add(new LaborsDetailView(EstimateDetails.LabourDetail));
            MainStack.Children.Add(new MaterialsView(EstimateDetails.MaterialDetail));
            MainStack.Children.Add(new EstimateSummary(EstimateDetails.EstimateSummary));
        }

        async System.Threading.Tasks.Task CheckInternet()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                await Bind();
            }
            else
            {
                // Yes retries the whole check recursively, so each further offline attempt shows
                // this alert again; No closes the modal page.
                if (await DisplayAlert(GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Retry, "Yes", "No"))
                {
                    await CheckInternet();
                    IsLoaded = false;
                }
                else
                {
                    await Navigation.PopModalAsync();
                }
            }
        }
    }
}
