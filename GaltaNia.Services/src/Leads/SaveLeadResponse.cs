/*
 * Reply to SaveLead; LeadService.SaveLead reads only Results.IsSuccess from it.
 */
using GaltaNia.Api;

namespace GaltaNia.Leads
{
    public class SaveLeadResponse : RestResponse
    {
        public SaveResults Results { get; set; }
    }
}
