/*
 * Sign-in rule tests run against the local store with connectivity forced off. Users are stored
 * directly with a plaintext password, and each check goes through the authentication service. The
 * first test covers accepting and refusing passwords, and shows that the stored password changes
 * after a successful sign-in. The second test shows the in-memory database scoping its query
 * results to the user signed in when each record was inserted.
 */
using System.Linq;
using GaltaNia.Identity;
using Plugin.Connectivity;
using Xunit;

namespace GaltaNia.Tests
{
    public class SignInRulesTests
    {
        public SignInRulesTests()
        {
            Platform.Start();
            // Reports the device as offline before any test runs, so every LoginAsync call here is
            // made without a connection.
            CrossConnectivity.Current.IsConnected = false;
        }

        static void StoreUser(string email, string password)
        {
            // Password is stored as plain text, the form the first test expects to be replaced
            // after a successful sign-in.
            Registry.DbContext().Insert(new User { Email = email, UserName = email, Password = password, ClientId = 1 });
        }

        static SignInStatus SignIn(string email, string password)
        {
            // Blocks on the task's Result, so each sign-in completes before the next step.
            return Registry.AuthenticationService().LoginAsync(email, password, "mobile").Result;
        }

        [Fact]
        public void OfflineSignInChecksTheStoredHashAndRehashesALegacyPassword()
        {
            StoreUser("legacy@galtania.test", "secret");

            Assert.Equal(SignInStatus.Failed, SignIn("legacy@galtania.test", "wrong"));
            Assert.Equal(SignInStatus.Success, SignIn("legacy@galtania.test", "secret"));
            var stored = Registry.DbContext().Select<User>(u => u.Email == "legacy@galtania.test").First().Password;
            Assert.NotEqual("secret", stored);
            Assert.Equal(SignInStatus.Success, SignIn("legacy@galtania.test", "secret"));
            // A prefix of the right password ("secre") is still refused.
            Assert.Equal(SignInStatus.Failed, SignIn("legacy@galtania.test", "secre"));
            Assert.Equal(SignInStatus.Failed, SignIn("nobody@galtania.test", "secret"));
        }

        [Fact]
        public void InMemoryQueryReturnsOnlyTheSignedInUsersRecords()
        {
            StoreUser("first@galtania.test", "one");
            StoreUser("second@galtania.test", "two");
            var db = Registry.InMemoryDb();

            SignIn("first@galtania.test", "one");
            db.Insert(new Address { Name = "first home" });
            SignIn("second@galtania.test", "two");
            db.Insert(new Address { Name = "second home" });

            // Only the record inserted while the second user was signed in is returned, although
            // both are in the same database.
            Assert.Equal(new[] { "second home" }, db.Query<Address>(a => a.Name != null).Select(a => a.Name));
            SignIn("first@galtania.test", "one");
            Assert.Equal(new[] { "first home" }, db.Query<Address>(a => a.Name != null).Select(a => a.Name));
        }
    }
}
