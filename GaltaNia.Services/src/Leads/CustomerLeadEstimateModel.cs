/*
 * Describes one estimate offered on a lead, with its customer amount, install date, employee,
 * rating, and whether that employee has been hired.
 */
namespace GaltaNia.Leads
{
    using System;

    public class CustomerLeadEstimateModel
    {
        public DateTime Created { get; set; }
        public Guid SubProgramId { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public string CrewImage { get; set; }
        public Guid EstimateId { get; set; }
        public DateTime InstallDate { get; set; }
        public decimal CustomerAmount { get; set; }
        public Guid EmployeeId { get; set; }
        public bool IsHired { get; set; }
        public decimal Rating { get; set; }
    }
}
