/*
 * Signs in by calling the authentication service from Registry directly, bypassing the screens. It
 * then checks the returned SignInStatus and the LoggedInUser fields it fills, including the
 * outcomes that depend on the backend's configured app versions.
 */
using GaltaNia.Identity;
using Xunit;

namespace GaltaNia.Tests
{
    public class ServerSignInTests
    {
        public ServerSignInTests()
        {
            Platform.Start();
        }

        static SignInStatus SignIn(string password)
        {
            // The third argument is passed as the literal "mobile".
            return Registry.AuthenticationService().LoginAsync(Server.Email, password, "mobile").Result;
        }

        [Fact]
        public void TheSeedCustomerSignsInAndAWrongPasswordIsRefused()
        {
            using (new Server())
            {
                Assert.Equal(SignInStatus.Failed, SignIn("not her password"));
                // A refused sign-in must leave a non-empty reason in LoggedInUser.FaildReason.
                Assert.False(string.IsNullOrEmpty(LoggedInUser.FaildReason));
                Assert.Equal(SignInStatus.Success, SignIn(Server.Password));
                Assert.Equal(Server.Email, LoggedInUser.Email);
                Assert.NotEqual(System.Guid.Empty, LoggedInUser.CustomerId);
            }
        }

        [Fact]
        public void AnAppBelowTheMinimumVersionIsBlockedAndBelowTheCurrentOneOnlyToldToUpdate()
        {
            // With Version and MinVersion equal, a correct sign-in returns SuccessVersionOutdated.
            using (new Server("Mobile:Version=20.01.01.1", "Mobile:MinVersion=20.01.01.1"))
            {
                Assert.Equal(SignInStatus.SuccessVersionOutdated, SignIn(Server.Password));
            }
            // With MinVersion below Version, the same sign-in returns SuccessUpdateRequired and
            // still records the user's email.
            using (new Server("Mobile:Version=20.01.01.1", "Mobile:MinVersion=19.01.01.1"))
            {
                Assert.Equal(SignInStatus.SuccessUpdateRequired, SignIn(Server.Password));
                Assert.Equal(Server.Email, LoggedInUser.Email);
            }
        }
    }
}
