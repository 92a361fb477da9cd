/*
 * Request for UpdateUserMobile, sending the whole User object as its payload.
 */
using GaltaNia.Api;
using GaltaNia.Identity;

namespace GaltaNia
{
    public class UpdateUserMobileRequest : RestRequest
    {
        public override string Resource => "api/command/UpdateUserMobile";

        public User Model { get; set; }
    }
}
