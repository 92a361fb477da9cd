// Stand-in for the Plugin.FacebookClient package (not served here): logging in gives the profile the host was given
// (SetProfile), else it is cancelled. There is no Facebook server, so no access token is issued.
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Plugin.FacebookClient.Abstractions
{
    public enum FacebookActionStatus { Canceled, Unauthorized, Completed }

    public enum FacebookPermissionType { Read }

    public class FacebookResponse<T>
    {
        public FacebookResponse(FacebookActionStatus status, T data) { Status = status; Data = data; }
        public FacebookActionStatus Status { get; }
        public T Data { get; }
    }

    public interface IFacebookClient
    {
        bool IsLoggedIn { get; }
        string ActiveToken { get; }
        void Logout();
        Task<FacebookResponse<bool>> LoginAsync(string[] permissions, FacebookPermissionType permissionType = FacebookPermissionType.Read);
        Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions,
            FacebookPermissionType permissionType = FacebookPermissionType.Read);

        /// <summary>Host: the Facebook account on this phone; the next login returns it.</summary>
        void SetProfile(string email, string firstName, string lastName);
    }
}

namespace Plugin.FacebookClient
{
    using System.Collections.Generic;
    using Plugin.FacebookClient.Abstractions;

    public static class CrossFacebookClient
    {
        public static IFacebookClient Current { get; } = new Client();

        class Client : IFacebookClient
        {
            Dictionary<string, string> _profile;

            public bool IsLoggedIn { get; private set; }
            public string ActiveToken => null;
            public void Logout() => IsLoggedIn = false;

            public void SetProfile(string email, string firstName, string lastName) =>
                _profile = new Dictionary<string, string> { ["email"] = email, ["first_name"] = firstName, ["last_name"] = lastName };

            /// <summary>
            /// Completes at once from the SetProfile data and ignores the permissions asked for,
            /// where the package shows Facebook's own login.
            /// </summary>
            public Task<FacebookResponse<bool>> LoginAsync(string[] permissions, FacebookPermissionType permissionType = FacebookPermissionType.Read)
            {
                IsLoggedIn = _profile != null;
                return Task.FromResult(new FacebookResponse<bool>(IsLoggedIn ? FacebookActionStatus.Completed : FacebookActionStatus.Canceled, IsLoggedIn));
            }

            // Answers the requested fields the profile holds, as the JSON object Facebook's Graph API sends.
            public Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions,
                FacebookPermissionType permissionType = FacebookPermissionType.Read)
            {
                if (!IsLoggedIn)
                    return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Unauthorized, null));
                // Fields the profile lacks are left out of the object, and the permission
                // arguments are not used.
                var pairs = fields.Where(_profile.ContainsKey).Select(f => Quote(f) + ":" + Quote(_profile[f]));
                return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Completed, "{" + string.Join(",", pairs) + "}"));
            }

            static string Quote(string s)
            {
                if (s == null)
                    return "null";
                var sb = new StringBuilder("\"");
                foreach (var c in s)
                    sb.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? $"\\u{(int)c:x4}" : c.ToString());
                return sb.Append('"').ToString();
            }
        }
    }
}
