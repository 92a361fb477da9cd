/*
 * Reply to MarkLocation; its Results flag becomes the return value of MobileService.MarkLocation.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class MarkLocationResponse : RestResponse
    {
        public bool Results { get; set; }
    }
}
