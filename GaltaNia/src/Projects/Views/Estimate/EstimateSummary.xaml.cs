/*
 * Builds a two-column table from a list of estimate bill rows, with one grid row per item in list
 * order. Each item's name goes in column 0 and its value, right-aligned, in column 1 of MainGrid.
 * Items whose Type is "Total" have both labels colored green.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using GaltaNia.Leads.ViewModel;

namespace GaltaNia.Projects.Views.Estimate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
     public partial class EstimateSummary : ContentView
    {
        public EstimateSummary(List<EstimateBillRow> summary)
        {
            // This must run before any cells are added, because it creates MainGrid.
            InitializeComponent();

            // Counts grid rows, so the third item in the list lands on row 2.
            int rowIndex = 0;
            foreach (EstimateBillRow sm in summary)
            {
                var leftLabel = AddLeftLabel(sm.Name, rowIndex);
                var rightLabel = AddRightLabel(sm.Value, rowIndex);
                // The comparison is exact and case-sensitive, so an item with Type "total" stays
                // uncolored.
                if (sm.Type == "Total")
                {
                    leftLabel.TextColor = Color.Green;
                    rightLabel.TextColor = Color.Green;
                }
                rowIndex++;
            }
        }

        Label AddLeftLabel(string text, int row)
        {
            // The label sits in a white StackLayout with a minimum height of 44 and padding of 5,
            // so the background fills the cell while the text stays inset.
            var stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                MinimumHeightRequest = 44,
                Padding = new Thickness(5)
            };
            var label = new Label()
            {

                FontSize = 14,
                Text = text,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalTextAlignment = TextAlignment.Center
            };

            stackLayout.Children.Add(label);
            // Places the cell at column 0 of the given row.
            MainGrid.Children.Add(
                stackLayout,
                0, row);
            // Returns the label so the constructor can recolor it.
            return label;
        }

        Label AddRightLabel(string text, int row)
        {
            var stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                MinimumHeightRequest = 44,
                Padding = new Thickness(5)
            };
            // Differs from the left label only by end alignment, which lines the values up on the
            // right edge.
            var label = new Label() { 
                FontSize = 14,
            Text = text,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
        };
            stackLayout.Children.Add(label);

            // Places the cell at column 1, beside its name.
            MainGrid.Children.Add(
                stackLayout,
                1, row);
            return label;
        }
    }
}
