/*
 * Shows the logged-in customer's reviews as a vertical list. The constructor hides both the list
 * and the empty-state layout, then starts an async load that asks the customer service for reviews
 * and reveals the list if any come back, or the empty-state layout if none do. Each review becomes
 * labels, a read-only star rating and a placeholder avatar, which CompletedProjectViewCell
 * arranges into one layout appended to ReviewsStack. A button handler pushes the Explore page.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Common;
using GaltaNia.Crews;
using GaltaNia.Customer;
using GaltaNia.Identity;
using GaltaNia.Orders;

namespace GaltaNia.ProfileCustomer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerReviews : ContentView
    {
        public CustomerReviews()
        {
            InitializeComponent();
            // Both start hidden so neither shows before the load finishes; BindData decides which
            // one becomes visible.
            NoDataLayout.IsVisible = false;
            ReviewsStack.IsVisible = false;
            // BindData is async void, so the constructor returns before the reviews arrive, and
            // the view fills in later.
            BindData();
        }
        async void BindData()
        {
            // The reviews are chosen only by LoggedInUser.CustomerId.
            var jobReviews = await Registry.Get<ICustomerService>().GetCustomerReviews(LoggedInUser.CustomerId);
            List<string> jobIds = new List<string>();
            // A null result and an empty list are both treated as no data.
            if (jobReviews != null && jobReviews.Count > 0)
            {
                ReviewsStack.IsVisible = true;
                foreach (var review in jobReviews)
                {
                    // Records each job id once, as a string; two reviews on job 7 add "7" a single
                    // time.
                    if(!jobIds.Any(x=>x == review.JobId.ToString()))
                        jobIds.Add(review.JobId.ToString());
                    var starLayout = new Grid();
                    // Read-only display: the user sees the rating the crew gave, but cannot change it.
                    var starRating = new Syncfusion.SfRating.XForms.SfRating { IsReadOnly = true, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Start, ReadOnlyFillColor = Constants.ThemeColor, RatingSettings = new Syncfusion.SfRating.XForms.SfRatingSettings() { RatedFill = Constants.ThemeColor }, Value = (double)review.CustomerRating.GetValueOrDefault() };
                    // A null or empty JobTitle becomes an empty string, so the label shows nothing
                    // rather than failing.
                    var jobTitle = new Label() { Text = !string.IsNullOrEmpty(review.JobTitle) ? review.JobTitle : string.Empty, TextColor = Color.Black, FontSize = 16 };
                    var paidBy = new Label() { Text = "Paid by " + review.Customer, TextColor = Color.Gray, FontSize = 14 };
                    // The date uses the Constants.dateonlydisplay format, and EndAndExpand pushes
                    // this label to the far side of the row it shares with "Paid by".
                    var paidOn = new Label() { Text = "Paid on " + review.DateCreated.ToString(Constants.dateonlydisplay), TextColor = Color.Gray, FontSize = 14, HorizontalOptions = LayoutOptions.EndAndExpand };
                    // The review text fills the cell's AmountPaid slot.
                    var paidForComment = new Label() { Text = review.CustomerReview, TextColor = Color.Gray, FontSize = 14 };

                    // Every review gets the same local placeholder image at a fixed 40 by 40 size.
                    var avatarImage = new Image
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Source = ImageSource.FromFile("onlineuserblank.png"),
                        Aspect = Aspect.Fill,
                        HeightRequest = 40,
                        WidthRequest = 40
                    };

                    var stack = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                    stack.Children.Add(new StackLayout() { Children = { jobTitle }, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center });
                    // The frame's right padding of 90 keeps space clear to the right of the stars.
                    stack.Children.Add(new StackLayout { Children = { new Frame { OutlineColor = Color.White, Padding = new Thickness(0,0,90,0), Content = starRating } } ,HorizontalOptions = LayoutOptions.Start });
                    // This Grid, holding the title and stars side by side, is passed as the cell's
                    // JobTitle.
                    starLayout.Children.Add(stack);

                    // Only the cell's Content view is added, so each review appears as a plain
                    // layout inside ReviewsStack; the title goes in with its stars.
                    ReviewsStack.Children.Add(new CompletedProjectViewCell
                    {
                        Avatar = new StackLayout()
                        {
                            Children =
                            {
                                new Frame
                                {
                                    Padding = new Thickness(0),
                                    Content = avatarImage,
                                    HasShadow = false,
                                    OutlineColor = Color.Transparent
                                }
                            }
                        },
                        JobTitle = starLayout,
                        PaidBy = paidBy,
                        PaidOn = paidOn,
                        AmountPaid = paidForComment,
                    }.Content);
                    UserDialogs.Instance.HideLoading();
                }
            }
            else
            {
                // Shown only when the service returned null or an empty list.
                NoDataLayout.IsVisible = true;
            }

            jobIds = jobIds.Distinct().ToList();
            if(jobIds.Count > 0)
            {
                var messages = await Registry.Get<IOrderService>().GetMessagesByOrder();
            }
            
        }

        /// <summary>
        /// Opens the Explore page with its icon set; PushAsync is not awaited, so the handler
        /// returns before the push completes.
        /// </summary>
        void GetStartedButton_Clicked(object sender, EventArgs e)
        {
            var explore = new Explore()
            {
                Icon = "explore.png"
            };
            
            Navigation.PushAsync(explore);
        }
    }

    /// <summary>
    /// One completed project's review as a plain layout: the avatar beside the title, who paid and
    /// when, and the comment.
    /// </summary>
    public class CompletedProjectViewCell
    {
        public View Avatar { get; set; }
        public View JobTitle { get; set; }
        public View PaidBy { get; set; }
        public View PaidOn { get; set; }
        public View AmountPaid { get; set; }

        /// <summary>
        /// Each read builds a new StackLayout around the same five views; CustomerReviews reads it
        /// once per cell.
        /// </summary>
        public View Content => new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Padding = 5,
            Children =
            {
                Avatar,
                new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { JobTitle, new StackLayout { Orientation = StackOrientation.Horizontal, Children = { PaidBy, PaidOn } }, AmountPaid }
                }
            }
        };
    }
}
