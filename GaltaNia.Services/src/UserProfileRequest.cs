/*
 * Request for the UserProfile command, identifying the user by UserName alone.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class UserProfileRequest : RestRequest
    {
        public override string Resource => "api/command/UserProfile";

        public string UserName { get; set; }
    }
}
