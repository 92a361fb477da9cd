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
                App.ShowIndicator();

                var model = (ProfileDisplayModel)BindingContext;

                var username = new Service.UserServiceClient().GetUserName().Result;
                IUserProfileService userProfileService = new Service.UserProfileServiceClient();

                if (model.FirstName != null && model.LastName != null)
                {
                    User user = new User();
                    user.Id = username;
                    user.FirstName = model.FirstName;
                    user.LastName = model.LastName;
                    user.AcceptedPrivacyPolicyVersion = 0;
                    user.AcceptedTermsOfUseVersion = 0;

                    user = await userProfileService.CreateUserWithInitialDataAsync(user);

                    MessagingCenter.Send<ProfileNameEdit>(this, "ProfileNameEdit");

                    var pageInstances = Navigation.NavigationStack.ToArray();
                    bool isWelcomePage = false;
                    for (int i = 0; i < pageInstances.Length; i++)
                    {
                        if (pageInstances[i].GetType() != typeof(WelcomePage))
                        {
                            isWelcomePage = true;
                        }
                    }

                    if (isWelcomePage)
                    {
                        await Navigation.PopModalAsync();

                    }
                    else
                    {

                        for (int i = 0; i < pageInstances.Length; i++)
                        {
                            if (pageInstances[i].GetType() != typeof(GaltaNia.ProfileCustomer.WelcomePage))
                            {
                                Navigation.RemovePage(pageInstances[i]);
                            }
                        }


                        var profilePage = new NavigationPage(new ProfileMainPage());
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
                var errorText = App.ErrorString(GaltaNia.Resources.Global.ErrorProcessingRequest);
                if (ex.HResult == 101)
                    errorText = App.ErrorString(GaltaNia.Resources.Global.ConnectToNetwork);

                var msg = await Alerts.ShowMessageAsync(
                    GaltaNia.Resources.Global.AppName,
                    errorText
                    );
                msg.Ok();
            }
            App.HideIndicator();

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
