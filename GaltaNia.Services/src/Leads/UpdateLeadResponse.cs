/*
 * Reply to UpdateLead; LeadService.Save returns its Results to the caller unchanged.
 */
using GaltaNia.Api;

namespace GaltaNia.Leads
{
    public class UpdateLeadResponse : RestResponse
    {
        public SaveResults Results { get; set; }
    }
}
