/*
 * Shows the customer's saved addresses as tappable cells inside a caller-supplied stack, and opens
 * editing or adding flows from them. BindData fetches the list from the mobile service, wraps each
 * address in a ProfileAddressModel bound to a cell, and subscribes to the wizard's cancel message.
 * A shared _IsTapped flag blocks further taps and add clicks while a flow is open. The flag is
 * cleared when the wizard sends "CancelWizard" or when a tap fails for lack of connectivity.
 * ProfileAddressModel carries the address fields to and from the server save call.
 */
using GaltaNia.ProfileCustomer.Addresses;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCustomer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditAddressView : ContentView
	{
        /// <summary>
        /// Guard shared by cell taps and the add button; only CancelWizardTapped and the offline
        /// branch of Cell_OnTapped set it back to false.
        /// </summary>
        public bool _IsTapped = false;

        public StackLayout MainStack { get; set; }

        /// <summary>
        /// The full fetched list, which is handed to the edit page along with the tapped address's
        /// Id.
        /// </summary>
        public List<Identity.Address> _Addresses { get; set; }

        public bool IsAddButtonClicked { get; set; }

        public EditAddressView(StackLayout stack)
		{
			InitializeComponent ();
            MainStack = stack;
            BindData();
		}

        public void BindData()
        {
            // Reset on each bind; AddButton_Clicked sets it to true when the add wizard is
            // launched.
            IsAddButtonClicked = false;

            var addresses = Registry.Get<IMobileService>().GetAddresses();

            this._Addresses = addresses;

            foreach (var address in addresses)
            {
                Controls.TextCell cell = new Controls.TextCell();
                // Each cell gets its own model. The title binds to Name, which the model fills
                // from the address's Area, and the description binds to the composed FullAddress.
                cell.BindingContext = new ProfileAddressModel(address);
                cell.SetBinding(Controls.TextCell.TitleProperty, "Name");
                cell.SetBinding(Controls.TextCell.DescriptionProperty, "FullAddress");
                cell.OnTapped += Cell_OnTapped;
                AddressStack.Children.Add(cell);
            }

            // subscribe to Cancel wizard messages
            MessagingCenter.Subscribe<AddressDetailsPage>(this, "CancelWizard", CancelWizardTapped);
        }

        private void CancelWizardTapped(Addresses.AddressDetailsPage obj)
        {
            _IsTapped = false;
        }

        async void Cell_OnTapped(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                // Set before any await, so a second tap arriving while the modal page or alert is
                // opening is ignored.
                _IsTapped = true;
                var cell = sender as Controls.TextCell;
                var model = cell.BindingContext as ProfileAddressModel;
                if (model != null)
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        await Navigation.PushModalAsync(new NavigationPage(new ProfileEditAddress(model.Id, this._Addresses)));
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("No Internet", "Please check your internet connection.", "OK");
                        // Cleared here after the alert so the user can tap again once connectivity
                        // returns; after a successful push the flag stays set.
                        _IsTapped = false;
                    }
                }
            }
        }

        void AddButton_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                this.IsAddButtonClicked = true;
                // The wizard is given the current Navigation and null as its second argument, then
                // Launch(true) is called on it.
                Addresses.EditAddressWizard wizard = new Addresses.EditAddressWizard(Navigation, null);
                wizard.Launch(true);
            }
        }

        async void Navigation_Pop(object sender, EventArgs e)
        {
             await Navigation.PopAsync();
        }
    }

    public class ProfileAddressModel : IWizardModel
    {
        public ProfileAddressModel()
        {
        }

        public ProfileAddressModel(Identity.Address address)
        {
            // Name copies Area rather than a separate name field.
            this.Name = address.Area;
            this.AddressLine1 = address.AddressLine1;
            this.AddressLine2 = address.AddressLine2;
            this.Area = address.Area;
            this.City = address.City;
            this.State = address.State;
            this.Landmark = address.Landmark;
            this.Longitude = address.Longitude;
            this.Latitude = address.Latitude;
            this.Accuracy = address.Accuracy;
            this.Id = address.Id;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public string Area { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Landmark { get; set; }

        public double? Longitude { get; set; }

        public double? Latitude { get; set; }

        public double? Accuracy { get; set; }

        public string FullAddress
        {
            get
            {
                // Null parts concatenate as empty text; for example "12 Main St", Landmark "Park"
                // and City "Pune" give "12 Main St Park, Pune".
                return this.AddressLine1 + " " + this.Landmark + ", " + this.City;
            }
        }



        /// <summary>
        /// Saves through the server: an empty Id adds a new address, any other updates that one.
        /// A saved address is sent to the request wizards' address step, which lists and selects it.
        /// </summary>
        public async Task<SaveResults> Save()
        {
            var address = new Identity.Address { Id = Id, Name = Name, AddressLine1 = AddressLine1, AddressLine2 = AddressLine2, Area = Area, City = City, State = State, Landmark = Landmark, Latitude = Latitude, Longitude = Longitude, Accuracy = Accuracy, CustomerId = Identity.LoggedInUser.CustomerId };
            // The Id argument is null for a new address, and the logged-in user's email and client
            // id accompany the request.
            var results = await Registry.Get<IMobileService>().SaveAddressAsync(address, Id == Guid.Empty ? (Guid?)null : Id, Identity.LoggedInUser.Email, Identity.LoggedInUser.ClientId);
            if (results.IsSuccess)
                MessagingCenter.Send(address, "SelectAddressPage");
            return results;
        }

        public void Prepare()
        {
        }
    }
}
