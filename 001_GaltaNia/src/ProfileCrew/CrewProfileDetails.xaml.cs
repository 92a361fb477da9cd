using System;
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

        /// <summary>
        /// The stack is cleared before loading so that reappearing never stacks a second copy of
        /// the profile.
        /// </summary>
        protected override async void OnAppearing()
        {
            MainStack.Children.Clear();
            await CheckInternet();
        }

        /// <summary>
        /// Loads only when connected; otherwise asks to retry and repeats the check, or closes the
        /// modal if the user declines.
        /// </summary>
        private async Task CheckInternet()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                await BindData();
            }
            else
            {
                if (await DisplayAlert(GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Retry, "Yes", "No"))
                {
                    // Each retry awaits another alert, so this repeats for as long as the user
                    // keeps choosing retry while offline.
                    await CheckInternet();
                }
                else
                {
                    await Navigation.PopModalAsync();
                }
            }
        }
    }
}
