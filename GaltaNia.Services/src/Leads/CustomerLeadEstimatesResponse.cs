/*
 * Holds a lead's estimates; the constructor starts Data as an empty List so an empty result still
 * enumerates.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System.Collections.Generic;

    public class CustomerLeadEstimatesResponse : RestResponse
    {
        public CustomerLeadEstimatesResponse()
        {
            Data = new List<CustomerLeadEstimateModel>();
        }
        public ICollection<CustomerLeadEstimateModel> Data { get; set; }
    }
}
