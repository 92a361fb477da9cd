/*
 * Shows a list of crew helpers as a vertical stack of rows, each holding the helper's name in bold
 * Primary colour and followed by a one-unit grey divider. The constructor builds it all once, so
 * later changes to the list do not update the view.
 */
using GaltaNia.Crews;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCrew.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpersView : ContentView {
        public HelpersView(List<CrewHelperModel> Helpers) {
            InitializeComponent();

            // An empty list leaves MainStack with whatever the XAML gave it, and a null list
            // throws here on Count.
            if (Helpers.Count > 0) {

                // Clearing first makes the rows replace the XAML children instead of being added
                // after them.
                MainStack.Children.Clear();
                foreach (var item in Helpers) {

                    MainStack.Children.Add(new StackLayout() {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Children =  {
                            new Label() {
                                Text = item.Name,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                TextColor = (Color)Application.Current.Resources["Primary"],
                                FontAttributes = FontAttributes.Bold,
                                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            }
                        }
                    });

                    // A divider follows every row, including the last, so three helpers give six
                    // children.
                    MainStack.Children.Add(new BoxView() {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = (Color)Application.Current.Resources["MediumGrayTextColor"],
                        HeightRequest = 1,
                    });
                }
            }
        }
    }
}
