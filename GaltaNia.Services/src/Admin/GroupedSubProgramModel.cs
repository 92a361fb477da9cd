/*
 * A group with a header that is itself an ObservableCollection of SubProgramListModel items, so
 * adding or removing items raises change notifications.
 */
using System;
using System.Collections.ObjectModel;

namespace GaltaNia.Admin {
	public class GroupedSubProgramModel: ObservableCollection<SubProgramListModel> {
		public String Name { get; set; }
		public String UrduName { get; set; }
		public Int32? SortingOrder { get; set; }
		public Guid Id { get; set; }

	}
}
