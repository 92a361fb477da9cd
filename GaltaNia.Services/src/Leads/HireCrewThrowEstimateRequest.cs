/*
 * Request naming a lead and an employee, sent to the fixed CreateOrderFromLead command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System;

    public class HireCrewThrowEstimateRequest : RestRequest
    {
        public override string Resource => $"api/command/CreateOrderFromLead";

        public Guid LeadId { get; set; }
        public Guid EmployeeId { get; set; }
    }
}
