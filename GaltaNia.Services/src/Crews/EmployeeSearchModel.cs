/*
 * Holds one employee result from the services-and-area search. Its flags report whether the text
 * fields have content, and its image source is computed from the stored path.
 */
using GaltaNia.Helpers;
using System;

namespace GaltaNia.Crews
{
    public class EmployeeSearchModel
    {
        public string Name { get; set; }
        public string CompanyName { get; set; }
        public Guid Id { get; set; }
        public string BusinessDescription { get; set; }
        /// <summary>
        /// True when BusinessDescription is neither null nor empty, so a description made only of
        /// spaces still counts as present.
        /// </summary>
        public bool IsBusinessDescription
        {
            get
            {
                if (string.IsNullOrEmpty(this.BusinessDescription))
                    return false;
                return true;
            }
        }
        public decimal Rating { get; set; }
        public string Experience { get; set; }
        /// <summary>
        /// Follows the same null-or-empty rule as IsBusinessDescription, applied to Experience.
        /// </summary>
        public bool IsExperience
        {
            get
            {
                if (string.IsNullOrEmpty(this.Experience))
                    return false;
                return true;
            }
        }
        public string ImagePath { get; set; }
        /// <summary>
        /// Recomputed on every read by passing ImagePath to CommonHelper.ProfileSource.
        /// </summary>
        public string CrewImage
        {
            get
            {
                return CommonHelper.ProfileSource(this.ImagePath);
            }
        }
        public bool IsNearToYou { get; set; }
        /// <summary>
        /// True whenever CompanyName holds at least one character.
        /// </summary>
        public bool IsCompanyPro
        {
            get
            {
                if (string.IsNullOrEmpty(this.CompanyName))
                    return false;
                return true;
            }
        }
    }
}
