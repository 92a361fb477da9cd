/*
 * Reply to RemoveImage; LeadService.RemoveImage returns its Result flag.
 */
using GaltaNia.Api;

namespace GaltaNia.Leads
{
    public class RemoveImageResponse : RestResponse
    {
        public bool Result { get; set; }
    }
}
