/*
 * Request that sends a MaterialDetailModel in Model to the fixed EditCustomerLeadMaterial command
 * path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using GaltaNia.Leads.ViewModel;

    public class EditMaterialDetailRequest : RestRequest
    {
        public MaterialDetailModel Model { get; set; }
        public override string Resource => $"api/command/EditCustomerLeadMaterial";
    }
}
