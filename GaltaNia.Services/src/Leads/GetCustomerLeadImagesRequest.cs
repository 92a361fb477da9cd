/*
 * Request for one lead's images, named by LeadId, at the fixed GetCustomerLeadImages command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System;

    public class GetCustomerLeadImagesRequest : RestRequest
    {
        public override string Resource => $"api/command/GetCustomerLeadImages";

        public Guid LeadId { get; set; }
    }
}
