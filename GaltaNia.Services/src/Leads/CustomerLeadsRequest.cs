/*
 * Request for a customer's leads by CustomerId at the fixed GetCustomerLeads command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System;

    public class CustomerLeadsRequest : RestRequest
    {
        public override string Resource => $"api/command/GetCustomerLeads";

        public Guid CustomerId { get; set; }
    }
}
