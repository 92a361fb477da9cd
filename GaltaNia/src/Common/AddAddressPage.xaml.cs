using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GaltaNia.Identity;
using GaltaNia.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Common {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AddAddressPage : ContentPage {

    public event EventHandler AddressAdded;
    private List<City> _Cites { get; set; } 
    private List<Area> _Areas { get; set; }

    private City _SelectedCity { get; set; }

    // To Store the Location
    private Xamarin.Forms.GoogleMaps.Position _Position { get; set; }

    private IMobileService service { get; set; }
    public bool IsAreaTapped { get; set; }

    // passed page object from navigation to add the latest data in case of select from address list
    public Page _Page { get; set; }
    private Guid? _Id { get; set; }

    // To Show State Name based on the Selected City
    private string _SelectedState { get; set; }

    public AddAddressPage() {
      InitializeComponent();

      LocationButton.Clicked += LocationButton_Clicked;

      // Disable the back button on this page
      NavigationPage.SetHasBackButton(this, false);

      Title = (_Id.HasValue) ? GaltaNia.Resources.Global.EditAddress : GaltaNia.Resources.Global.NewAddress;

      ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.Cancel, "cancel.png", Cancel_Clicked));

      service = Registry.Get<IMobileService>();
      // Cities are read once, when the page is constructed, and not refreshed while it is open.
      _Cites = service.GetAllCites();

      CityPicker.ItemsSource = _Cites;
      CityPicker.ItemDisplayBinding = new Binding("Name");
      CityPicker.SelectedIndexChanged += CityPicker_SelectedIndexChanged;

      var tap = new TapGestureRecognizer();
      tap.Tapped += AreaSearchTapGesture_Tapped;
      lblAreaSearch.GestureRecognizers.Add(tap);
    }

    private async void LocationButton_Clicked(object sender, EventArgs e) {
      // Attach the Current Location based on the Device Location
      var locator = Plugin.Geolocator.CrossGeolocator.Current;
      if(locator.IsGeolocationAvailable && locator.IsGeolocationEnabled) {
        try {
          // Fetching from Device
          locator.DesiredAccuracy = 100;
          // Waits at most 10 seconds for a fix. DesiredAccuracy is set to 100 just above.
          var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);
          _Position = new Xamarin.Forms.GoogleMaps.Position(position.Latitude, position.Longitude);
          // Map changes must run on the UI thread. The view is centred on the fix with a 1-mile
          // radius at zoom 6.
          Device.BeginInvokeOnMainThread(() =>
            Map.MoveToRegion(
              Xamarin.Forms.GoogleMaps.MapSpan.FromCenterAndRadius(_Position,
                Xamarin.Forms.GoogleMaps.Distance.FromMiles(1))
              .WithZoom(6.0)));
        }
        catch(Exception ex) {
        }
      }
    }

    /// <summary>
    /// To Cancel the Buttom in the Tool bar
    /// </summary>
    public void Cancel_Clicked() {
      // Leaves without saving. The back button is hidden, so this is the way out of the page.
      Navigation.PopAsync();
    }

    #region Area TapGesture - Select or NEW

    private void AreaSearchTapGesture_Tapped(object sender, EventArgs e) {
      if(CityPicker.SelectedItem == null) {
        DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing,
          GaltaNia.Resources.Global.PleaseSelectCityFirst, GaltaNia.Resources.Global.Cancel);

        IsAreaTapped = false;
        return;
      }

      // Guards against repeated taps starting several lookups or pushing several area pages. It is
      // cleared on every failure path and again in OnAppearing, so a new tap works after the page
      // reappears.
      if(!IsAreaTapped) {
        IsAreaTapped = true;
        // Locally stored areas are preferred. The server is only asked when this city has none
        // stored.
        List<Area> areas = service.GetAreasByCityId(_SelectedCity.Id);
        if(areas.Count > 0) {
          NavigateToAreaSearch(areas);
        }
        else {
          //In case of No Areas or NEW City (App States that User May New)
          GetAreas();
        }
      }
    }

    // In case of areas, it will call the below method to to show the list
    // For new User we call start the Sync Area
    // Check the method - GetAreas()
    private void NavigateToAreaSearch(List<Area> areas) {

      var areaListPage = new AreaSearch(areas);

      // Subscribing to the below event, it would called we select row from the list
      areaListPage.AreaAdded += HandleAreasAddedSucceeded;
      // The area list opens modally. Its AreaAdded event fills the area label.
      Navigation.PushModalAsync(areaListPage);
    }

    #region Syncing the Area for each City

    private void GetAreas() {

      bool serverCall;
      try {

        // Get From the Server - Check in case of Internet
        if(Plugin.Connectivity.CrossConnectivity.Current.IsConnected) {
          Device.BeginInvokeOnMainThread(() =>
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading(GaltaNia.Resources.Global.Loading, Acr.UserDialogs.MaskType.Clear));

          // Stays false unless SyncAreas finishes and returns true. If the sync throws, the
          // continuation still runs and shows the failure dialog.
          serverCall = false;

          Task.Run(async () => {
            // Call the Server to Sync the Area's against the City Changed
            serverCall = await Registry.Get<MobileService>().SyncAreas(this._SelectedCity.Id);
          }).ContinueWith((result) => {
            // The continuation runs off the UI thread, so the dialogs and navigation are
            // marshalled back to it.
            Device.BeginInvokeOnMainThread(() => {
              if(serverCall) {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                // We might not get the Areas, In case of Not on Server and not in Local Storage
                List<Area> areas = service.GetAreasByCityId(_SelectedCity.Id);
                if(areas.Count > 0) {
                  // Just passing local list - It might be Updated from Sync call to Server
                  NavigateToAreaSearch(areas);
                }
                else {
                  // The sync succeeded but neither the server nor local storage has areas for this
                  // city.
                  DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.NoAreasFound, GaltaNia.Resources.Global.Cancel);
                  IsAreaTapped = false;
                }
              }
              else {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                DisplayAlert(
                  GaltaNia.Resources.Global.Failed,
                  GaltaNia.Resources.Global.ProcessFailedToGetDataFromServer, 
                  GaltaNia.Resources.Global.Cancel);
                IsAreaTapped = false;
              }
            });
          });
        }
        else {
          // With no connection there is nothing to sync, so the tap is released straight away.
          DisplayAlert(GaltaNia.Resources.Global.NoInternet,
            GaltaNia.Resources.Global.PleaseCheckYourInternetConnection,
            GaltaNia.Resources.Global.Ok);
          IsAreaTapped = false;
        }
      }
      catch(Exception ex) {
        Logger.LogException("GetCities", ex);
      }
    }

    #endregion

    #endregion

    #region Event Handler

    private void CityPicker_SelectedIndexChanged(object sender, EventArgs e) {

      // for Later State use - we might get the area from server
      var picker = (Picker) sender;
      int selectedIndex = picker.SelectedIndex;

      // SelectedIndex is -1 when the picker has no selection, so there is no city to read.
      if(selectedIndex != -1) {
        // Getting the selected City object from the PIcker Control
        _SelectedCity = (City) picker.ItemsSource[selectedIndex];

        // StateId is nullable. Cities without a state keep whatever _SelectedState held before.
        if(_SelectedCity.StateId != null) {
          // Get the State Name based on City State ID
          _SelectedState = service.GetStateById(_SelectedCity.StateId.Value).Name;
        }

        // Just in case we need to present that City has been Changed, So Area should be Null
        lblAreaSearch.Text = string.Empty;
      }
    }

    private void HandleAreasAddedSucceeded(object sender, EventArgs e) {
      //if the event raised from Area list page, we need to take the Area lbl Text

      // it just an object and not sender, So client has to know the type to cast from it
      var post = e as ItemTappedEventArgs;
      // Only ItemTappedEventArgs carry the chosen Area. Any other event args leave the area label
      // unchanged.
      if(post != null) {
        var area = post.Item as Area;
        if(area != null) {
          lblAreaSearch.Text = area.Name;
        }
      }
    }

    #endregion

    #region Address Bind data for Editing

    public void BindData(Guid Id) {
      Address address = service.GetAddresById(Id);
      if(address != null) {
        AddressEntry.Text = address.AddressLine1;
        LandmarkEntry.Text = address.AddressLine2;
        // Cities are matched by name, ignoring case. With no match this yields null and the picker
        // shows no selection.
        _SelectedCity = _Cites.Where(c => c.Name.ToLower() == address.City.ToLower()).FirstOrDefault();
        CityPicker.SelectedItem = _SelectedCity;
        // Set after the picker, whose change handler clears the area label.
        lblAreaSearch.Text = address.Area;
        _Id = address.Id;
      }
    }
    #endregion

    #region Life CYcle Methods

    protected override async void OnAppearing() {

      base.OnAppearing();
      IsAreaTapped = false;

      // Get the default Location to start with Google Map, Package use - Xam.Plugin.Geolocator
      var locator = Plugin.Geolocator.CrossGeolocator.Current;
      if(locator.IsGeolocationAvailable && locator.IsGeolocationEnabled) {
        try {
          locator.DesiredAccuracy = 100;
          // Same fix as the location button, so the map opens on the device location when one is
          // available. Any failure leaves the map at its initial camera.
          var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);
          _Position = new Xamarin.Forms.GoogleMaps.Position(position.Latitude, position.Longitude);
          Device.BeginInvokeOnMainThread(() => Map.MoveToRegion(Xamarin.Forms.GoogleMaps.MapSpan.FromCenterAndRadius(_Position, Xamarin.Forms.GoogleMaps.Distance.FromMiles(1)).WithZoom(6.0), true));
        }
        catch {
        }
      }
    }

    #endregion

    #region Save Process
    private async void SaveButton_Clicked(object sender, EventArgs e) {
      // Verifying the Exceptional behavior of the User
      if(string.IsNullOrWhiteSpace(AddressEntry.Text) || string.IsNullOrWhiteSpace(LandmarkEntry.Text) || CityPicker.SelectedItem == null || _Position == default(Xamarin.Forms.GoogleMaps.Position) ||
          string.IsNullOrWhiteSpace(lblAreaSearch.Text)) {
        await DisplayAlert("Please Correct Following", "1- Address\n2- Landmark\n3- City\n4- Location\n5- Area", "Cancel");
        return;
      }

      if(await DisplayAlert("Save", "Are you sure to save the Address?", "Save", "Cancel")) {
        var address = new Address  {
          AddressLine1 = AddressEntry.Text,
          AddressLine2 = LandmarkEntry.Text,
          Latitude = _Position.Latitude,
          Longitude = _Position.Longitude,
          Area = lblAreaSearch.Text,
          City = _SelectedCity.Name,
          IsDefault = true,
          CustomerId = LoggedInUser.CustomerId
        };

        // A set _Id means an existing address is being edited, so it keeps its id.
        if(_Id.HasValue) {
          address.Id = _Id.Value;
        }

        try {
          if(Plugin.Connectivity.CrossConnectivity.Current.IsConnected) {
            Device.BeginInvokeOnMainThread(() => Acr.UserDialogs.UserDialogs.Instance.ShowLoading(GaltaNia.Resources.Global.Loading, Acr.UserDialogs.MaskType.Clear));

            // The server save also stores the address locally, with its server-side id, when the
            // server added it.
            var saveResults = await service.SaveAddressAsync(address, _Id, LoggedInUser.Email, LoggedInUser.ClientId);
            if(saveResults.IsSuccess) {
              AddressAdded?.Invoke(this, EventArgs.Empty);

              Device.BeginInvokeOnMainThread(() => {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                Navigation.PopAsync();
              });
            }
            else {
              Device.BeginInvokeOnMainThread(() => {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                DisplayAlert(GaltaNia.Resources.Global.Failed, GaltaNia.Resources.Global.ProcessFailedToGetDataFromServer, GaltaNia.Resources.Global.Ok);
              });
            }
          }
          else {
            // On Device 
            Device.BeginInvokeOnMainThread(() => Acr.UserDialogs.UserDialogs.Instance.ShowLoading(GaltaNia.Resources.Global.Loading, Acr.UserDialogs.MaskType.Clear));

            // Offline, the address exists only on the device.
            service.UpdateAddress(Registry.DbContext(), address);
            AddressAdded?.Invoke(this, EventArgs.Empty);

            Device.BeginInvokeOnMainThread(() => {
              Acr.UserDialogs.UserDialogs.Instance.HideLoading();
              Navigation.PopAsync();
            });
          }
        }
        catch(Exception ex) {
          Logger.LogException("GetCities", ex);
          Device.BeginInvokeOnMainThread(() => { Acr.UserDialogs.UserDialogs.Instance.ShowError(GaltaNia.Resources.Global.SomethingWentWrongCouldSave, 5000); });
        }
        finally {
          // Runs on every path, including after an exception, so the loading mask never stays on
          // screen.
          Device.BeginInvokeOnMainThread(() => { Acr.UserDialogs.UserDialogs.Instance.HideLoading(); });
        }
      }
    }
    #endregion
  }
}
