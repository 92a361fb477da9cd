/*
 * Flat read model for one customer order, covering the order itself, its program and sub-program,
 * the hired crew and the labour, material and estimated amounts.
 */
using System;

namespace GaltaNia.Orders
{
    public class CustomerOrder
    {
        public string OrderNbr { get; set; }
        public Guid Id { get; set; }
        public string SubProgramName { get; set; }
        public string ProgramName { get; set; }
        /// <summary>
        /// Created is a plain DateTime, while StartDate and EndDate are nullable, so check HasValue
        /// before using them.
        /// </summary>
        public DateTime Created { get; set; }
        public string Status { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public int ClientId { get; set; }
        public string Description { get; set; }
        public Guid JobId { get; set; }

        public string Crew { get; set; }
        /// <summary>
        /// Amounts here are float, while HireCrewModel sends its amounts as double, so values
        /// passing between the two can lose precision.
        /// </summary>
        public float LaborAmount { get; set; }
        public string LaborDesc { get; set; }
        public float MaterialAmount { get; set; }
        public string MaterialDesc { get; set; }
        public string CrewExperience { get; set; }
        public string CrewPhone { get; set; }
        /// <summary>
        /// CrewRating is nullable, so an order can come back with no rating at all.
        /// </summary>
        public decimal? CrewRating { get; set; }
        public Guid AddressId { get; set; }
        public string CrewImage { get; set; }
        public float EstimatedAmount { get; set; }
        public string Type { get; set; }
        public bool IsActive { get; set; }
        public string TimeFrame { get; set; }
    }
}
