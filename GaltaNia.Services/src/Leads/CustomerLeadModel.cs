/*
 * Summarizes one customer lead for listing, with program and sub-program names, status and sales
 * status, dates, contact fields, estimate totals and counts, view count and an active flag.
 */
namespace GaltaNia.Leads
{
    using System;

    public class CustomerLeadModel
    {
        /// <summary>
        /// A string number kept apart from the Guid Id.
        /// </summary>
        public string LeadNbr { get; set; }
        public Guid Id { get; set; }
        public Guid SubProgramId { get; set; }
        public Guid ProgramId { get; set; }
        public string SubProgramName { get; set; }
        public string ProgramName { get; set; }
        public DateTime Created { get; set; }
        public string Status { get; set; }
        public DateTime? ProspectStartDate { get; set; }
        public DateTime? ProspectEndDate { get; set; }
        public string Name { get; set; }
        public string ProfileImage { get; set; }
        public string Email { get; set; }
        public string SalesStatus { get; set; }
        public int ClientId { get; set; }
        public string Description { get; set; }
        public string JobTime { get; set; }
        public double TotalEstimatedAmount { get; set; }
        public double CustomerAmount { get; set; }
        public string Type { get; set; }
        public int TotalEstimates { get; set; }
        public int ViewCount { get; set; }
        /// <summary>
        /// Stored as decimal, while the other amounts on this type are double.
        /// </summary>
        public decimal MinEstimateAmount { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Nullable, so it may be absent.
        /// </summary>
        public Guid? ForEmployeeId { get; set; }
        public string SideColor { get; set; }
    }
}
