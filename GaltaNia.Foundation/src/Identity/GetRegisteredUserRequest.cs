/*
 * Request for the GetRegisteredUser command, which looks up a registered user by email and client
 * id.
 */
using GaltaNia.Api;

namespace GaltaNia.Identity
{
    public class GetRegisteredUserRequest : RestRequest
    {
        public override string Resource { get { return "api/command/GetRegisteredUser"; } }

        public string Email { get; set; }

        public int ClientId { get; set; }

    }
}
