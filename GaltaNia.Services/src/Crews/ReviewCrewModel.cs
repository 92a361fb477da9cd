/*
 * Review data for one employee on one job, with the customer's numeric rating and review text.
 */
using GaltaNia.Helpers;
using System;

namespace GaltaNia.Crews
{
    public class ReviewCrewModel
    {
        public Guid JobId { get; set; }
        public Guid EmployeeId { get; set; }
        public double Rating { get; set; }
        public string Review { get; set; }
        public Guid CustomerId { get; set; }
    }
}
