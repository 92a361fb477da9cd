/*
 * Holds a customer's leads as CustomerLead items, with the constructor starting Data as an empty
 * List.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System.Collections.Generic;

    public class GetCustomerLeadsResponse : RestResponse
    {
        public GetCustomerLeadsResponse()
        {
            Data = new List<CustomerLead>();
        }
        public List<CustomerLead> Data { get; set; }
    }
}
