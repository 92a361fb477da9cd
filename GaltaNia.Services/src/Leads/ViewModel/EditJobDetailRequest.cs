/*
 * Request for the EditCustomerJobDetail command carrying the edited job detail section;
 * LeadService.EditJobDetal sends it.
 */
using GaltaNia.Api;

namespace GaltaNia.Leads.ViewModel
{
    public class EditJobDetailRequest:RestRequest
    {
        public JobDetailModel Model { get; set; }
        public override string Resource => "api/command/EditCustomerJobDetail"; 
    }
}
