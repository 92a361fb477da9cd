/*
 * Wraps a CustomerLeadDetailModel; the constructor sets an empty model so Data is not null before
 * it is filled.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class CustomerLeadDetailResponse : RestResponse
    {
        public CustomerLeadDetailResponse()
        {
            Data = new CustomerLeadDetailModel();
        }
        public CustomerLeadDetailModel Data { get; set; }
    }
}
