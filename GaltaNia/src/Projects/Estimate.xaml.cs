/*
 * Shows the estimates received for one lead. On first appearance it fetches them through the lead
 * service, looks up each pro's crew profile, and stacks an estimate view plus an actions view per
 * estimate into stkMain. MessagingCenter links it to child views: "CrewHired" from an actions view
 * leads to a "Projects" message, and "ViewCrewProfile" from a crew profile view opens a modal
 * profile popup. IsLoaded limits loading to one successful pass per page instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Crews;
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Helpers;
using GaltaNia.ProfileCrew;
using GaltaNia.Resources;
using GaltaNia.Projects.Views.Detail;

namespace GaltaNia.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Estimate : ContentPage
    {
        /// <summary>
        /// Passed to the lead service to fetch the estimates and to each actions view.
        /// </summary>
        public Guid LeadId { get; set; }

        /// <summary>
        /// Set only after Bind finishes, so a later appearance does not add the same views twice.
        /// </summary>
        public bool IsLoaded { get; set; }

        public Estimate (Guid LeadId)
        {
            this.LeadId = LeadId;
            InitializeComponent();

            // Subscribed before any data loads, so a hire message is handled whenever it arrives.
            MessagingCenter.Subscribe<EstimateActionsView>(this, "CrewHired", CrewHired);
            NoDataLayout.IsVisible = false;
        }

        protected async override void OnAppearing()
        {
            if (!IsLoaded)
            {
                try
                {
                    this.ShowLoading(Global.Loading);

                    await Bind();

                    // Skipped when Bind throws, so the next OnAppearing tries the load again.
                    IsLoaded = true;
                }
                catch (Exception ex)
                {

                }
                finally
                {
                    // Runs on success and failure alike, so the loading indicator never stays up.
                    this.HideLoading();
                }
            }
        }

        async Task Bind()
        {
            List<CustomerLeadEstimateModel> model = await Registry.Get<ILeadService>().GetCustomerLeadEstimates(LeadId);

            if (model.Count.Equals(default))
            {
                NoDataLayout.IsVisible = true;
            }
            else
            {
                // Estimates are added by descending rating, each with its actions below it. A hired
                // estimate goes to index 0, ahead of higher-rated ones already added, and the break
                // stops the loop there.
                foreach (var item in model.OrderByDescending(a => a.Rating))
                {
                    // The pro's phone comes with the crew profile, not with the estimate.
                    var crew = await Registry.Get<ICrewService>().GetCrewsById(item.EmployeeId, item.SubProgramId);
                    EstimateActionsView actionsView = new EstimateActionsView(crew.Phone, item.EmployeeId, item.SubProgramId, LeadId);
                    EstimateView estimateView = new EstimateView(new EstimateViewModel
                    {
                        EstimateId = item.EstimateId,
                        Name = item.Name,
                        CrewImage = CommonHelper.ProfileSource(item.CrewImage),
                        InstallDate = item.InstallDate.ToString("dd/MM/yyyy"),
                        CustomerAmount = string.Format("Rs.{0:N2}", item.CustomerAmount),
                        ProjectDescription = item.Description,
                        CreatedDate = CommonHelper.TimeAgo(item.Created)
                    });
                    if (item.IsHired)
                    {
                        // Both views go to index 0, the actions view first, so the estimate view
                        // ends above its actions.
                        stkMain.Children.Insert(0, actionsView);
                        stkMain.Children.Insert(0, estimateView);

                        break;
                    }
                    else
                    {
                        stkMain.Children.Add(estimateView);
                        stkMain.Children.Add(actionsView);
                    }
                }

                // Subscribed only when estimates exist, since crew profile views come from those
                // estimates.
                MessagingCenter.Subscribe<CrewProfileView>(this, "ViewCrewProfile", async (crewProfile) =>
                {
                    await Navigation.PushModalAsync(new CrewProfilePopup(crewProfile._EmployeeId, crewProfile._SubProgramId)
                    {
                        Title = Global.Summary
                    });
                });
            }
        }

        /// <summary>
        /// A pro was hired from one of the estimates, so the lead is now a job: the projects list
        /// reloads.
        /// </summary>
        void CrewHired(EstimateActionsView sender)
        {
            // Sent with this page as sender; whatever subscribes to "Projects" does the reload.
            MessagingCenter.Send(this, "Projects");
        }
    }
}
