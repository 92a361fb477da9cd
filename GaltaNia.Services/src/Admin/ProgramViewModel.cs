/*
 * Program header whose sub-programs sit in a plain List that starts empty; unlike
 * GroupedSubProgramModel, changes to this list raise no notifications.
 */
using System;
using System.Collections.Generic;

namespace GaltaNia.Admin {
	public class ProgramViewModel {
		public ProgramViewModel() {
			SubPrograms = new List<SubProgramViewListModel>();
		}

		public String Name { get; set; }
		public String UrduName { get; set; }
		public Int32? SortingOrder { get; set; }
		public Guid Id { get; set; }
		public List<SubProgramViewListModel> SubPrograms { get; set; }

	}
}
