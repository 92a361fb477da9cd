/*
 * Builds a rate list from crew service models by grouping them on sub-program name in ascending
 * order, adding a heading label for each group and then one ProfileRateCell per model, ordered by
 * group name and sorting order.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Crews;

namespace GaltaNia.ProfileCrew.Views
{	
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ProfileRateView : ContentView
	{
		readonly List<CrewServiceModel> _Model;
		public ProfileRateView (List<CrewServiceModel> model)
		{
			_Model = model;
			// Must run before the loop, because MainStack is created by the XAML load.
			InitializeComponent ();
			foreach (var item in model.GroupBy(c => c.SubProgramName)
				.OrderBy (c => c.Key)) {
				MainStack.Children.Add (new Label { 
					Text = item.Key, 
					FontSize = 21,
					Margin = new Thickness (0, 10, 0, 10), 
					TextColor = (Color)Application.Current.Resources ["Primary"]
				});
				foreach (var ratCat in item.OrderBy(c => c.GroupName).ThenBy(c => c.SortingOrder)) {
					MainStack.Children.Add (new ProfileRateCell (ratCat));
				}
			}
		}
	}
}
