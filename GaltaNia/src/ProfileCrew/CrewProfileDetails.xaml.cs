/*
 * Shows one crew's profile for a given sub-program as a page of stacked views, rebuilt each time
 * the page appears. OnAppearing empties the stack and then checks connectivity. When connected,
 * BindData fetches the crew through the registry's ICrewService and hands it to AddProfileViews.
 * That method appends eight views in a fixed order: header, description, actions, address, rates,
 * portfolio, helpers and ratings. When offline, the user is asked to retry until connected, and
 * declining closes the modal page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaltaNia.Crews;
using GaltaNia.Helpers;
using GaltaNia.ProfileCrew.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Resources;
using Plugin.Connectivity;
using System.Threading.Tasks;

namespace GaltaNia.ProfileCrew
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrewProfileDetails : ContentPage
    {
        private readonly Guid _CrewId;
        private readonly Guid _SubProgramId;
        private readonly bool _DisplayOnly;

        public CrewProfileDetails(Guid crewId,Guid subProgramId ,bool displayOnly = true)
        {
            _CrewId = crewId;
            _SubProgramId = subProgramId;
            _DisplayOnly = displayOnly;
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            // OnAppearing runs again whenever the page returns to view, so clearing first keeps a
            // second load from doubling every view.
            MainStack.Children.Clear();
            await CheckInternet();
        }

        private async Task CheckInternet()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                await BindData();
            }
            else
            {
                // "Yes" returns true and retries the check, so each retry can prompt again while
                // the device stays offline.
                if (await DisplayAlert(GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Retry, "Yes", "No"))
                {
                    await CheckInternet();
                }
                else
                {
                    // Declining pops the topmost modal page, such as the CrewProfilePopup that
                    // wraps this page.
                    await Navigation.PopModalAsync();
                }
            }
        }

        private async Task BindData()
        {
            // Both ids from the constructor select the crew, and the result goes straight into the
            // page's own MainStack.
            AddProfileViews(MainStack, await Registry.Get<ICrewService>().GetCrewsById(_CrewId, _SubProgramId));
        }

        /// <summary>
        /// Adds a crew's profile, one view per part, to the stack; the wizard's profile step shows
        /// the same.
        /// </summary>
        internal static void AddProfileViews(StackLayout stack, CrewModel crew)
        {
            // A rating that SafeConvert cannot turn into a double becomes 0 through
            // GetValueOrDefault, and the review count is shown as text.
            stack.Children.Add(new ProfileHeaderView(new ProfileHeaderViewModel { ImageSource = CommonHelper.ProfileSource(crew.ProfileImagePath), Name = crew.Name, Ratings = SafeConvert.ToDouble(crew.Rating).GetValueOrDefault(), TotalReviews = crew.Review.ToString(), Company = crew.CompanyName }));
            stack.Children.Add(new ProfileDescriptionView(crew.Description, crew.Experience));
            stack.Children.Add(new ProfileActions(crew.Phone));
            stack.Children.Add(new ProfileAddressView(new AddressModel { AddressLine1 = crew.Location.Line1, Area = crew.Location.Area, City = crew.Location.City, Latitude = crew.Location.Latitude, Longitude = crew.Location.Longitude }, crew.BusinessName));
            // Every service row is given the crew-wide SubPrograms value as its SubProgramName,
            // and each rate is cast to decimal.
            stack.Children.Add(new ProfileRateView(crew.CrewServices.Select(s => new CrewServiceModel { SubProgramName = crew.SubPrograms, Name = s.Name, Rate = (decimal)s.Rate, Unit = s.Unit }).ToList()));
            stack.Children.Add(new ProfilePortfolioView(crew.Portfolio.Select(p => new CrewPortfolioImageModel { Name = p.Description, Path = p.PhotoPath }).ToList()));
            // GetCrew sends no helpers, which leaves the list empty.
            stack.Children.Add(new HelpersView((crew.Employees ?? new List<CrewEmployeeModel>()).Select(e => new CrewHelperModel { Name = e.Person.DisplayName }).ToList()));
            stack.Children.Add(new ProfileRatingView(crew.Ratings.ToList()));
        }
    }
}
