/*
 * Sign-in and session contract: LoginAsync yields a SignInStatus, and GetToken supplies the
 * Authorization value that ApiService sends. Registration, auto-login, logout and
 * push-notification setup complete the local session.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GaltaNia.Identity
{
    public interface IAuthenticationService
    {
        Task<SignInStatus> LoginAsync(string email, string password, string loginFrom);

        Task<RegisteredUser> GetRegisteredUser(string email, int clientId);

        string GetUserName();

        string GetToken();

        bool AutoLogin();

        bool Logout();

        Task<bool> Save(RegisteredUser registeredUser);

        Task RegisterForPushNotification();

        bool RegisterUserLocal(LoginResponse results, List<Address> addresses = null, List<Phone> phones = null);
    }
}
