/*
 * Edits the logged-in user's home phone on a modal page bound to the profile model, keeping the
 * starting number so Save can skip the update when nothing changed.
 */
using GaltaNia.Identity;
using GaltaNia.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCustomer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileHomePhoneEdit : ContentPage
    {
        private readonly string _HomePhone;

        public ProfileHomePhoneEdit(ProfileDisplayModel model)
        {
            BindingContext = model;
            // Save reads the edited value back from this same model, so this copy is the only
            // record of the starting number.
            _HomePhone = model.HomePhone;
            InitializeComponent();

            ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", CancelClicked, ToolbarItemOrder.Default, 0));
        }


        async void SaveButton_Clicked(object sender, EventArgs e)
        {
            string homePhone = ((ProfileDisplayModel)BindingContext).HomePhone;
            // An unchanged number (compared ignoring case) or an empty entry just closes the page,
            // so clearing the field never clears the stored number.
            if (string.Equals(_HomePhone, homePhone, StringComparison.InvariantCultureIgnoreCase) ||
                string.IsNullOrEmpty(homePhone))
            {
                await Navigation.PopModalAsync();
                return;
            }

            IUserProfileService service = Registry.Get<IUserProfileService>();
            User user = new User { UserName = LoggedInUser.UserName };
            user.HomePhone = homePhone;
            bool bResult = await service.UpdateUserHomePhone(user);

            if (bResult == true)
            {
                // The local copy is written only after the service reports success.
                service.UpdateDbUserHomePhone(user);
                await Navigation.PopModalAsync();
            }
            else
                await DisplayAlert(Global.Error, Global.ErrorSavingData, Global.Ok);
        }

        public async void CancelClicked()
        {
            await Navigation.PopModalAsync();
        }
    }
}
