/*
 * Lets the user pick a city from a list fetched from the mobile service and saves it for the
 * logged-in user. The constructor fills the picker and preselects the current city. The selection
 * handler tracks the chosen City, and Save sends it to the server, then to the local database,
 * before closing the modal page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCustomer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileCityEdit : ContentPage
    {
        private readonly string _City;
        private City _SelectedCity;

        public ProfileCityEdit(ProfileDisplayModel model)
        {
            InitializeComponent();
            this.ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.Cancel, "cancel.png", CancelClicked));
            List<City> cityList = Registry.Get<IMobileService>().GetAllCites();
            _City = model.City;
            // The handler is attached before ItemsSource and SelectedIndex are set so that
            // preselecting the current city also fills _SelectedCity. Attached later, saving an
            // untouched picker would show the error alert.
            CityPicker.SelectedIndexChanged += CityPicker_SelectedIndexChanged;
            CityPicker.ItemsSource = cityList;
            City city = cityList.Where(x => x.Name == model.City).FirstOrDefault();
            // If the model's city is not in the list, city is null and IndexOf gives -1, so
            // nothing is selected.
            CityPicker.SelectedIndex = CityPicker.ItemsSource.IndexOf(city);
            BindingContext = model;
        }

        private void CityPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // -1 means no selection, so the last picked city is kept.
            if (selectedIndex != -1)
            {
                _SelectedCity = (City)picker.ItemsSource[selectedIndex];
            }
        }

        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            if (_SelectedCity != null)
            {
                // An unchanged city skips the service calls but still closes the page.
                if (_SelectedCity.Name != _City)
                {
                    var userprofileservie = Registry.Get<IUserProfileService>();
                    GaltaNia.Identity.User user = new GaltaNia.Identity.User { UserName = GaltaNia.Identity.LoggedInUser.UserName, City = _SelectedCity.Name };
                    // The local user is changed only after the server has taken the new city;
                    // otherwise the device keeps the old one.
                    if (await userprofileservie.UpdateUserCity(user))
                        userprofileservie.UpdateDbUserCity(user);

                }
                await Navigation.PopModalAsync();
            }
            else
            {
                await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.PleaseSelectOption, GaltaNia.Resources.Global.OK);
            }
        }

        public async void CancelClicked()
        {
            // Only Cancel posts this message; Save closes without it.
            MessagingCenter.Send<ProfileCityEdit>(this, "ProfileCityEdit");
            await Navigation.PopModalAsync();
        }
    }
}
