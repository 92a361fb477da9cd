/*
 * Request for the estimates of one lead, sent to the fixed GetCustomerLeadEstimates command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System;

    public class CustomerLeadEstimatesRequest : RestRequest
    {
        public override string Resource => $"api/command/GetCustomerLeadEstimates";

        public Guid LeadId { get; set; }
    }
}
