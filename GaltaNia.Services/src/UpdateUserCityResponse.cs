/*
 * Reply to UpdateUserCity, reduced to one Success flag.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class UpdateUserCityResponse : RestResponse
    {
        public bool Success { get; set; }
    }
}
