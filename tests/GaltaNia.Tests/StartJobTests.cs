using GaltaNia.Host;
using Xunit;

namespace GaltaNia.Tests
{
    /// <summary>
    /// Jobs 1, 2, 6 and 7, from the start (new App() in the phone) against the server stand-in.
    /// </summary>
    public class StartJobTests
    {
        const string Main = "tabs: *Explore | Projects | Message | You";

        public StartJobTests()
        {
            Platform.Start();
        }

        static string SignIn(Phone phone, string password)
        {
            phone.Run("type EmailEntry " + Server.Email);
            phone.Run("type PasswordEntry " + password);
            return phone.Run("tap LoginButton");
        }

        [Fact]
        public void FirstStartShowsLoginAndARestartAfterSignInGoesStraightToMain()
        {
            using (new Server())
            {
                using (var phone = new Phone())
                {
                    Assert.StartsWith("# Login", phone.Start());
                    Assert.Contains(Main, SignIn(phone, Server.Password));
                }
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
                var refused = SignIn(phone, "wrong");
                Assert.StartsWith("# Login", refused);
                Assert.Contains("dialog: Error: Invalid email or password", refused);
                phone.Run("answer OK");
                Assert.Contains(Main, SignIn(phone, Server.Password));
            }
        }

        [Fact]
        public void LogOutFromTheYouTabGoesBackToLogin()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                SignIn(phone, Server.Password);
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
                    SignIn(phone, Server.Password);
                }
                Registry.AuthenticationService().Logout();
                using (var phone = new Phone())
                {
                    phone.Run("offline");
                    phone.Start();
                    var offline = SignIn(phone, Server.Password);
                    Assert.Contains("tabs: *No Internet\n", offline);
                    phone.Run("online");
                    Assert.Contains(Main, phone.Run("tap RetryButton"));
                }
            }
        }
    }
}
