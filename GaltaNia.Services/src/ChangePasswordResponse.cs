/*
 * Reply to the ChangeUserPassword command, reduced to one Success flag.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class ChangePasswordResponse : RestResponse
    {
        public bool Success { get; set; }
    }
}
