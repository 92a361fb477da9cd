/*
 * Request for UpdateUserHomePhone, sending the whole User object rather than just a phone field.
 */
using GaltaNia.Api;
using GaltaNia.Identity;

namespace GaltaNia
{
    public class UpdateUserHomePhoneRequest : RestRequest
    {
        public override string Resource => "api/command/UpdateUserHomePhone";

        public User Model { get; set; }
    }
}
