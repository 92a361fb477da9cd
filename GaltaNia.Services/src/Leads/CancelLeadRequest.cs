/*
 * Request that sends a CancelLeadModel in Model to the fixed CancelCustomerLead command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class CancelLeadRequest : RestRequest
    {
        public override string Resource => $"api/command/CancelCustomerLead";
        public CancelLeadModel Model { get; set; }
    }
}
