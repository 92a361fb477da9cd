using System.Collections.Generic;
using System.Linq;
using GaltaNia.Admin;
using GaltaNia.Host;
using Plugin.AzurePushNotification;
using Xamarin.Forms;
using Xunit;

namespace GaltaNia.Tests
{
    /// <summary>
    /// Facebook sign-in, sign-up, forgot password, push notifications and language, from the start against the server
    /// stand-in.
    /// </summary>
    public class AccountJobTests
    {
        /// <summary>
        /// The tab bar as it reads once signed in; the asterisk marks the selected tab, as "*Notes"
        /// does when a note notification opens a job.
        /// </summary>
        const string Main = "tabs: *Explore | Projects | Message | You";

        /// <summary>
        /// xUnit builds a new instance of the class for each fact, so Platform.Start runs before
        /// every test.
        /// </summary>
        public AccountJobTests()
        {
            Platform.Start();
        }

        // Runs every command in order; returns the last screen.
        static string Run(Phone phone, params string[] commands) => commands.Select(phone.Run).ToList().Last();

        [Fact]
        public void ANewFacebookUserCompletesTheProfileAndLandsOnMainThenSignsInAtOnce()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                // A Facebook account the server does not know yet is sent to profile completion,
                // and the app first shows this error.
                Assert.Contains("dialog: Error: Your profile is not complete.", Run(phone, "facebook ali.fb@galtania.test Ali Khan", "tap LoginFacebook"));
                Assert.Contains("dialog: Please correct the following: Please select a city first.", Run(phone, "answer OK", "tap btnContinue"));
                // "answer Cancel" closes the validation dialog from the previous step; only once
                // city, area and address are filled in does Continue reach the tabs.
                Assert.Contains(Main, Run(phone, "answer Cancel", "pick CityPicker 1", "tap lblAreaSearch", "pick list 3",
                    "type AddressEntry 12 Main Road", "tap btnContinue"));
                // The Email tile holds the Facebook address, so the account was created from the
                // Facebook profile.
                Assert.Contains("tile: Email | ali.fb@galtania.test\n", phone.Run("tab You"));
                Assert.StartsWith("# Login", phone.Run("tap Logout"));
                // The second Facebook login goes straight to the tabs, because the account now
                // exists and has a complete profile.
                Assert.Contains(Main, phone.Run("tap LoginFacebook"));
            }
        }

        [Fact]
        public void TheSignUpWizardCreatesTheAccountAndSignsIn()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Run(phone, "tap SignupButton", "type FirstName Ali", "type LastName Raza", "type Email ali.raza@galtania.test", "tap NextButton",
                    "pick CityPicker 1", "type AddressEntry 5 Canal View", "type LandmarkEntry Near the park", "tap lblAreaSearch", "pick list 3",
                    "tap NextButton", "tap NextButton");
                // The hyphenated 0321-1234567 is reported as taken, while the plain 03007654321 in
                // the next step is accepted.
                Assert.Contains("dialog: Mobile number already Exists.", Run(phone, "type MobileNumber 0321-1234567", "tap NextButton"));
                Assert.StartsWith("# FinishPage", Run(phone, "answer OK", "type MobileNumber 03007654321", "tap NextButton",
                    "type txtPassword secret12", "type txtConfirmPassword secret12", "tap NextButton"));
                Assert.Contains(Main, phone.Run("tap Finish"));
                // City index 1 was picked in the wizard, and it shows here as Lahore; Home Phone
                // was never entered, so its tile has no value.
                Assert.Contains("tile: Mobile | 03007654321 | >\ntile: Home Phone | >\ntile: City | Lahore | >", phone.Run("tab You"));
            }
        }

        [Fact]
        public void ForgotPasswordWithTheSmsCodeSetsTheNewPassword()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Assert.StartsWith("# VerificationCode", Run(phone, "tap FogotPasswordButton", "type txtMobileNumber 03211234567", "tap NextButton"));
                // The code the app generated, sent by SMS and holds on the wizard's model.
                var sent = (ChangePasswordModel)((NavigationPage)phone.App.MainPage.Navigation.ModalStack.Last()).CurrentPage.BindingContext;
                // Adding 1 gives a code that can't match; for example, a sent code of 4821 makes
                // the test type 4822, which must be refused.
                Assert.Contains("dialog: Please correct the following: Please enter a valid code.",
                    Run(phone, "type SmsVerificationCode " + (sent.MobileVerificationCode + 1), "tap NextButton"));
                Assert.StartsWith("# Login", Run(phone, "answer OK", "type SmsVerificationCode " + sent.MobileVerificationCode, "tap NextButton",
                    "type txtPassword Newpass7", "type txtConfirmPassword Newpass7", "tap SaveButton"));
                // Signing in with the new password proves that the server stored it.
                Assert.Contains(Main, Platform.SignIn(phone, "Newpass7"));
            }
        }

        [Fact]
        public void AnOpenedNotificationOpensTheJobAndAReceivedOneShowsInItsNotes()
        {
            // The d… id names a job (order), while the b… ids in the lead notifications name a
            // lead.
            const string order = "d0000000-0000-0000-0000-000000000001";
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // Opening an estimate-received or a rejected-by-pro notification shows the lead,
                // labelled 100001.
                Assert.Contains("label: 100001\n", phone.Run("notify events.lead.estimatereceived b0000000-0000-0000-0000-000000000001"));
                Assert.Contains("label: 100001\n", phone.Run("notify events.lead.rejectedbypro b0000000-0000-0000-0000-000000000001"));
                // A note notification opens the job straight on its Notes tab.
                Assert.Contains("tabs: Details | *Notes | Images", phone.Run("notify events.note.proaddedorder " + order));
                Run(phone, "notify events.job.accept " + order, "tap SMS");
                // This notification is received, not opened, while the job is on screen, so the
                // next render must already include the note.
                CrossAzurePushNotification.Current.RaiseNotificationReceived(new Dictionary<string, object> { ["event"] = "events.note.proaddedorder", ["id"] = order, ["body"] = "On our way" });
                Assert.Contains("on our way", phone.Run("show"));
            }
        }

        [Fact]
        public void TheLanguageToggleSwitchesTheTabsToUrduAndBack()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // Tapping the اردو toolbar item turns the tab titles into Urdu, and the toolbar
                // then offers English to switch back.
                Assert.Contains("tabs: *دریافت کریں | پروجیکٹس | پیغام | آپ\ntoolbar: English", phone.Run("tap اردو"));
                Assert.Contains("label: اکاؤنٹ کی ترتیبات", phone.Run("tab آپ"));
                // The Urdu Explore tab title contains a space, so it is quoted to pass as a single
                // argument.
                Run(phone, "tab \"دریافت کریں\"", "tap English");
                Assert.Contains("label: Account Settings", phone.Run("tab You"));
            }
        }
    }
}
