using GaltaNia.Common;
using GaltaNia.Identity;
using GaltaNia.Resources;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCustomer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProfileNameEdit : ContentPage
    {
        readonly string _FirstName;
        readonly string _LastName;

        public bool IsSaved { get; set; }

        public ProfileNameEdit (ProfileDisplayModel model)
		{
            BindingContext = model;
            _FirstName = model.FirstName;
            _LastName = model.LastName;
            InitializeComponent();
            ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.Cancel,
            "cancel.png", CancelClicked, ToolbarItemOrder.Default, 0));

            IsSaved = false;            
        }

        async void SaveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                this.ShowLoading(GaltaNia.Resources.Global.Loading);

                var model = (ProfileDisplayModel)BindingContext;

                var username = Registry.AuthenticationService().GetUserName();
                IUserProfileService userProfileService = Registry.Get<IUserProfileService>();

                if (model.FirstName != null && model.LastName != null)
                {
                    User user = new User();
                    user.UserName = username;
                    user.FirstName = model.FirstName;
                    user.LastName = model.LastName;

                    // The stored user follows once the server has taken the new name.
                    if (await userProfileService.UpdateUserName(user))
                        userProfileService.UpdateDbUserName(user);

                    MessagingCenter.Send<ProfileNameEdit>(this, "ProfileNameEdit");

                    var pageInstances = Navigation.NavigationStack.ToArray();
                    bool hasPageOtherThanWelcome = false;
                    for (int i = 0; i < pageInstances.Length; i++)
                    {
                        if (pageInstances[i].GetType() != typeof(WelcomePage))
                        {
                            hasPageOtherThanWelcome = true;
                        }
                    }

                    if (hasPageOtherThanWelcome)
                    {
                        await Navigation.PopModalAsync();

                    }
                    else
                    {

                        for (int i = 0; i < pageInstances.Length; i++)
                        {
                            if (pageInstances[i].GetType() != typeof(WelcomePage))
                            {
                                Navigation.RemovePage(pageInstances[i]);
                            }
                        }


                        var profilePage = new NavigationPage(new Profile());
                        profilePage.Title = GaltaNia.Resources.Global.Profile;
#if __iOS__
                       profilePage.Icon = "tab_withbg_profile.png";
#else
                        profilePage.Icon = "tab_withbg_profile.png";
#endif
                        Navigation.PushAsync(profilePage);
                    }

                   
                    IsSaved = true;                    

                }
            }
            catch (TaskCanceledException)
            {

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                var errorText = GaltaNia.Resources.Global.ErrorProcessingRequest;
                if (ex.HResult == 101)
                    errorText = GaltaNia.Resources.Global.ConnectToNetwork;

                await DisplayAlert(
                    GaltaNia.Resources.Global.AppName,
                    errorText,
                    GaltaNia.Resources.Global.Ok
                    );
            }
            this.HideLoading();

        }
        /// <summary>
        /// Method that closes this modal
        /// </summary>
        public async void CancelClicked()
        {

            MessagingCenter.Send<ProfileNameEdit>(this, "ProfileNameEdit");
            await Navigation.PopModalAsync();
        }
	}
}
