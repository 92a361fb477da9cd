/*
 * A modal search page that binds the service's top five results at start, re-queries the service
 * on every text change, and pushes a modal page for whichever result is tapped. Two flags, both
 * cleared in OnAppearing, let only the first result tap push a page and only the first toolbar
 * cancel pop the modal until the page appears again.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Search : ContentPage
    {
        private readonly SearchService _Service;

        /// <summary>
        /// Set by the first result tap so later taps do nothing, which stops a second modal from
        /// being pushed while the first is opening.
        /// </summary>
        public bool IsSubProgramSelected { get; set; }
        /// <summary>
        /// Lets the toolbar cancel call PopModalAsync once per appearance.
        /// </summary>
        public bool IsCancelTapped { get; set; }

        public Search()
        {
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            On<iOS>().SetUseSafeArea(true);

            ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.Cancel, "cancel.png", CancelClicked, ToolbarItemOrder.Default, 0));

            _Service = new SearchService();
            ResultsListView.ItemTapped += ResultsListView_ItemTapped;

            // Bind the top 5 sub programs as the initial ListView ItemsSource
            ResultsListView.ItemsSource = _Service.SearchTopFive();
        }

        protected override void OnAppearing()
        {
            // Clearing both flags here makes taps and cancel work again when the user comes back
            // from the pushed page.
            IsCancelTapped = false;
            IsSubProgramSelected = false;
            SearchEntry.Focus();
        }

        private async void ResultsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is SearchResults item)
            {
                if (!IsSubProgramSelected)
                {
                    IsSubProgramSelected = true;
                    // ProgramId is nullable, and .Value throws when it has no value, so every
                    // tappable result needs a program id.
                    await ContactDecisionAsync(item.Id, item.ProgramId.Value, item.ShowQuantityStep);
                }
            }
        }

        private void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Non-blank text hides the header and pulls the list up 15 units; blank text restores
            // the header and zero margin.
            if (!string.IsNullOrWhiteSpace(SearchEntry.Text))
            {
                ResultsListView.Header = string.Empty;
                ResultsListView.Margin = new Thickness(0, -15, 0, 0);
            }
            else
            {
                ResultsListView.Margin = new Thickness(0, 0, 0, 0);
                ResultsListView.Header = "     Popular Services";
            }

            // Runs on every keystroke, including when the text is cleared.
            ResultsListView.ItemsSource = _Service.Search(e.NewTextValue);
        }

        private async void CancelTap_Tapped(object sender, EventArgs e)
        {
            // Pops directly, without the IsCancelTapped guard.
            await Navigation.PopModalAsync();
        }

        private async void CancelClicked()
        {
            if (!IsCancelTapped)
            {
                IsCancelTapped = true;
                await Navigation.PopModalAsync();
            }
        }

        private async Task ContactDecisionAsync(Guid subProgramId, Guid programId, bool showQuantityStep)
        {
            // Tapped a Community Service Listing, let the customer choose between a quick hire and
            // a lead for estimates
            await Navigation.PushModalAsync(new Xamarin.Forms.NavigationPage(new ContactDecision(subProgramId, programId, showQuantityStep)));
        }
    }
}
