/*
 * Reply to EditCustomerJobDetail; LeadService.EditJobDetal returns its Result flag.
 */
using GaltaNia.Api;

namespace GaltaNia.Leads.ViewModel
{
    public class EditJobDetailResponse: RestResponse
    {
        public bool Result { get; set; }
    }
}
