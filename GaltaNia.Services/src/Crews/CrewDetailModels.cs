/*
 * Shapes the nested parts of a crew profile: the location, phone numbers, portfolio photos, skills
 * each tied to sub-programs, and helpers each with a person and job ratings.
 */
using System;
using System.Collections.Generic;

namespace GaltaNia.Crews
{
    /// <summary>
    /// Parts of a crew's profile as GetCrew sends them (CrewModel.Location, Phones, Portfolio,
    /// ProfessionAndSkills, Employees).
    /// </summary>
    public class CrewLocationModel
    {
        public string Line1 { get; set; }
        public string Area { get; set; }
        public string City { get; set; }
        /// <summary>
        /// The coordinates are nullable, so a crew without a position has null here rather than 0.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }

    public class CrewPhoneModel
    {
        public string PhoneNumber { get; set; }
    }

    public class CrewPortfolioModel
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public string PhotoPath { get; set; }
    }

    public class CrewSkillModel
    {
        public string Skill { get; set; }
        /// <summary>
        /// This list and JobRatings below have no initializer, so they stay null unless the data
        /// fills them; check for null before looping.
        /// </summary>
        public List<CrewSubProgramModel> RelatedSubPrograms { get; set; }
    }

    public class CrewSubProgramModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// A helper working in the crew.
    /// </summary>
    public class CrewEmployeeModel
    {
        public Guid Id { get; set; }
        public string ProfileImagePath { get; set; }
        public CrewPersonModel Person { get; set; }
        public List<JobRatingModel> JobRatings { get; set; }
    }

    public class CrewPersonModel
    {
        public string DisplayName { get; set; }
    }
}
