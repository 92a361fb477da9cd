/*
 * Shows the signed-in customer's profile page. The header holds the picture, name, rating and
 * review count, and four tabs fill the StackBody area with a profile, address, review or support
 * view. OnAppearing reloads the user and review count each time the page shows, then uses the
 * IsFromEditAddress and IsClosed flags to choose which tab to open. Child pages report back
 * through MessagingCenter, and their handlers only set those flags before the page reappears.
 * Tapping the picture offers camera or gallery; both upload the image under a name built from the
 * user's id, then reread the user to show the new picture.
 */
using Acr.UserDialogs;
using FFImageLoading.Work;
using GaltaNia.Customer;
using GaltaNia.Helpers;
using GaltaNia.Identity;
using GaltaNia.ProfileCustomer;
using GaltaNia.ProfileCustomer.Addresses;
using GaltaNia.Resources;
using Microsoft.WindowsAzure.Storage;
using Plugin.Connectivity;
using Plugin.FacebookClient;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Profile : ContentPage
    {
        string _imageName;
        string _imagePath;
        /// <summary>
        /// The user from the last load; btnProfile_Clicked builds its view from it. It is set to
        /// null before each load, so if GetUser throws, the Profile tab shows nothing.
        /// </summary>
        User user;
        bool _IsLoaded;

        /// <summary>
        /// Set by AddressEdited; OnAppearing clears it and opens the Addresses tab instead of
        /// Profile.
        /// </summary>
        public bool IsFromEditAddress { get; set; }
        /// <summary>
        /// When true, OnAppearing clears it and leaves the body as it is. Every close handler here
        /// sets it to false, so the next appearance falls through to the Profile tab.
        /// </summary>
        public bool IsClosed { get; set; }

        public Profile()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);

            if (Device.RuntimePlatform == Device.Android)
            {
                btnEditImage.Margin = new Thickness(0, 0, -5, -5);
            }

            // The toolbar item is built in code, so its label follows Global.Logout at
            // construction time and UpdateLanguage does not change it.
            ToolbarItems.Add(new ToolbarItem(Global.Logout, "", Logout));

            // Shows the cached picture at once; OnAppearing replaces it after reloading the user
            // from the service.
            ProfileImage.Source = CommonHelper.ProfileSource(LoggedInUser.ProfilePicture);



            btnProfile.Tapped += btnProfile_Clicked;
            btnAddress.Tapped += btnAddress_Clicked;
            btnReviews.Tapped += btnReviews_Clicked;
            btnHelp.Tapped += btnHelp_Clicked;


            // The handlers only change flags; the tab shown is chosen later in OnAppearing, which
            // reads those flags.
            MessagingCenter.Subscribe<ProfileEditAddress>(this, "ProfileEditAddress", AddressEdited);
            MessagingCenter.Subscribe<ProfileNameEdit>(this, "ProfileNameEdit", ProfileNameEditClose);
            MessagingCenter.Subscribe<ProfileMobileEdit>(this, "ProfileMobileEdit", ProfileMobileEditClose);
            MessagingCenter.Subscribe<ProfileCityEdit>(this, "ProfileCityEdit", ProfileCityEditClose);
            MessagingCenter.Subscribe<ChangePassword>(this, "ChangePassword", ChangePasswordClose);
            // Explore broadcasts a language change, and UpdateLanguage then relabels the title and
            // tabs in place.
            MessagingCenter.Subscribe<Explore>(this, "event.system.languagechanged", UpdateLanguage);

            MessagingCenter.Subscribe<AddressDetailsPage>(this, "AddressDetailsPage", AddressDetailsPageClose);
            MessagingCenter.Subscribe<GaltaNia.ProfileCustomer.Addresses.AddressMapPage>(this, "AddressMapPage", AddressMapPageClose);
            MessagingCenter.Subscribe<GaltaNia.Common.FinishPage>(this, "FinishPage", FinishPageClose);

            Title = Global.You;

        }
        /// <summary>
        /// Signs out of Facebook only when that session exists, then from the app's own service. It
        /// then replaces the whole main page with a new Login, dropping this page's navigation
        /// stack.
        /// </summary>
        private void Logout()
        {
            if (CrossFacebookClient.Current.IsLoggedIn)
            {
                CrossFacebookClient.Current.Logout();
            }

            Registry.Get<IAuthenticationService>().Logout();
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Login());
        }

        private void UpdateLanguage(Explore obj)
        {

            this.Title = Global.You;

            txtProfile.Text = Global.Profile;
            txtAddress.Text = Global.Addresses;
            txtReviews.Text = Global.Reviews;
            txtHelp.Text = Global.Support;
            txtReviews.Text = Global.Reviews;
            // ReviewCount is a string; null or empty shows "(0)". A value of "5" gives "(5) "
            // followed by the localized word.
            TotalReviewsLabel.Text = string.Format("({0}) " + Global.Reviews, LoggedInUser.ReviewCount == null || LoggedInUser.ReviewCount == "" ? "0" : LoggedInUser.ReviewCount);

        }

        protected override async void OnAppearing()
        {
            _IsLoaded = true;

            // Sets the height to the current width so the picture is square.
            ProfileImage.HeightRequest = ProfileImage.Width;

            // When offline it returns before loading. The header and body keep what they showed,
            // and no tab is reselected.
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                return;
            }
            user = null;
            try
            {
                // A throw only hides any loading indicator, leaving user null for the checks
                // below.
                user = await Registry.Get<IUserProfileService>().GetUser();
            }
            catch
            {
                UserDialogs.Instance.HideLoading();
            }
            if (user != null)
            {


                // Updates the cached picture, so a Profile page built later starts with it.
                LoggedInUser.ProfilePicture = user.ProfilePicture;

                ProfileImage.Source = CommonHelper.ProfileSource(user.ProfilePicture);
            }

            // A failed load gives an empty list, so the count is 0.
            int reviewCount = (await Registry.Get<ICustomerService>().GetCustomerReviews(LoggedInUser.CustomerId)).Count;

            // The rating LoggedInUser holds is already the average; a zero count shows an empty
            // rating.
            SfRating.Value = reviewCount == 0 ? 0 : SafeConvert.ToDouble(LoggedInUser.Rating) ?? 0;
            TotalReviewsLabel.Text = string.Format("({0}) " + Global.Reviews, reviewCount);
            NameLabel.Text = LoggedInUser.FirstName + " " + LoggedInUser.LastName;


            // Order of checks: a return from address editing wins, then an explicit close keeps
            // the current body, and otherwise the Profile tab is rebuilt from the fresh user.
            if (IsFromEditAddress)
            {
                IsFromEditAddress = false;
                btnAddress_Clicked(null, null);
            }
            else if (IsClosed)
            {
                IsClosed = false;
            }
            else
            {
                btnProfile_Clicked(null, null);
            }
        }

        /// <summary>
        /// This handler and the five below it do the same thing: they clear IsClosed so the next
        /// OnAppearing reopens Profile.
        /// </summary>
        void AddressMapPageClose(AddressMapPage sender)
        {
            _IsLoaded = false;

            IsClosed = false;
        }

        void FinishPageClose(GaltaNia.Common.FinishPage sender)
        {
            _IsLoaded = false;

            IsClosed = false;
        }

        void AddressDetailsPageClose(AddressDetailsPage sender)
        {
            _IsLoaded = false;

            IsClosed = false;
        }

        void ChangePasswordClose(ChangePassword sender)
        {
            _IsLoaded = false;

            IsClosed = false;
        }

        void ProfileCityEditClose(ProfileCityEdit sender)
        {
            _IsLoaded = false;

            IsClosed = false;
        }

        void ProfileNameEditClose(ProfileNameEdit sender)
        {
            _IsLoaded = false;

            IsClosed = false;
        }

        void ProfileMobileEditClose(ProfileMobileEdit sender)
        {
            _IsLoaded = false;

            IsClosed = false;
        }

        /// <summary>
        /// Makes the next OnAppearing reopen the Addresses tab, so the edited list is rebuilt.
        /// </summary>
        void AddressEdited(ProfileEditAddress sender)
        {
            _IsLoaded = false;
            IsFromEditAddress = true;
        }



        void AddAddressFinished(GaltaNia.Common.FinishPage sender)
        {
            _IsLoaded = false;
            IsFromEditAddress = true;
        }

        /// <summary>
        /// Checks the camera, takes a photo, reloads the user for its id, uploads the stream,
        /// registers the stored name, then rereads the user to show the new picture. A cancelled
        /// photo returns silently.
        /// </summary>
        private async void OpenCamera()
        {
            if (!await CrossMedia.Current.Initialize())
            {
                await DisplayAlert(null, Global.Sorry + ", " + Global.NoCameraAvailable, Global.Ok);
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert(null, Global.Sorry + ", " + Global.NoCameraAvailable, Global.Ok);
                    return;
                }
                // Camera and gallery use the same base name, so both produce the same stored name
                // for a given user.
                string fileName = CommonHelper.ToCapitalize("User");


                MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Name = fileName + ".jpg",
                    SaveToAlbum = true,
                    PhotoSize = PhotoSize.Small
                });



                if (file == null)
                    return;

                user = null;
                try
                {
                    // A throw here is treated like no connection and shows the internet alert
                    // below.
                    user = await new UserProfileService().GetUser();
                }
                catch
                {
                }
                if (user == null)
                {
                    await DisplayAlert(Global.NoInternet, Global.PleaseCheckYourInternetConnection, Global.Ok);
                    return;
                }

                // The camera stream is not disposed here, unlike the gallery stream in
                // OpenGallery.
                // The stored name starts with the user's id, so each user has one picture file.
                await new UserProfileService().UploadProfileToServer(user.Id + fileName + ".jpg", file.GetStream());
                // The upload happens first; UploadUserPicture then attaches the stored name to the
                // user, and a false result shows ErrorSavingData.
                var result = await new UserProfileService().UploadUserPicture(user.Id + fileName + ".jpg");


                if (result)
                {
                    // Rereads the user to get the picture value the server now holds.
                    user = await new UserProfileService().GetUser();

                    LoggedInUser.ProfilePicture = user.ProfilePicture;

                    ProfileImage.Source = CommonHelper.ProfileSource(user.ProfilePicture);
                    // The stored name is the same on each upload, so ReloadImage asks the control
                    // to load the source again.
                    ProfileImage.ReloadImage();
                }
                else
                {
                    await DisplayAlert(null, Global.ErrorSavingData, Global.Ok);
                }
            }



        }
        /// <summary>
        /// Same flow as OpenCamera, without the camera availability check. The picked stream stays
        /// open until both upload calls finish.
        /// </summary>
        private async void OpenGallery()
        {

            if (!await CrossMedia.Current.Initialize())
            {
                await DisplayAlert(null, Global.PhotosNotSupported, Global.Ok);
            }
            else
            {
                string fileName = CommonHelper.ToCapitalize("User");

                var photo = await CrossMedia.Current.PickPhotoAsync();

                if (photo == null)
                    return;

                user = null;
                try
                {
                    user = await new UserProfileService().GetUser();
                }
                catch
                {

                }
                if (user == null)
                {
                    await DisplayAlert(Global.NoInternet, Global.PleaseCheckYourInternetConnection, Global.Ok);
                    return;
                }

                using (var input = photo.GetStream())
                {
                    await new UserProfileService().UploadProfileToServer(user.Id + fileName + ".jpg", input);
                    var result = await new UserProfileService().UploadUserPicture(user.Id + fileName + ".jpg");

                    if (result)
                    {
                        user = await new UserProfileService().GetUser();

                        LoggedInUser.ProfilePicture = user.ProfilePicture;
                        ProfileImage.Source = CommonHelper.ProfileSource(user.ProfilePicture);
                        ProfileImage.ReloadImage();

                    }
                    else
                    {
                        await DisplayAlert(null, Global.ErrorSavingData, Global.Ok);
                    }
                }
            }
        }
        /// <summary>
        /// Offers camera or gallery only when connected; the cancel action does nothing and just
        /// closes the sheet.
        /// </summary>
        protected async void ImageClick_Tapped(object sender, EventArgs e)
        {

            if (CrossConnectivity.Current.IsConnected)
            {
                var config = new ActionSheetConfig();
                config.Add(Global.Camera, () => OpenCamera());
                config.Add(Global.OpenGallery, () => OpenGallery());

                config.SetCancel(null, () => { });

                UserDialogs.Instance.ActionSheet(config);

            }
            else
            {
                await DisplayAlert(Global.Info, Global.PleaseConnectYourInternetFirst, Global.Ok);
            }



        }

        /// <summary>
        /// Returns the cached location when IFile has one. Otherwise it starts saving the image
        /// without waiting and returns the local path where it will be saved. An empty name gives
        /// the bundled default icon.
        /// </summary>
        string Source(IFile docDownload, string name)
        {
            if (!string.IsNullOrEmpty(name))
            {

                var urldocDownload = docDownload.GetImage(name);
                if (string.IsNullOrEmpty(urldocDownload))
                {
                    saveImage(docDownload, name);
                    return AppSettings.ProfilePath + name;
                }
                else
                {
                    return urldocDownload;
                }
            }
            else
            {
                return "Profileicon.png";
            }
        }

        /// <summary>
        /// async void, so a failure from SaveImageAsync is not seen by Source.
        /// </summary>
        async void saveImage(IFile docDownload, string name)
        {
            await docDownload.SaveImageAsync(name);
        }
        async Task saveGalleryImage(IFile docDownload, string name, System.IO.Stream input)
        {
            await docDownload.SaveImageFromGallery(name, input);
        }

        /// <summary>
        /// Each tab handler sets only its own icon and label as active, then replaces everything in
        /// StackBody with its view.
        /// </summary>
        async void btnProfile_Clicked(object sender, EventArgs args)
        {

            imgProfile.Source = "profile_details_active.png";
            imgAddress.Source = "profile_address.png";
            imgReviews.Source = "profile_reviews.png";
            imgHelp.Source = "profile_support.png";

            txtProfile.TextColor = GaltaNia.Common.Constants.ThemeColor;
            txtReviews.TextColor = Color.Black;
            txtAddress.TextColor = Color.Black;
            txtHelp.TextColor = Color.Black;

            StackBody.Children.Clear();
            // After a failed load there is no user to show.
            if (user != null)
                StackBody.Children.Add(new EditProfileView(user));
        }

        void btnAddress_Clicked(object sender, EventArgs args)
        {
            imgProfile.Source = "profile_details.png";
            imgAddress.Source = "profile_address_active.png";
            imgReviews.Source = "profile_reviews.png";
            imgHelp.Source = "profile_support.png";

            txtProfile.TextColor = Color.Black;
            txtReviews.TextColor = Color.Black;
            txtAddress.TextColor = GaltaNia.Common.Constants.ThemeColor;
            txtHelp.TextColor = Color.Black;

            // Show and hide run in the same synchronous method, so the indicator appears only
            // while the view is built.
            UserDialogs.Instance.ShowLoading("");


            // The view gets StackBody itself, so it can change the body area on its own.
            EditAddressView editAddressView = new EditAddressView(StackBody);
            editAddressView.IsAddButtonClicked = false;
            StackBody.Children.Clear();
            StackBody.Children.Add(editAddressView);



            UserDialogs.Instance.HideLoading();
        }

        void btnReviews_Clicked(object sender, EventArgs args)
        {
            // The show is queued on the main thread, while the final HideLoading runs directly.
            // When offline, a second hide is also queued.
            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.ShowLoading(Global.Loading);
            });

            imgProfile.Source = "profile_details.png";
            imgAddress.Source = "profile_address.png";
            imgReviews.Source = "profile_reviews_active.png";
            imgHelp.Source = "profile_support.png";

            txtProfile.TextColor = Color.Black;
            txtAddress.TextColor = Color.Black;
            txtReviews.TextColor = GaltaNia.Common.Constants.ThemeColor;
            txtHelp.TextColor = Color.Black;

            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                CustomerReviews customerReviews = new CustomerReviews();
                StackBody.Children.Clear();
                StackBody.Children.Add(customerReviews);
            }
            else
            {
                // The alert is not awaited, so the method goes on and hides loading while the
                // alert is still open.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Global.NoInternet, Global.PleaseCheckYourInternetConnection, Global.Ok);
                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDialogs.Instance.HideLoading();
                });
            }

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Builds a new support view on each tap; nothing from an earlier visit is kept.
        /// </summary>
        void btnHelp_Clicked(object sender, EventArgs args)
        {
            UserDialogs.Instance.ShowLoading("");
            imgProfile.Source = "profile_details.png";
            imgAddress.Source = "profile_address.png";
            imgReviews.Source = "profile_reviews.png";
            imgHelp.Source = "profile_support_active.png";

            txtProfile.TextColor = Color.Black;
            txtAddress.TextColor = Color.Black;
            txtReviews.TextColor = Color.Black;
            txtHelp.TextColor = GaltaNia.Common.Constants.ThemeColor;
            CustomerSupport customerSupport = new CustomerSupport();
            StackBody.Children.Clear();
            StackBody.Children.Add(customerSupport);

            UserDialogs.Instance.HideLoading();
        }
    }
}
