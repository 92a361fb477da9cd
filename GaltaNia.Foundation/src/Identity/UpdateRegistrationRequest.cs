/*
 * Command request that sends a RegisteredUser to the server for update.
 */
using GaltaNia.Api;

namespace GaltaNia.Identity
{
    public class UpdateRegistrationRequest : RestRequest
    {
        public override string Resource { get { return "api/command/UpdateRegistration"; } }

        public RegisteredUser Model { get; set; }
    }
}
