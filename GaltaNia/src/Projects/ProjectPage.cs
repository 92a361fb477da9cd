/*
 * Shows the customer's projects from the order service, or an empty-state prompt when the service
 * returns none. Data is loaded each time the page appears and when the toolbar refresh is tapped.
 * MessagingCenter messages from Estimate and HireDetailPage start a refresh right away, while
 * DetailPage and the project-added message only reset IsLoaded. A language-change message from
 * Explore re-reads the localized texts. The start button and the refresh and appearance paths
 * share the _IsTapped flag.
 */
using System;
using System.Threading.Tasks;
using ImageCircle.Forms.Plugin.Abstractions;
using GaltaNia.Controls;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Orders;
using GaltaNia.Projects.Pages;
using GaltaNia.Resources;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.FacebookClient;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectPage : ContentPage
    {
        /// <summary>
        /// Set true after each bind completes; the DetailPage and project-added messages set it
        /// back to false.
        /// </summary>
        public bool IsLoaded;
        public bool _IsTapped;

        public ProjectPage()
        {
            InitializeComponent();
            NoDataStack.IsVisible = false;
            // The toolbar item reuses RefreshClicked, so it gets the same connectivity check as
            // the message-driven refreshes.
            ToolbarItems.Add(new ToolbarItem("refresh", "sync.png", RefreshClicked));

            // Each subscription matches on both sender type and message name, so a message sent
            // with a different sender type or name does not reach these handlers.
            MessagingCenter.Subscribe<Estimate>(this, "Projects", FetchProjects);

            MessagingCenter.Subscribe<HireDetailPage>(this, "HireDetailPage", FetchProjects);

            MessagingCenter.Subscribe<DetailPage>(this, "DetailPage", FetchProjects);

            MessagingCenter.Subscribe<Explore>(this, "event.system.languagechanged", UpdateLanguage);
            MessagingCenter.Subscribe<Xamarin.Forms.Application>(this, "events.project.isadded", OnProjectAdd);

            Title = GaltaNia.Resources.Global.Projects;
        }

        private void OnProjectAdd(Xamarin.Forms.Application obj)
        {
            IsLoaded = false;
        }

        /// <summary>
        /// Sets the title, the empty-state texts and the button label again, because they were
        /// assigned from resources once and do not follow a language change on their own.
        /// </summary>
        private void UpdateLanguage(Explore obj)
        {
            Title = GaltaNia.Resources.Global.Projects;
            NoDataControl.NoFound = GaltaNia.Resources.Global.AllYourProjectWillDisplayHere;
            NoDataControl.NotFoundMessage = GaltaNia.Resources.Global.YouCanStartAProjectByClickOnButtonBelow;
            StartAProjectButton.Text = GaltaNia.Resources.Global.GetStarted;
        }

        public void FetchProjects(DetailPage sender)
        {
            IsLoaded = false;
        }

        public void FetchProjects(HireDetailPage sender)
        {
            RefreshClicked();
        }

        public void FetchProjects(Estimate sender)
        {
            RefreshClicked();
        }

        /// <summary>
        /// Binds only when a connection is reported; when offline it shows an alert and clears
        /// _IsTapped so the start button can be used again.
        /// </summary>
        public async void RefreshClicked()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                await BindData();
            }
            else
            {
                await DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
            _IsTapped = false;
        }
        }

        protected override async void OnAppearing()
        {
                // Cleared first so that coming back from the modal Search page enables the start
                // button again. Unlike RefreshClicked, this path binds without checking
                // connectivity.
                _IsTapped = false;
                await BindData();
        }

        /// <summary>
        /// Loads the customer's leads and jobs in one flat list; the empty-state prompt shows when
        /// there are none.
        /// </summary>
        private async Task BindData()
        {
            var projects = await Registry.Get<IOrderService>().GetAllCustomerOrders();
            ProjectsListView.ItemsSource = projects;
            // Exactly one of the list and the empty-state stack is visible: with 0 projects the
            // list is hidden and NoDataStack is shown, and with 3 it is the other way round.
            ProjectsListView.IsVisible = projects.Count > 0;
            NoDataStack.IsVisible = projects.Count == 0;
            IsLoaded = true;
        }

        private async void StartAProjectButton_Clicked(object sender, EventArgs e)
        {
            // Guards against a double tap pushing two search pages; the flag is cleared when the
            // page appears again or a refresh finds no connection.
            if (!_IsTapped)
            {
                _IsTapped = true;
                // Wrapping Search in a NavigationPage gives the modal its own navigation stack.
                await Navigation.PushModalAsync(new NavigationPage(new Search()));
            }
        }

        private async void ProjectsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Any exception from the cast or the push is caught and discarded, so a failed
            // navigation leaves this page unchanged.
            try
            {
                if (e.Item == null)
                {
                    return;
                }

                ((ListView)sender).SelectedItem = null;

                if (e.Item != null)
                {
                    // Only LeadOrderCombinationModel rows open the project detail. Other item types
                    // are ignored.
                    var project = e.Item as LeadOrderCombinationModel;

                    if (project != null)
                    {
                        // OrderNbr is passed when it is set; for a row with a null OrderNbr,
                        // LeadNbr is passed instead.
                        await Navigation.PushAsync(new ProjectDetailTabbed(project.LeadId, project.OrderId, project.Type, project.OrderNbr ?? project.LeadNbr));
                    }
                }

            }
            catch (Exception exception)
            {
                //do nothing
            }
        }
    }
}
