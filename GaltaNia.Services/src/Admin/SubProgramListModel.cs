/*
 * Display row for a sub-program. Image is a Xamarin.Forms ImageSource, which ties the type to
 * Xamarin.Forms, and Id and ProgramId are non-nullable Guids.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Admin {
	public class SubProgramListModel {
		public String Name { get; set; }
		public ImageSource Image { get; set; }
		public String Description { get; set; }
		public String Code { get; set; }
		public String Keywords { get; set; }
		public Int32? SortingOrder { get; set; }
		public Guid Id { get; set; }
		public String UrduName { get; set; }
		public Guid ProgramId { get; set; }
	}
}
