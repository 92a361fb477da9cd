/*
 * Displays a given rating value and review text in a view whose layout is compiled from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Estimate
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RatingView : ContentView
	{
		public RatingView (double Rating, string Review)
		{
			// Runs first so the named controls exist before the values below are set.
			InitializeComponent ();

            SfRating.Value = Rating;
            SfReview.Text = Review;
        }
	}
}
