/*
 * Plain data shapes for the mobile home screen: one MobileHomeModel bundles categories, featured
 * programs, programs, sub-programs and the state, city and area lists. Records refer to each other
 * only through nullable Guid fields such as ProgramId, ProgramCategoryId, StateId and CityId,
 * never through object references, so whoever reads them does any joining. The constructors fill
 * each collection with an empty list, so a fresh instance can be enumerated or added to without
 * null checks.
 */
using System;
using System.Collections.Generic;
using GaltaNia;

namespace GaltaNia.Admin {
	public class MobileHomeModel {
		/// <summary>
		/// All seven collections start empty rather than null, although a setter can still replace
		/// one with null.
		/// </summary>
		public MobileHomeModel() {
			Categories = new List<ProgramCategoryModel>();
			FeaturePrograms = new List<FeatureProgramModel>();
			SubPrograms = new List<SubProgramModel>();
			Programs = new List<ProgramModel>();
			Areas = new List<AreaModel>();
			Cities = new List<CityModel>();
			States = new List<StateModel>();
		}

		public ICollection<ProgramCategoryModel> Categories { get; set; }
		public ICollection<FeatureProgramModel> FeaturePrograms { get; set; }
		public ICollection<SubProgramModel> SubPrograms { get; set; }
		public ICollection<ProgramModel> Programs { get; set; }
		public ICollection<CityModel> Cities { get; set; }
		public ICollection<StateModel> States { get; set; }
		public ICollection<AreaModel> Areas { get; set; }

	}


	public class ProgramCategoryModel {
		public Guid? Id { get; set; }
		public String Name { get; set; }
		public String ProgramCategoryDisplayName { get; set; }
		public String TileFilePath { get; set; }
		public String IconImage { get; set; }
		public Int32? SortingOrder { get; set; }
		public String UrduName { get; set; }
		public String UrduDescription { get; set; }
	}

	public class FeatureProgramModel {
		/// <summary>
		/// SubProgramModel starts empty; SelectedSubPrograms is a separate string, and this class
		/// does not keep the two in step.
		/// </summary>
		public FeatureProgramModel() {
			this.SubProgramModel = new List<SubProgramModel>();
		}

		public Guid? Id { get; set; }
		public String Name { get; set; }
		public Int32? SortingOrder { get; set; }
		public String SelectedSubPrograms { get; set; }
		public String UrduName { get; set; }
		public String UrduDescription { get; set; }
		public List<SubProgramModel> SubProgramModel { get; set; }
	}

	public class ProgramModel {
		public Guid? Id { get; set; }
		public String Name { get; set; }
		public String TileFilePath { get; set; }
		public Guid? ProgramCategoryId { get; set; }
		public Int32? SortingOrder { get; set; }
		public String UrduName { get; set; }
		public String UrduDescription { get; set; }
	}

	public class SubProgramModel {
		public Guid? Id { get; set; }
		public String SubProgramName { get; set; }
		public String TileFilePath { get; set; }
		public String DetailFilePath { get; set; }
		public Guid? FeaturedProgramId { get; set; }
		public Guid? ProgramId { get; set; }
		public String AccountCode { get; set; }
		/// <summary>
		/// Nothing in this class ties IsFeatured to FeaturedProgramId; each is set on its own.
		/// </summary>
		public Boolean IsFeatured { get; set; }
		public Int32? SortingOrder { get; set; }
		public String Description { get; set; }
		public String Keywords { get; set; }
		public String UrduName { get; set; }
		public String UrduDescription { get; set; }
		public Boolean IsVisibleForCustomer { get; set; }
		public Boolean IsQuantityNotNeeded { get; set; }
		public Boolean ShowQuantityStep { get; set; }
		public String ServicesHeading { get; set; }
		public String ServicesHeadingUrdu { get; set; }
	}
	public class StateModel {
		public Guid? Id { get; set; }
		public String Name { get; set; }
	}
	public class CityModel {
		public Guid? Id { get; set; }
		public String Name { get; set; }
		public Guid? StateId { get; set; }
		/// <summary>
		/// Unlike the Int32? SortingOrder fields elsewhere, this one is non-nullable and reads 0
		/// when never set.
		/// </summary>
		public Int32 SortingOrder { get; set; }
	}
	public class AreaModel {
		public Guid? Id { get; set; }
		public String Name { get; set; }
		public Guid? CityId { get; set; }
	}
}
