/*
 * Request and response for saving a lead image: the request sends an AddImageViewModel to the
 * SaveCustomerLeadImage command, and the response reports the outcome as one bool.
 */
using GaltaNia.Api;
using GaltaNia.Leads.ViewModel;

namespace GaltaNia.Leads
{
    public class AddCustomerImageRequest : RestRequest
    {
        public override string Resource
        {
            get { return "api/command/SaveCustomerLeadImage"; }
        }

        public AddImageViewModel Model { get; set; }
    }

    public class AddCustomerImageResponse : RestResponse
    {
        public bool Result { get; set; }
    }
}
