/*
 * Shows the closing step of the hire-crew wizard: a check image, a thank-you heading and a fixed
 * description above a Finish button. Pressing Finish reads the HireCrewModel from the page's
 * BindingContext, fills in client and customer ids, and sends it through the registered
 * IOrderService. A successful send closes the top modal page. A failed one re-enables the button
 * and shows an error alert. HireCrewWizard sets the heading text through ThankYou when it builds
 * the page.
 */
using System;
using GaltaNia.Common;
using GaltaNia.Identity;
using GaltaNia.Orders;
using GaltaNia.Resources;
using Xamarin.Forms;

namespace GaltaNia.HireCrew
{
    class FinishPage : StepPageBase
    {
        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label ThankYouLabel;
        protected readonly Button FinishButton;

        /// <summary>
        /// These styles are resolved once for the type from the application resources and shared by
        /// every instance, so a missing key fails the first time the class is used.
        /// </summary>
        private static readonly Style _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
        private static readonly Style _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];

        /// <summary>
        /// Reads and writes the heading label directly, so the heading can be set in an object
        /// initializer right after construction.
        /// </summary>
        public string ThankYou
        {
            get { return ThankYouLabel.Text; }
            set { ThankYouLabel.Text = value; }
        }

        /// <summary>
        /// Hands this page's own bar to StepPageBase through the override.
        /// </summary>
        protected override ProgressBar ProgressBar
        {
            get { return WizardProgressBar; }
        }

        public FinishPage()
        {
            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
            };

            var contentStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            var imageCheck = new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "finish.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            ThankYouLabel = new Label
            {
                FontSize = 21,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["Heading"]
            };

            var ThankYouDescriptionLabel = new Label
            {
                Text = Global.ThankYouCrewHiredCuccessfully,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            contentStackLayout.Children.Add(imageCheck);
            contentStackLayout.Children.Add(ThankYouLabel);
            contentStackLayout.Children.Add(ThankYouDescriptionLabel);

            FinishButton = new Button
            {
                Text = Global.Finish,
                Style = _NextButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            FinishButton.Clicked += FinishButtonClicked;

            content.Children.Add (contentStackLayout);
            content.Children.Add (FinishButton);

            Content = content;

            // On platforms other than iOS, a top margin of -6 shifts the bar up by six units; on
            // iOS the margin is zero.
            WizardProgressBar = new ProgressBar
            {
                MinimumHeightRequest = 1,
                Margin = Device.RuntimePlatform == Device.iOS ? (Thickness)0 : new Thickness(0, -6, 0, 0)
            };
        }

        private async void FinishButtonClicked(object sender, EventArgs e)
        {
            // The button is disabled before the network call and this check returns early, so
            // repeated taps during the await cannot send a second hire request.
            if (!FinishButton.IsEnabled)
                return;
            FinishButton.IsEnabled = false;
            var orderService = Registry.Get<IOrderService>();
            var hireModel = BindingContext as HireCrewModel;
            // Fills in the ids the order service receives: a fixed ClientId of 1 and the
            // CustomerId of the signed-in user.
            hireModel.ClientId = 1;
            hireModel.CustomerId = LoggedInUser.CustomerId;

            var response = await orderService.HireCrew(hireModel);

            if (response == true)
            {
                // On success the top modal page is popped and the button stays disabled.
                await Navigation.PopModalAsync();
            }
            else
            {
                // The button is re-enabled before the alert so the user can press Finish again to
                // retry after dismissing it.
                FinishButton.IsEnabled = true;
                await DisplayAlert(Global.Error, Global.SomethingWentWrong, Global.Cancel);
            }
        }
    }
}
