/*
 * Shows a job summary by binding this Xamarin.Forms view to the JobSummaryModel passed to its
 * constructor.
 */
using GaltaNia.Orders.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.InHired
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HireJobSummaryView : ContentView
	{
		public HireJobSummaryView( JobSummaryModel model)
		{
			InitializeComponent();
			_Model = model;
			// The XAML bindings inside this view resolve against this model.
			this.BindingContext = model;
		}

		public JobSummaryModel _Model { get; set; }
	}
}
