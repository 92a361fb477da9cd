/*
 * Request for the SaveLead command carrying a SaveLeadModel; LeadService.SaveLead sends it.
 */
using GaltaNia.Api;

namespace GaltaNia.Leads
{
    public class SaveLeadRequest : RestRequest
    {
        public override string Resource => "api/command/SaveLead";
        public SaveLeadModel Model { get; set; }
    }
}
