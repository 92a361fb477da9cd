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
        /// <summary>
        /// The city the user had when the screen opened, used to skip the server update when the
        /// choice is unchanged.
        /// </summary>
        private readonly string _City;
        private City _SelectedCity;

        public ProfileCityEdit(ProfileDisplayModel model)
        {
            InitializeComponent();
            this.ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.Cancel, "cancel.png", CancelClicked));
            List<City> cityList = Registry.Get<IMobileService>().GetAllCites();
            _City = model.City;
            // The handler is attached before ItemsSource and SelectedIndex are set, so the initial
            // selection of the current city also fills _SelectedCity; if no city matches, IndexOf
            // returns -1 and nothing is preselected.
            CityPicker.SelectedIndexChanged += CityPicker_SelectedIndexChanged;
            CityPicker.ItemsSource = cityList;
            City city = cityList.Where(x => x.Name == model.City).FirstOrDefault();
            CityPicker.SelectedIndex = CityPicker.ItemsSource.IndexOf(city);
            BindingContext = model;
        }

        private void CityPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // SelectedIndex is -1 when nothing is selected, so the previous choice is kept.
            if (selectedIndex != -1)
            {
                _SelectedCity = (City)picker.ItemsSource[selectedIndex];
            }
        }

        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            if (_SelectedCity != null)
            {
                if (_SelectedCity.Name != _City)
                {
                    var userprofileservie = Registry.Get<IUserProfileService>();
                    GaltaNia.Identity.User user = Registry.Get<Settings>().GetCurrentUser();
                    // The local user and cached lists are changed only after the server call
                    // completes; if it throws, the device keeps the old city.
                    await userprofileservie.UpdateUserCity(user.UserId, _SelectedCity.Name, test: false);
                    user.City = _SelectedCity.Name;
                    Registry.Get<Settings>().SetCurrentUser(user);
                    // These cached lists depend on the user's city, so they are cleared to be
                    // rebuilt for the new one.
                    Registry.Get<Settings>().churchesSortedbyNearest = null;
                    Registry.Get<Settings>().churchesSortedbyNewest = null;
                    Registry.Get<Settings>().churchesLocationCached = null;

                    Registry.Get<Settings>().numberOfPostSync = null;

                }
                // Unsubscribing first keeps repeated saves from stacking handlers that would each
                // pop a modal.
                MessagingCenter.Unsubscribe<ProfileCityEditModal>(this, "ProfileCityEditModal");
                MessagingCenter.Subscribe<ProfileCityEditModal>(this, "ProfileCityEditModal", async (sender1) =>
                {
                    await Navigation.PopModalAsync();

                });
                ProfileCityEditModal profileCityEditModal = new ProfileCityEditModal();
                await Navigation.PushModalAsync(profileCityEditModal);
            }
            else
            {
                await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.PleaseSelectOption, GaltaNia.Resources.Global.OK);
            }
        }

        public async void CancelClicked()
        {
            // Other screens listening for this message learn the edit was cancelled.
            MessagingCenter.Send<ProfileCityEdit>(this, "ProfileCityEdit");
            await Navigation.PopModalAsync();
        }
    }
}
