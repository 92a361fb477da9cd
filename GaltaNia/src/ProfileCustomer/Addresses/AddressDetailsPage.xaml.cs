/*
 * Collects a street address, city, area and optional landmark as one step of a wizard, then writes
 * them into the shared ProfileAddressModel before moving on. Cities are loaded from the mobile
 * service when the page is built. Picking a city records it and its state name, and clears any
 * area already chosen. Tapping the area label looks up that city's stored areas, syncs them from
 * the server on a background task when none are stored, and opens a modal search whose selection
 * event fills the label. The Next handler checks the address, then the city, then the area, before
 * saving and advancing.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Common;
using Acr.UserDialogs;
using GaltaNia.Logging;

namespace GaltaNia.ProfileCustomer.Addresses
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddressDetailsPage : StepPageBase
	{
        private List<City> _Cites { get; set; }

        IMobileService service { get; set; }

        /// <summary>
        /// Set only by the city picker handler. The area lookup and the Next handler read it, and
        /// both first check that a city is selected.
        /// </summary>
        City _SelectedCity {get;set;}

        /// <summary>
        /// Holds the state name of the last chosen city that had a StateId. It is not cleared when
        /// a later city has none.
        /// </summary>
        string _SelectedState { get; set; }


        /// <summary>
        /// Keeps a second tap from starting another lookup or opening a second search. It is
        /// cleared in OnAppearing and on several failure paths.
        /// </summary>
        public bool IsAreaTapped { get; set; }

        /// <summary>
        /// Hands the wizard's bar to the base class so it can show this step's progress.
        /// </summary>
        protected override ProgressBar ProgressBar
        {
            get
            {
                return this.WizardProgressBar;
            }
        }

		public AddressDetailsPage ()
        {
            InitializeComponent ();

            // The full city list is fetched synchronously here, so the picker is filled before the
            // page first appears.
            service = Registry.Get<IMobileService>();
            _Cites = service.GetAllCites();
            CityPicker.ItemsSource = _Cites;
            CityPicker.ItemDisplayBinding = new Binding("Name");
            CityPicker.SelectedIndexChanged += CityPicker_SelectedIndexChanged;

            TapGestureRecognizer cityPickerCaptionTapGesture = new TapGestureRecognizer();
            cityPickerCaptionTapGesture.Tapped += CityCapture_Tapped;
            CityPicker.GestureRecognizers.Add(cityPickerCaptionTapGesture);

            TapGestureRecognizer labelTapGesture = new TapGestureRecognizer();
            labelTapGesture.Tapped += AreaSearchTapGesture_Tapped;
            lblAreaSearch.GestureRecognizers.Add(labelTapGesture);

            NextButton.Clicked += NextButtonClicked;

            // On Android the bar gets a negative top margin of 6. Every other platform uses a zero
            // margin.
            if (Device.RuntimePlatform == "Android")
            {
                WizardProgressBar.Margin = new Thickness(0, -6, 0, 0);
            }
            else
            {
                WizardProgressBar.Margin = 0.0;
            }
        }

        private void CityCapture_Tapped(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Returning from the modal area search makes the page appear again, so clearing the flag
        /// here lets the label be tapped once more.
        /// </summary>
        protected override void OnAppearing()
        {
            this.IsAreaTapped = false;
        }

        private void AreaSearchTapGesture_Tapped(object sender, EventArgs e)
        {
            if(CityPicker.SelectedItem == null)
            {
                DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.PleaseSelectCityFirst, GaltaNia.Resources.Global.Cancel);
                return;
            }
            // Only the first tap proceeds. The flag stays set until a failure path or OnAppearing
            // clears it.
            if(!this.IsAreaTapped)
            {
                this.IsAreaTapped = true;
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    List<Area> list =  this.service.GetAreasByCityId(_SelectedCity.Id);
                    if (list.Count > 0)
                    {
                        this.NavigateToAreaSearch(list);
                    }
                    else
                    {
                        // No stored areas for this city, so they are synced from the server first.
                        this.GetAreas();
                    }
                }
                else
                {
                    this.IsAreaTapped = false;
                    DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
                }

            }
           
        }

        private void GetAreas()
        {
            try
            {
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.ShowLoading(GaltaNia.Resources.Global.Loading, MaskType.Black);
                    });

                    // Written inside the background task and read in the continuation. If
                    // SyncAreas throws, the continuation still runs with false, and the failure
                    // alert is shown.
                    bool serverCall = false;
                    // Resolves the concrete MobileService for the sync. The later area reads still
                    // go through the interface field.
                    MobileService service = Registry.Get<MobileService>();

                    System.Threading.Tasks.Task.Run(async () => {
                        serverCall = await service.SyncAreas(_SelectedCity.Id);
                    }).ContinueWith(result =>
                    {
                        // The continuation runs off the UI thread, so hiding the loader, reading
                        // areas and navigating are all marshalled back to the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (serverCall == true)
                            {
                                UserDialogs.Instance.HideLoading();
                                List<Area> list = this.service.GetAreasByCityId(_SelectedCity.Id);
                                if(list.Count > 0)
                                {
                                    this.NavigateToAreaSearch(list);
                                }
                                else
                                {
                                    this.IsAreaTapped = false;
                                    DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.NoAreasFound, GaltaNia.Resources.Global.Cancel);
                                }
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                this.IsAreaTapped = false;
                                DisplayAlert(GaltaNia.Resources.Global.Failed, GaltaNia.Resources.Global.ProcessFailedToGetDataFromServer, GaltaNia.Resources.Global.Cancel);
                            }
                        });
                    });
                }
                else
                {
                    DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
                }
            }
            catch (Exception ex)
            {
                // Only errors raised while starting the work land here. Exceptions inside the
                // background task do not reach this catch.
                Logger.LogException("GetCities", ex);
            }
        }

        private void NavigateToAreaSearch(List<Area> areas)
        {
            AreaSearch areaSearch = new AreaSearch(areas);
            // The search raises AreaAdded when an area is picked, and the handler below copies its
            // name into the label.
            areaSearch.AreaAdded += HandleAreasAddedSucceeded;
            Navigation.PushModalAsync(areaSearch);
        }

        private void HandleAreasAddedSucceeded(object sender, EventArgs e)
        {
            // The label changes only when the event carries an ItemTappedEventArgs whose Item is
            // an Area. Any other argument is ignored.
            ItemTappedEventArgs tappedEventArgs = e as ItemTappedEventArgs;
            if(tappedEventArgs != null)
            {
                Area area = tappedEventArgs.Item as Area;
                if(area != null)
                {
                    this.lblAreaSearch.Text = area.Name;
                }
            }
        }

        private void CityPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            // SelectedIndex is -1 when nothing is selected, and then nothing changes.
            if (selectedIndex != -1)
            {
                this._SelectedCity = (City)picker.ItemsSource[selectedIndex];
                if(this._SelectedCity.StateId != null)
                {
                    this._SelectedState = this.service.GetStateById(this._SelectedCity.StateId.Value).Name;    
                }
                
                // An area chosen for the previous city no longer applies. Clearing it forces a new
                // area pick before Next will pass.
                this.lblAreaSearch.Text = string.Empty;
            }
        }

        private async void NextButtonClicked(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(this.AddressEntry.Text))
            {
                await DisplayAlert(GaltaNia.Resources.Global.HeyMissingAddress, GaltaNia.Resources.Global.TellUSYourAddress, GaltaNia.Resources.Global.Cancel);
                return;
            }

            if(this.CityPicker.SelectedIndex == -1)
            {
                await DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.PleaseSelectCity, GaltaNia.Resources.Global.Cancel);
                return;
            }

            // The label text is the only record of the chosen area, so an empty label means no
            // area was picked.
            if (String.IsNullOrEmpty(this.lblAreaSearch.Text))
            {
                await DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.PleaseSelectArea, GaltaNia.Resources.Global.Cancel);
                return;
            }

            // Unhooked before the awaits below, so repeated taps cannot save or advance the wizard
            // twice.
            this.NextButton.Clicked -= NextButtonClicked;

            // Every step of the wizard is bound to the same model, so the next step reads these.
            var model = (ProfileAddressModel)BindingContext;
            model.State = this._SelectedState;
            model.City = this._SelectedCity.Name;
            model.AddressLine1 = this.AddressEntry.Text;
            model.Area = this.lblAreaSearch.Text;
            // The landmark is optional.
            model.Landmark = this.LandmarkEntry.Text;
          
            // Sent after the model is filled, so a receiver of this message sees the values just
            // written.
            MessagingCenter.Send(this, "SaveAddressLocally");
            await this.Wizard.NextAsync(this);
        }


        public override async void CancelClicked()
        {
            // Other parts of the wizard are told about the cancel before the wizard itself is
            // cancelled.
            MessagingCenter.Send(this, "CancelWizard");
            await this.Wizard.Cancel(this);
        }
    }
}
