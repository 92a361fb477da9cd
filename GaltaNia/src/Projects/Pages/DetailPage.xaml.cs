/*
 * Shows one lead's details as a stack of section views, fetched by lead id from the lead service.
 * The page loads on its first appearance, and only when the device is online. It rebuilds the
 * whole stack whenever an edit page it subscribed to in the constructor reports a change. Service,
 * payment-type and job-detail rebinds, and a cancellation, also broadcast a "DetailPage" message
 * first; a cancellation closes this page instead of rebinding.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using GaltaNia.Resources;
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;
using Xamarin.Forms.Xaml;
using GaltaNia.Projects.Views.Detail;
using Plugin.Connectivity;
using GaltaNia.Projects.Pages.InMarketplace;
using GaltaNia.Leads.Cancel;

namespace GaltaNia.Projects.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPage : ContentPage
    {
        public Guid LeadId { get; set; }

        /// <summary>
        /// Set only after Bind completes in OnAppearing, so coming back from a pushed page does not
        /// fetch again; an offline first appearance leaves it false, so the next appearance
        /// retries.
        /// </summary>
        public bool IsLoaded { get; set; }

        public DetailPage(Guid LeadId)
        {
            InitializeComponent();
            this.LeadId = LeadId;

            // Each handler reloads from the stored LeadId rather than from anything carried by the
            // sender.
            MessagingCenter.Subscribe<EditPaymentTypePage>(this, "EditPaymentTypePage", (sender) => {
                ReBindFromEditPaymentTypePage(sender);
            });

            MessagingCenter.Subscribe<EditJobDetailPage>(this, "EditJobDetailPage", (sender) => {
                ReBindFromEditJobDetailPage(sender);
            });

            MessagingCenter.Subscribe<AddressesPage>(this, "AddressesPage", (sender) =>
            {
                ReBindFromAddressesPage(sender);
            });

            MessagingCenter.Subscribe<EditServicePage>(this, "EditServicePage", (sender) =>
            {
                ReBindFromEditServicePage(sender);
            });

            MessagingCenter.Subscribe<EditMaterialPage>(this, "EditMaterialPage", (sender) =>
            {
                ReBindFromEditMaterialPage(sender);
            });

            // The message name here differs from the sender's type name, so senders must use
            // "LeadCancelPage".
            MessagingCenter.Subscribe<LeadCancelWizard>(this, "LeadCancelPage", (sender) =>
            {
                RedirectToProjects(sender);
            });
        }

        protected override async void OnAppearing()
        {
            if (!IsLoaded)
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    await Bind(LeadId);
                    IsLoaded = true;
                }
                else
                {
                    await DisplayAlert(Global.NoInternet, Global.PleaseCheckYourInternetConnection, Global.Ok);
                    return;
                }
            }
        }

        public async void RedirectToProjects(LeadCancelWizard sender)
        {
            // The broadcast goes out before the pop, so subscribers handle it while this page is
            // still on the stack.
            if (Navigation.NavigationStack.Count > 0)
            {
                MessagingCenter.Send(this, "DetailPage");
                await Navigation.PopAsync();
            }
        }

        public async void ReBindFromEditMaterialPage(EditMaterialPage sender)
        {
            await Bind(LeadId);
        }

        public async void ReBindFromEditServicePage(EditServicePage sender)
        {
            // Material and address edits rebind without this broadcast.
            MessagingCenter.Send(this, "DetailPage");
            await Bind(LeadId);
        }

        public async void ReBindFromAddressesPage(AddressesPage sender)
        {
            await Bind(LeadId);
        }

        public async void ReBindFromEditPaymentTypePage(EditPaymentTypePage sender)
        {
            MessagingCenter.Send(this, "DetailPage");
            await Bind(LeadId);
        }

        public async void ReBindFromEditJobDetailPage(EditJobDetailPage sender)
        {
            MessagingCenter.Send(this, "DetailPage");
            await Bind(LeadId);
        }

        public async Task Bind(Guid LeadId)
        {
            // The crew profile section is added only when EmployeeId has a value, and other
            // requirements only when not null.
            CustomerLeadDetailViewModel viewModel = await Registry.Get<ILeadService>().GetCustomerLeadDetail(LeadId);

            // One section per part of the lead, then the lead's actions; a rebind starts afresh.
            stkMain.Children.Clear();
            stkMain.Children.Add(new JobSummaryView(viewModel.JobSummary));
            if (viewModel.EmployeeId.HasValue)
                stkMain.Children.Add(new CrewProfileView(viewModel.ProProfile, viewModel.EmployeeId.Value, viewModel.SubProgramId));
            stkMain.Children.Add(new JobDetailView(viewModel.JobDetail));
            stkMain.Children.Add(new JobAddressView(viewModel.JobAddress));
            stkMain.Children.Add(new LabourDetailView(viewModel.LabourDetail));
            stkMain.Children.Add(new MaterialView(viewModel.MaterialDetail));
            if (viewModel.OtherRequirments != null)
                stkMain.Children.Add(new OtherRequirmentDetailView(viewModel.OtherRequirments));
            // The actions section is built from the lead id alone, not from the fetched view
            // model.
            stkMain.Children.Add(new InReviewActionsView(LeadId));
        }
    }
}
