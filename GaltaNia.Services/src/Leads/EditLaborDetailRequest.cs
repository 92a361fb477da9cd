/*
 * Request that sends a LaborDetailModel in Model to the fixed EditCustomerLeadLabor command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using GaltaNia.Leads.ViewModel;

    public class EditLaborDetailRequest : RestRequest
    {
        public LaborDetailModel Model { get; set; }
        public override string Resource => $"api/command/EditCustomerLeadLabor";
    }
}
