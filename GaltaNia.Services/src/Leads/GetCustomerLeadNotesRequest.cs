/*
 * Request for one lead's notes, named by LeadId, at the fixed GetCustomerLeadNotes command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System;

    public class GetCustomerLeadNotesRequest : RestRequest
    {
        public override string Resource => $"api/command/GetCustomerLeadNotes";

        public Guid LeadId { get; set; }
    }
}
