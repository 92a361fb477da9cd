/*
 * Reply to UpdateUserName, reduced to one Success flag.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class UpdateUserNameResponse : RestResponse
    {
        public bool Success { get; set; }
    }
}
