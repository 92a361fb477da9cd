/*
 * A modal page for editing one saved customer address. The constructor loads the address by id
 * into the entries and the city picker. The user picks a city, then taps the area label to choose
 * an area on a modal search page, and that page's AreaAdded event writes the chosen area back into
 * the label. Areas are read from the local service first; when a city has none, they are synced
 * from the server in the background and read again. A successful save, a cancel and a confirmed
 * delete each pop the page and send the "ProfileEditAddress" message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GaltaNia.Identity;
using GaltaNia.Logging;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Resources;
using Acr.UserDialogs;

namespace GaltaNia.ProfileCustomer {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ProfileEditAddress : ContentPage {
        /// <summary>
        /// Only the count of this list is read: it decides whether the delete icon is shown and
        /// whether OnDelete goes on.
        /// </summary>
        public List<Address> _Addresses;
        private List<City> _Cites {get;set;}
        private List<Area> _Areas {get;set;}
        private City _SelectedCity { get; set; }
        private IMobileService service { get; set; }
        private Guid? _Id  { get; set; }
        /// <summary>
        /// Set from the selected city's state. A city with no StateId leaves the previous value,
        /// which is null until a city that has a state is picked.
        /// </summary>
        private string _SelectedState { get; set; }
        /// <summary>
        /// Keeps a second tap from starting another lookup or opening a second area search while
        /// one is already under way.
        /// </summary>
        public bool IsAreaTapped { get; set; }
        public Guid AddressId { get; set; }
        public ProfileEditAddress (Guid Id, List<Address> Addresses) {
            InitializeComponent ();
                  
              _Addresses = Addresses;
              service = Registry.Get<IMobileService>();
              _Cites = service.GetAllCites();
              CityPicker.ItemsSource = _Cites;
              CityPicker.ItemDisplayBinding = new Binding("Name");
              // The handler is attached before BindData runs. Setting the stored city there also
              // fires this handler, which fills _SelectedState and clears the area label.
              CityPicker.SelectedIndexChanged += CityPicker_SelectedIndexChanged;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += AreaSearchTapGesture_Tapped;
            AreaSearchLabel.GestureRecognizers.Add (tapGestureRecognizer);
            AddressId = Id;
            this.BindData (Id);

            // The delete icon appears only when more than one address exists, so the last address
            // cannot be removed. OnDelete checks the count again.
            if (Addresses.Count  > 1)
            {
                this.ToolbarItems.Add (new ToolbarItem ("", "deleteblackicon.png", () => this.OnDelete (), priority: 0));
            }

            this.ToolbarItems.Add (new ToolbarItem (GaltaNia.Resources.Global.Cancel, "cancel.png", () => this.CancelClicked (), priority: 0));
        }

        protected override void OnAppearing ()
        {
            // Runs each time the page shows, including after the modal area search closes, so the
            // area label can be tapped again.
            IsAreaTapped = false;
        }

        void AreaSearchTapGesture_Tapped (object sender, EventArgs e)
        {
            if (!IsAreaTapped)
            {
                if (CityPicker.SelectedItem == null)
                {
                    DisplayAlert (GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.PleaseSelectCityFirst, GaltaNia.Resources.Global.Cancel);
                    return;
                }

                // _SelectedCity was set by the picker handler or by BindData. Areas are looked up
                // in local data only here.
                var areas = service.GetAreasByCityId (_SelectedCity.Id);
                if (areas.Count > 0)
                {
                    IsAreaTapped = true;
                    NavigateToAreaSearch (areas);
                }
                else
                {
                    // No areas are stored for this city, so GetAreas syncs them from the server
                    // before navigating.
                    IsAreaTapped = true;
                    GetAreas ();
                }
            }
        }
        void CityPicker_SelectedIndexChanged (object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (selectedIndex != -1) {

                // ItemsSource is _Cites, so the index maps straight to a City.
                _SelectedCity = (City)picker.ItemsSource [selectedIndex];

                if(_SelectedCity.StateId.HasValue){
                    _SelectedState = service.GetStateById (_SelectedCity.StateId.Value).Name;
                }
                // The old area belonged to the previous city, so it is cleared.
                AreaSearchLabel.Text = string.Empty;
            }
        }

        /// <summary>
        /// Raised by AreaSearch. Only ItemTappedEventArgs whose Item is an Area changes the label;
        /// any other arguments are ignored.
        /// </summary>
        void HandleAreasAddedSucceeded (object sender, EventArgs e)
        {
            var eventArgs = e as ItemTappedEventArgs;
            if (eventArgs != null) {
                var area = eventArgs.Item as Area;
                if (area!=null) {
                    AreaSearchLabel.Text = area.Name;            
                }
            }
        }

        public void BindData (Guid Id)
        {
            var model = service.GetAddresById (Id);
            if(model!=null){
                this.AddressEntry.Text = model.AddressLine1;
                this.LandmarkEntry.Text = model.Landmark;

                // Names are compared in lower case, so a stored "Pune" matches a city named
                // "pune". With no match, _SelectedCity and the picker stay empty and Save asks for
                // a city.
                _SelectedCity =_Cites.Where (c => c.Name.ToLower () == model.City.ToLower ()).FirstOrDefault ();
                CityPicker.SelectedItem = _SelectedCity;
                _Id = model.Id;

                // Set after the city so that the label cleared by the picker handler is filled
                // again.
                this.AreaSearchLabel.Text = model.Area;
            }
        }
        async void SaveButton_Clicked (object sender, EventArgs e) {

              try {
                // Checks run in order: connectivity, city, area, then address line. The first one
                // that fails shows its alert and stops the save.
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected) {
                    await DisplayAlert (GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.NotConnectedToNetwork, GaltaNia.Resources.Global.Cancel);
                    return;
                }
                if (CityPicker.SelectedItem == null) {
                    await DisplayAlert (GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.PleaseSelectCityFirst, GaltaNia.Resources.Global.Cancel);
                    return;
                }
                else if (string.IsNullOrWhiteSpace (AreaSearchLabel.Text)) {
                    await DisplayAlert (GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.AreaSelectAlert, GaltaNia.Resources.Global.Cancel);
                    return;
                }
                else if (string.IsNullOrWhiteSpace (AddressEntry.Text)) {
                    await DisplayAlert (GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.AddressRequired, GaltaNia.Resources.Global.Cancel);
                    return;
                }
                else
                {
                    // Landmark may be empty. IsPrimaryAddress and CountryId are always sent as
                    // false and Guid.Empty.
                    var model = new Address()
                        {
                            Id = AddressId,
                            AddressLine1 = AddressEntry.Text,
                            Landmark = LandmarkEntry.Text,
                            Area = AreaSearchLabel.Text,
                            CustomerId = LoggedInUser.CustomerId,
                            State = _SelectedState,
                            City = _SelectedCity.Name,
                            IsPrimaryAddress = false,
                            CountryId = Guid.Empty
                        };
                
                    // The address id makes the server update this address, and the local copy follows.
                    var saveLocalResult = await service.SaveAddressAsync(model, AddressId, LoggedInUser.Email, LoggedInUser.ClientId);

                    // On failure the page stays open and keeps what the user entered.
                    if (!saveLocalResult.IsSuccess){
                        await DisplayAlert("ERROR", GaltaNia.Resources.Global.ExceptionMessage, GaltaNia.Resources.Global.Cancel);
                        return;
                    }
                    else{
                        var addressPage = await Navigation.PopModalAsync ();
                        // Sent after the page is popped, the same as Cancel and Delete.
                        MessagingCenter.Send (this, "ProfileEditAddress");
                    }
                 }
              }
              catch (Exception ex) {
                Logger.LogException ("SaveButton_Clicked", ex);
                await DisplayAlert ("ERROR", GaltaNia.Resources.Global.ExceptionMessage, GaltaNia.Resources.Global.Cancel);
              }
        }

        /// <summary>
        /// Shows a loading dialog, syncs the areas for _SelectedCity on a worker thread, then
        /// returns to the main thread to reread the local areas and navigate.
        /// </summary>
        void GetAreas ()
        {
            try {
                if (CrossConnectivity.Current.IsConnected) {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread (() =>
                                                                  {
                                                                      UserDialogs.Instance.Loading (Global.Loading);
                                                                  });
                    bool serverCall = false;
                    // The continuation runs whether the sync succeeded or threw, and serverCall is
                    // never read. The local reread alone decides what happens next.
                    Task.Run (async() =>
                              {
                                  serverCall = await Registry.Get<MobileService> ().SyncAreas (_SelectedCity.Id);
                              }).ContinueWith ((result) =>
                                                   {
                                                       Xamarin.Forms.Device.BeginInvokeOnMainThread (() =>
                                                                                                     {
                                                                                                         UserDialogs.Instance.HideLoading ();
                                                                                                         _Areas = service.GetAreasByCityId (_SelectedCity.Id);
                                                                                                         // Still no areas after the sync: a toast is shown
                                                                                                         // and the flag is reset so the user can try again.
                                                                                                         if (_Areas.Count <= 0) {
                                                                                                             UserDialogs.Instance.Toast (GaltaNia.Resources.Global.NoAreaAvailable);
                                                                                                             IsAreaTapped = false;
                                                                                                             return;
                                                                                                         }
                                                                                                         IsAreaTapped = true;
                                                                                                         NavigateToAreaSearch (_Areas);
                                                                                                     });
                                                   });
                } else {
                    // When offline, only the flag is reset so a later tap can retry. No message is
                    // shown.
                    IsAreaTapped = false;
                }
            } catch (Exception e) {
                Logger.LogException ("GetCities", e);
            }
        }

        void NavigateToAreaSearch (List<Area> areas)
        {
            var areaSearch = new AreaSearch (areas);
            // The handler is subscribed before the page is pushed, so the selection reaches
            // AreaSearchLabel.
            areaSearch.AreaAdded += HandleAreasAddedSucceeded;

            // The push is not awaited, so this method returns before the area page is shown.
            Navigation.PushModalAsync (areaSearch);
        }

        public async void CancelClicked () {

            var addressPage = await Navigation.PopModalAsync ();
            MessagingCenter.Send (this, "ProfileEditAddress");
        }

        public async void OnDelete () {
            // Repeats the constructor's rule for any call made when only one address is left.
            if(_Addresses.Count <= 1){
                await DisplayAlert ("Error", "Please add new address to delete this record", "Ok");
                return;
            }

            // Answering No leaves the page open. Yes deletes the address on the server and here,
            // then closes the page and notifies listeners the same way Cancel does.
            bool IsYes = await DisplayAlert (GaltaNia.Resources.Global.Confirmation, GaltaNia.Resources.Global.ConfirmDelete + "address" + "?", Global.Yes, Global.No);
            if (!IsYes) {
                return;
            }
            // Deletes using the page's AddressId and the logged-in customer's id.
            await service.DeleteAddress (AddressId, LoggedInUser.CustomerId);
            var addressPage = await Navigation.PopModalAsync ();
            MessagingCenter.Send (this, "ProfileEditAddress");
        }
    }
}
