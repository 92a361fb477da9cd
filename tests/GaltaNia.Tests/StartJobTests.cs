/*
 * These tests drive the app from a cold start on a Phone against a Server and check the rendered
 * screen text. Each test opens the server first and disposes phones inside it, so several phones
 * can share one server's state. Screens are matched by text: "# Login" at the start, or the Main
 * tab line anywhere. Commands sent to phone.Run return the screen shown afterwards.
 */
using GaltaNia.Host;
using Xunit;

namespace GaltaNia.Tests
{
    /// <summary>
    /// Opening the app, signing in, logging out and going offline, from the start (new App() in the phone) against the
    /// server stand-in.
    /// </summary>
    public class StartJobTests
    {
        /// <summary>
        /// The tab line of the main screen once signed in, with Explore carrying the asterisk.
        /// </summary>
        const string Main = "tabs: *Explore | Projects | Message | You";

        public StartJobTests()
        {
            Platform.Start();
        }

        [Fact]
        public void FirstStartShowsLoginAndARestartAfterSignInGoesStraightToMain()
        {
            using (new Server())
            {
                using (var phone = new Phone())
                {
                    Assert.StartsWith("# Login", phone.Start());
                    Assert.Contains(Main, Platform.SignIn(phone));
                }
                // This is a new Phone on the same server, and it opens Main with no sign-in, so
                // the earlier sign-in outlasts the first phone.
                using (var phone = new Phone())
                    Assert.Contains(Main, phone.Start());
            }
        }

        [Fact]
        public void SignInWithTheSeedCustomerOpensMainAndAWrongPasswordStaysOnLogin()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                var refused = Platform.SignIn(phone, "wrong");
                Assert.StartsWith("# Login", refused);
                Assert.Contains("dialog: Error: Invalid email or password", refused);
                // Dismisses the error dialog, and only then tries the correct password.
                phone.Run("answer OK");
                Assert.Contains(Main, Platform.SignIn(phone));
            }
        }

        [Fact]
        public void LogOutFromTheYouTabGoesBackToLogin()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // The Logout command shows up in the toolbar only after switching to the You tab.
                Assert.Contains("toolbar: Logout", phone.Run("tab You"));
                Assert.StartsWith("# Login", phone.Run("tap Logout"));
            }
        }

        [Fact]
        public void OfflineMainShowsOnlyNoInternetUntilRetryOnline()
        {
            using (new Server())
            {
                using (var phone = new Phone())
                {
                    phone.Start();
                    Platform.SignIn(phone);
                }
                // Logging out through the service is needed here, or the next phone would skip
                // Login and go straight to Main, as in the first test.
                Registry.AuthenticationService().Logout();
                using (var phone = new Phone())
                {
                    phone.Run("offline");
                    phone.Start();
                    var offline = Platform.SignIn(phone);
                    // The trailing newline proves No Internet is the only tab on the line.
                    Assert.Contains("tabs: *No Internet\n", offline);
                    phone.Run("online");
                    // Retrying after going back online replaces the offline tab with the full main
                    // tab line.
                    Assert.Contains(Main, phone.Run("tap RetryButton"));
                }
            }
        }
    }
}
