/*
 * A lead as listed for a customer, carrying its program and sub-program by both id and name, a
 * status, a sales status and an optional prospect window.
 */
using GaltaNia.Data;
using System;

namespace GaltaNia.Leads
{
    public class CustomerLead : DomainObject
    {
        public string LeadNbr { get; set; }
        public Guid LeadId { get; set; }

        public Guid SubProgramId { get; set; }
        public Guid ProgramId { get; set; }
        public string SubProgramName { get; set; }
        public string ProgramName { get; set; }
        public DateTime Created { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Both dates are nullable, so a lead may have no prospect window, or only one end of it.
        /// </summary>
        public DateTime? ProspectStartDate { get; set; }
        public DateTime? ProspectEndDate { get; set; }

        public string Name { get; set; }
        public string Email { get; set; }

        public string SalesStatus { get; set; }
    }
}
