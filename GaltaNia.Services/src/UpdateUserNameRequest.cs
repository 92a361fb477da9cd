/*
 * Request for UpdateUserName, sending the whole User object as its payload.
 */
using GaltaNia.Api;
using GaltaNia.Identity;

namespace GaltaNia
{
    public class UpdateUserNameRequest : RestRequest
    {
        public override string Resource => "api/command/UpdateUserName";

        public User Model { get; set; }
    }
}
