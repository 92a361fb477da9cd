/*
 * Flat data shapes for a crew's profile page: rate-card entries, helper names, working times per
 * weekday, portfolio images and a short address.
 */
using System;

namespace GaltaNia.Crews
{
    /// <summary>
    /// One rate of a crew's rate card, grouped on the profile by sub-program and group.
    /// </summary>
    public class CrewServiceModel
    {
        public string SubProgramName { get; set; }
        public string GroupName { get; set; }
        public int SortingOrder { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Rate is decimal here but double in CrewServiceRateModel, so moving a rate between the
        /// two needs an explicit conversion.
        /// </summary>
        public decimal Rate { get; set; }
        public string Unit { get; set; }
        public string ImageSource { get; set; }
    }

    public class CrewHelperModel
    {
        public string Name { get; set; }
    }

    public class CrewJobTimingModel
    {
        public DayOfWeek Day { get; set; }
        /// <summary>
        /// Start and End are text, not times, so comparing or sorting them needs parsing first.
        /// </summary>
        public string Start { get; set; }
        public string End { get; set; }
    }

    public class CrewPortfolioImageModel
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public DateTime? Created { get; set; }
    }

    public class AddressModel
    {
        public string AddressLine1 { get; set; }
        public string Area { get; set; }
        public string City { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }
}
