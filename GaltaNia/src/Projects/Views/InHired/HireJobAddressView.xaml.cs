/*
 * Displays a job address by binding the view's XAML to the supplied model.
 */
using GaltaNia.Leads.ViewModel;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.InHired
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HireJobAddressView : ContentView
	{
		public JobAddressModel _Model { get; set; }
		public HireJobAddressView (JobAddressModel model)
		{
			InitializeComponent ();
			_Model = model;
			// XAML bindings resolve against the model's properties.
			this.BindingContext = _Model;
		}
	}
}
