using System;

namespace GaltaNia.Crews
{
    /// <summary>
    /// The two sides' ratings and reviews of one job: the customer's of the crew (Employee...) and
    /// the crew's of the customer (Customer...).
    /// </summary>
    public class JobRatingModel
    {
        public Guid JobId { get; set; }
        public string Customer { get; set; }
        public string Employee { get; set; }
        public decimal? EmployeeRating { get; set; }
        public string EmployeeReview { get; set; }
        public decimal? CustomerRating { get; set; }
        public string CustomerReview { get; set; }
        public DateTime DateCreated { get; set; }
        public Guid? EmployeeId { get; set; }
        public string CustomerImage { get; set; }
        public string JobTitle { get; set; }
    }
}
