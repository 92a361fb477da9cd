/*
 * Carries the registered user; GetRegisteredUser treats a null value as not found.
 */
using GaltaNia.Api;

namespace GaltaNia.Identity
{
    public class GetRegisteredUserResponse : RestResponse
    {
        public RegisteredUser RegisteredUser { get; set; }

    }
}
