/*
 * Has the same fields as SubProgramListModel plus ShowQuantityStep, and is the item type of
 * ProgramViewModel.SubPrograms; its Image also ties it to Xamarin.Forms.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Admin {
	public class SubProgramViewListModel {
		public String Name { get; set; }
		public ImageSource Image { get; set; }
		public String Description { get; set; }
		public String Code { get; set; }
		public String Keywords { get; set; }
		public Int32? SortingOrder { get; set; }
		public Guid Id { get; set; }
		public String UrduName { get; set; }
		public Guid ProgramId { get; set; }
		public Boolean ShowQuantityStep { get; set; }
	}
}
