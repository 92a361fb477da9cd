/*
 * Holds a customer's leads as CustomerLeadModel items; the constructor starts Data as an empty
 * List.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System.Collections.Generic;

    public class CustomerLeadsResponse : RestResponse
    {
        public CustomerLeadsResponse()
        {
            Data = new List<CustomerLeadModel>();
        }
        public ICollection<CustomerLeadModel> Data { get; set; }
    }

}
