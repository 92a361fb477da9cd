/*
 * Request for UpdateUserProfile, sending the whole User object as its payload.
 */
using GaltaNia.Api;
using GaltaNia.Identity;

namespace GaltaNia
{
    public class UpdateUserProfileRequest : RestRequest
    {
        public override string Resource => "api/command/UpdateUserProfile";

        public User Model { get; set; }
    }
}
