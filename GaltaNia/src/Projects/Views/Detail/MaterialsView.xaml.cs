/*
 * Renders a list of material estimates as rows inside MainStack. The constructor stores the list
 * and calls Bind once. For each entry, Bind appends a silver divider and then a row with the
 * description on the left and a labelled, formatted amount on the right.
 */
using GaltaNia.Leads.ViewModel;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MaterialsView : ContentView
	{
		public List<ProMaterialEstimateModel> Materials { get; set; }

		public MaterialsView(List<ProMaterialEstimateModel> MaterialList) {
			// InitializeComponent must run first because it creates MainStack, which Bind fills.
			InitializeComponent();
			Materials = MaterialList;
			// Bind only appends children, so calling it again would add every row a second time.
			Bind();
		}

		void Bind()
		{
			if (Materials != null && Materials.Count > 0)
			{
				// MainStack is made visible only when there are rows. On null or empty input its
				// visibility stays as the XAML sets it.
				MainStack.IsVisible = true;
				foreach (var data in Materials)
				{
					var line = new BoxView
					{
						BackgroundColor = Color.Silver,
						HeightRequest = 1,
						HorizontalOptions = LayoutOptions.FillAndExpand
					};
					MainStack.Children.Add(line);

					var horzStack = new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand
					};

					var desLbl = new Label
					{
						HorizontalOptions = LayoutOptions.StartAndExpand,
						Style = (Style)Application.Current.Resources["BlackMicroLabel"],
						Text = data.Description
					};
					horzStack.Children.Add(desLbl);

					var amtStack = new StackLayout()
					{
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.EndAndExpand,
						VerticalOptions = LayoutOptions.StartAndExpand
					};
					amtStack.Children.Add(new Label { Text = "Estimated Material", HorizontalOptions= LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["BlueText"] });
					// "N2" formats with two decimals and the current culture's separators, so
					// 1234.5 shows as 1,234.50 in US English.
					amtStack.Children.Add(new Label { Text = data.Amount.ToString("N2"), HorizontalOptions= LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["Amount"] });
					horzStack.Children.Add(amtStack);
					MainStack.Children.Add(horzStack);
				}
			}
		}
	}
}
