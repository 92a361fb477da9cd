using System;
using System.Collections.Generic;
using GaltaNia.Crews;
using Xamarin.Forms;

namespace GaltaNia
{
    /// <summary>
    /// Crew model.
    /// </summary>
    public class CrewModel
    {
        /// <summary>
        /// Starts Ratings as an empty list, so code reading a new model never finds it null.
        /// </summary>
        public CrewModel()
        {
            // Only the default is set here; a caller may still assign null or another collection
            // later.
            Ratings = new List<JobRatingModel>();
        }

        /// <summary>
        /// The crew identifier.
        /// </summary>
        public Guid CrewId { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the image source.
        /// </summary>
        /// <value>The image source.</value>
        public string ImgSource { get; set; }

        /// <summary>
        /// Gets or sets the rating.
        /// </summary>
        /// <value>The rating.</value>
        public string Rating { get; set; }

        /// <summary>
        /// Gets or sets the review.
        /// </summary>
        /// <value>The review.</value>
        public int Review { get; set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the main service.
        /// </summary>
        /// <value>The main service.</value>
        public string Services { get; set; }

        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        /// <value>The phone.</value>
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets the experience.
        /// </summary>
        /// <value>The experience.</value>
        public string Experience { get; set; }

        /// <summary>
        /// Gets or sets the rate.
        /// </summary>
        /// <value>The rate.</value>
        public decimal? Rate { get; set; }

        /// <summary>
        /// Sub program identifier.
        /// </summary>
        public Guid SubProgramId { get; set; }

        /// <summary>
        /// Gets or sets the image source.
        /// </summary>
        /// <value>The image source.</value>
        public ImageSource ImageSource { get; set; }

        /// <summary>
        /// Any ICollection may be assigned, so code should not assume the list created in the
        /// constructor is still the one held.
        /// </summary>
        public ICollection<JobRatingModel> Ratings { get; set; }

        /// <summary>
        /// Text form of the sub programs, held separately from the single SubProgramId value.
        /// </summary>
        public string SubPrograms { get; set; }

        /// <summary>
        /// The crew's rate for each service it offers.
        /// </summary>
        public ICollection<CrewServiceRateModel> CrewServices { get; set; }

        /// <summary>
        /// The profile parts CrewDetail shows, as GetCrew sends them.
        /// </summary>
        public string BusinessName { get; set; }
        public string CompanyName { get; set; }
        public string BusinessDescription { get; set; }
        public string ProfileImagePath { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public CrewLocationModel Location { get; set; }
        public List<CrewPhoneModel> Phones { get; set; }
        public List<CrewPortfolioModel> Portfolio { get; set; }
        public List<CrewSkillModel> ProfessionAndSkills { get; set; }
        public List<CrewEmployeeModel> Employees { get; set; }
    }
}
