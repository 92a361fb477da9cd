/*
 * Builds a list of job reviews: each JobRatingModel becomes one ReviewCellWithoutStars in
 * MainStack, showing both sides of the rating with the same relative creation time.
 */
using GaltaNia.Controls;
using GaltaNia.Crews;
using GaltaNia.Helpers;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCrew.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileRatingView : ContentView
    {
        public ProfileRatingView(List<JobRatingModel> jobRatings)
        {
            // This must run before MainStack is used, because it creates the named children from
            // the XAML.
            InitializeComponent();
            this.BindingContext = jobRatings;

            // An empty list leaves MainStack with its XAML content. Otherwise that content is
            // replaced by one cell per rating, in list order.
            if (jobRatings.Count > 0)
            {
                MainStack.Children.Clear();
                foreach (var review in jobRatings)
                {
                    // A missing rating shows as 0, because GetValueOrDefault turns null into zero
                    // before the conversion to double.
                    MainStack.Children.Add(
                        new ReviewCellWithoutStars
                        {
                            Name1 = review.Customer,
                            Date1 = CommonHelper.TimeAgo(review.DateCreated),
                            Rating1 = Convert.ToDouble(review.EmployeeRating.GetValueOrDefault()),
                            Review1 = review.EmployeeReview,
                            Name2 = review.Employee,
                            Date2 = CommonHelper.TimeAgo(review.DateCreated),
                            Rating2 = Convert.ToDouble(review.CustomerRating.GetValueOrDefault()),
                            Review2 = review.CustomerReview
                        });
                }
            }

        }
    }
}
