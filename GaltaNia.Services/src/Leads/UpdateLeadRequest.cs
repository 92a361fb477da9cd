/*
 * Request for the UpdateLead command; LeadService.Save sends it with user ids stamped on the
 * model.
 */
using GaltaNia.Api;

namespace GaltaNia.Leads
{
    public class UpdateLeadRequest : RestRequest
    {
        public override string Resource => "api/command/UpdateLead";
        public LeadModel Model { get; set; }
    }
}
