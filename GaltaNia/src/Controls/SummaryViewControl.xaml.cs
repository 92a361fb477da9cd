/*
 * Fills a two-column grid, MainGrid, with label rows for an order. Names and descriptions go in
 * column 0 and amounts in column 1. Each label is wrapped in a padded StackLayout with a minimum
 * height of 44. One entry point copies ready-made bill rows as they are. The other prices the
 * selected services from the crew's rates, writes those amounts back onto the model, and ends with
 * a total row. Both place every cell through the two private helpers and number their rows from
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Crews;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Orders;

namespace GaltaNia.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SummaryViewControl : ContentView
	{

		public SummaryViewControl()
		{
			InitializeComponent();
		}
		public void BindGridForOrderSummary(List<EstimateBillRow> summary)
		{
			BindingContext = summary;
			// Rows start at zero and the grid is not cleared here, so cells added by earlier calls
			// stay in place.
			int currentRow = 0;
			foreach (var each in summary)
			{
			   var lblleft = this.AddLeftLabel(each.Name, currentRow);
			   // Only rows whose Type is exactly "Total" get a grey amount cell and medium bold
			   // text in both cells.
			   if (each.Type == "Total")
				{
					var lblright = this.AddRightLabel(each.Value, currentRow, Color.FromHex("#ebebeb"));
					lblleft.Font = Font.OfSize("Bold", NamedSize.Medium);
					lblright.Font = Font.OfSize("Bold", NamedSize.Medium);
				}
                else
                {
					var lblright = this.AddRightLabel(each.Value, currentRow, Color.White);
                }

				currentRow++;
			}
		}
		public void BindGridForOrderSave(SaveOrderModel model)
		{
			BindingContext = model;

			// With no CrewModel, nothing is drawn and the model's amounts are left unchanged.
			if (model.CrewModel != null)
			{
				this.MainGrid.Children.Clear();
				int currentRow = 0;
				double total = 0;
				// Only selected services are listed, ordered by GroupName and then by
				// SortingOrder.
				foreach (var each in model.ServiceList.Where(c => c.IsSelected).OrderBy(c => c.GroupName).ThenBy(c => c.SortingOrder))
				{
					// With rate 250 and quantity 3, the service gets TotalAmount 750, shown as "3
					// Name x Rs.250.00" beside "750.00". With no matching crew service, its
					// existing prices are kept, null shows as "N/A", and it adds nothing to the
					// total.
					var model1 = model.CrewModel.CrewServices.Where(c => c.ServiceId == each.Id).FirstOrDefault();
					if (model1 != null)
					{
						each.UnitPrice = model1.Rate;
						each.TotalAmount = model1.Rate * Convert.ToDouble(each.Quantity);
						total += each.TotalAmount.GetValueOrDefault();
					}
					{
						var lblleft = this.AddLeftLabel(string.Format("{0} {1} x Rs.{2}",
									   each.Quantity, each.Name,
									   each.UnitPrice.HasValue ? each.UnitPrice.Value.ToString("N2") : "N/A")
						   , currentRow);
						var lblright = this.AddRightLabel(each.TotalAmount.HasValue ? each.TotalAmount.Value.ToString("N2") : "N/A"
										, currentRow, Color.White); 
					}
					currentRow++;
				}
				// The material row only shows a description, so it adds nothing to the total.
				if (!string.IsNullOrWhiteSpace(model.MaterialDescription))
				{
					var lblleft = this.AddLeftLabel(string.Format("Material: {0}.", model.MaterialDescription)
						   , currentRow);
					var lblright = this.AddRightLabel("N/A", currentRow, Color.White);
					currentRow++;
				}
				// Both amounts equal the sum of the priced services only.
				model.CustomerAmount = total;
				model.SubTotal = total;
				{
					this.AddLeftLabel("Total", currentRow);
					// The "Rs." prefix also makes AddRightLabel apply the bold style.
					this.AddRightLabel(string.Format("Rs.{0:N2}", total), currentRow, Color.FromHex("#ebebeb"));
					currentRow++;
				}
			}

		}
		private Label AddLeftLabel(string text, int row)
		{
			// Creating a Label, to add to the Grid.
			Label label = new Label
			{
				FontSize = 12,
				Text = text,
				TextColor = Color.Black,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalTextAlignment = TextAlignment.Center,
			};
			StackLayout labelContainer = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White,
				MinimumHeightRequest = 44,
				Padding = 5
			};
			// A left cell whose text is exactly "Total" gets the grey background and the LabelBold
			// style from the application resources.
			if (text == "Total")
			{
				labelContainer.BackgroundColor = Color.FromHex("#ebebeb");
				label.Style = (Style)Application.Current.Resources["LabelBold"];
			}
			labelContainer.Children.Add(label);
			MainGrid.Children.Add(labelContainer, 0, row);
			return label;
		}

		private Label AddRightLabel(string text, int row, Color bgcolor)
		{
			// Creating a Label, to add to the Grid.
			Label label = new Label
			{
				FontSize = 12,
				Text = text,
				TextColor = Color.Black,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				LineBreakMode = LineBreakMode.WordWrap,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalTextAlignment = TextAlignment.Center
			};
			StackLayout labelContainer = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = bgcolor,
				MinimumHeightRequest = 44,
				Padding = 5
			};
			// Any amount containing "Rs" is bolded. The text must not be null, because Contains is
			// called on it.
			if (text.Contains("Rs"))
			{
				label.TextColor = Color.Black;
				label.Style = (Style)Application.Current.Resources["LabelBold"];
			}
			labelContainer.Children.Add(label);
			MainGrid.Children.Add(labelContainer, 1, row);
			return label;
		}

	}
}
