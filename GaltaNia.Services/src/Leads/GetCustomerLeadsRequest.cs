/*
 * Request for a customer's leads by CustomerId, using the same GetCustomerLeads path as
 * CustomerLeadsRequest.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System;

    public class GetCustomerLeadsRequest : RestRequest
    {
        public override string Resource => $"api/command/GetCustomerLeads";

        public Guid CustomerId { get; set; }
    }
}
