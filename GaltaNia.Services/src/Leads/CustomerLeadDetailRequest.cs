/*
 * Request for one lead's detail, named by LeadId, at the fixed GetCustomerLeadDetail command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System;

    public class CustomerLeadDetailRequest : RestRequest
    {
        public override string Resource => $"api/command/GetCustomerLeadDetail";

        public Guid LeadId { get; set; }
    }
}
