/*
 * A modal page that confirms a changed mobile number with an SMS code before saving it. The bound
 * ProfileDisplayModel holds both the new number and the expected code. Save compares the typed
 * code with that code, checks again that the number is still free, then updates the server and,
 * once that succeeds, the local record, and finally sets IsSaved and closes. Resend sends the same
 * code again. Cancel closes the page without saving.
 */
using System;
using System.Text.RegularExpressions;
using GaltaNia.Identity;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCustomer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileMobileNumberValidation : ContentPage
    {
        /// <summary>
        /// Counts only failed resends. After one send fails, every later tap shows the get-in-touch
        /// alert instead of sending.
        /// </summary>
        int ResendTry;

        /// <summary>
        /// The caller can read this after the modal closes. It is true only after both the server
        /// and the local updates have run.
        /// </summary>
        public bool IsSaved { get; set; }

        public ProfileMobileNumberValidation(ProfileDisplayModel model)
        {
            BindingContext = model;
            InitializeComponent();
            ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", CancelClicked, ToolbarItemOrder.Default));
            IsSaved = false;
        }

        async void SaveButton_Clicked(object sender, EventArgs e)
        {

            if (!IsValidCode(SmsVerificationCode.Text) ){
                await DisplayAlert(Global.Alert, Global.PleaseEnterValidCode, Global.Ok);
            }
            else{
                IUserProfileService userService = Registry.Get<IUserProfileService>();

                // If no profile service is registered, the tap silently does nothing.
                if(userService != null)
                {
                    User user = new User()
                    {
                        UserName = LoggedInUser.UserName,
                        Mobile = ((ProfileDisplayModel)BindingContext).Mobile
                    };

                    // The number is checked again, since it may have been taken since the code
                    // was sent.
                    var exists = !(await Registry.Get<IMobileService>().GetValidMobileNoAsync(user.Mobile)).IsValid;
                    // The availability check returning IsValid false is taken to mean the number
                    // is in use. The page then closes with IsSaved still false.
                    if (exists)
                    {
                        await DisplayAlert(Global.Alert, Global.PleaseChangeYourMobileNumber, Global.Ok);
                        await Navigation.PopModalAsync();
                    }else
                    {
                        // The stored user follows once the server has taken the new number.
                        if (await userService.UpdateUserMobile(user))
                        {
                            // This runs only when the server update returns true. If it returns
                            // false, the page stays open and nothing is saved locally.
                            userService.UpdateDbUserMobile(user);
                            IsSaved = true;
                            await Navigation.PopModalAsync();
                        }
                    }
                }
            }

        }


        async void ResendButton_Clicked(object sender, EventArgs e)
        {
            if (ResendTry < 1)
            {
                var model = (ProfileDisplayModel)BindingContext;
                // The resent text carries the model's unchanged code, the same value IsValidCode
                // compares against.
                var result = await Registry.SmsSender().SendSms(FixNumberForSendingSms(model.Mobile), Global.SmsSubject + ": " + model.SmsVerificationCode);
                if (!result.IsSuccess)
                {
                    ResendTry++;
                    await DisplayAlert(Global.Alert, Global.SmsNotRecieve, Global.Ok);
                }
                else
                {
                    await DisplayAlert(Global.Alert, Global.SmsVeriyCode, Global.Ok);
                }
            }
            else
            {
                await DisplayAlert(Global.Alert, Global.GetInTouch, Global.Ok);
            }
        }
        public async void CancelClicked()
        {
            await this.Navigation.PopModalAsync();
        }

        /// <summary>
        /// The code must be the one sent to the new number.
        /// </summary>
        bool IsValidCode(string text)
        {
            int code;
            // Rejects non-numeric input, zero and any mismatch. Leading zeros parse away, so
            // "0123" matches a code of 123.
            if(!int.TryParse(text, out code) || code == 0 || code != ((ProfileDisplayModel)BindingContext).SmsVerificationCode)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Rewrites the first matching prefix only: "00923001234567" and "03001234567" both become
        /// "+923001234567". Any other number is returned as is.
        /// </summary>
        string FixNumberForSendingSms(string phone)
        {
            if (phone.StartsWith("0092"))
            {
                return new Regex(Regex.Escape("0092")).Replace(phone, "+92", 1);
            }
            if (phone.StartsWith("03"))
            {
                return new Regex(Regex.Escape("03")).Replace(phone, "+923", 1);
            }
            return phone;
        }
    }
}
