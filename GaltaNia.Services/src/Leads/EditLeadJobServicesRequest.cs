/*
 * Request that sends a list of ServiceModel items for the lead named by LeadId to the fixed
 * EditLeadJobServices command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using GaltaNia.Orders;
    using System;
    using System.Collections.Generic;

    public class EditLeadJobServicesRequest : RestRequest
    {
        public List<ServiceModel> Model { get; set; }
        public Guid LeadId { get; set; }

        public override string Resource => $"api/command/EditLeadJobServices";
    }
}
