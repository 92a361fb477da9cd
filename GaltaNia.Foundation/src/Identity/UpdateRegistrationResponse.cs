/*
 * Result of UpdateRegistration: a success flag and the server's user name.
 */
using GaltaNia.Api;

namespace GaltaNia.Identity
{
    public class UpdateRegistrationResponse : RestResponse
    {
        public bool Success { get; set; }
        public string UserName { get; set; }
    }
}
