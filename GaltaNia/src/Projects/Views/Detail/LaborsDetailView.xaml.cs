/*
 * Builds a static list of labor estimate rows in code when the view is constructed. The
 * constructor stores the given list and calls Bind, which adds children to MainStack: a silver
 * divider, then a horizontal row for each item. Each row shows the description on the left and, on
 * the right, an "Estimated Labor" caption above the amount.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using GaltaNia.Data;
using Xamarin.Forms.Xaml;
using GaltaNia.Leads.ViewModel;

namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LaborsDetailView : ContentView
    {

        /// <summary>
        /// Only the constructor calls Bind, so replacing this list later does not redraw the rows.
        /// </summary>
        public List<ProLaborEstimateModel> Labors { get; set; }

        public LaborsDetailView(List<ProLaborEstimateModel> laborList)
        {
            // This has to run before Bind, because Bind adds children to MainStack.
            InitializeComponent();

            Labors = laborList;
            Bind();
        }

        void Bind()
        {

            // For a null or empty list, MainStack is left unchanged and keeps its initial
            // visibility.
            if (Labors != null && Labors.Count > 0)
            {

                MainStack.IsVisible = true;

                foreach (var item in Labors)
                {
                    // A one-unit divider goes before each row, so three items give three dividers
                    // and three rows.
                    var boxView = new BoxView
                    {
                        BackgroundColor = Color.Silver,
                        HeightRequest = 1,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    MainStack.Children.Add(boxView);

                    var mainStack = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };

                    // The styles are looked up by key in the application resources, so each key
                    // must be defined there.
                    var row1 = new Label
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Style = (Style)Application.Current.Resources["BlackMicroLabel"],
                        Text = item.Description
                    };
                    mainStack.Children.Add(row1);

                    var amountStack = new StackLayout()
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };

                    amountStack.Children.Add(new Label()
                    {
                        Text = "Estimated Labor",
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Style = (Style)Application.Current.Resources["BlueText"]
                    });

                    // The "N2" format gives two decimals with culture grouping; for example,
                    // 1234.5 becomes "1,234.50" in en-US.
                    amountStack.Children.Add(new Label
                    {
                        Text = item.Amount.ToString("N2"),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Style = (Style)Application.Current.Resources["Amount"]
                    });

                    mainStack.Children.Add(amountStack);

                    MainStack.Children.Add(mainStack);

                }
            }

        }
    }
}
