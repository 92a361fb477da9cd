using System;
using System.Collections.Generic;
using GaltaNia.Crews;
using Xamarin.Forms;

namespace GaltaNia
{
	/// <summary>
	/// Crew data for display: profile, services, contact details, rate, experience and ratings.
	/// </summary>
	public class CrewModel
	{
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
		/// Set to an empty list in the constructor, so it starts out empty rather than null.
		/// </summary>
		public ICollection<JobRatingModel> Ratings { get; set; }

		/// <summary>
		/// Kept as plain text, apart from the single SubProgramId value.
		/// </summary>
		public string SubPrograms { get; set; }

		/// <summary>
		/// Runs before any object initializer, so a Ratings value given there replaces this empty
		/// list.
		/// </summary>
		public CrewModel()
		{
			Ratings = new List<JobRatingModel>();
		}
	}
}
