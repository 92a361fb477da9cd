/*
 * Request that sends a JobAddressModel in Model to the fixed EditLeadJobAddress command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using GaltaNia.Leads.ViewModel;
    public class EditLeadJobAddressRequest : RestRequest
    {
        public JobAddressModel Model { get; set; }
        public override string Resource => $"api/command/EditLeadJobAddress";
    }
}
