/*
 * Shows the last step of a wizard in the cancel flow: a check image, a heading set through
 * ThankYou, an optional description and a Finish button. The page does no work of its own. Both
 * the Finish button and the hardware back button raise the Finished callback that the owning
 * wizard assigns, with this page as sender. Back presses are also consumed here, so the platform
 * does not pop the page on its own.
 */
using System;
using GaltaNia.Common;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Jobs.Cancel
{
	public class FinishPage : StepPageBase
    {
        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label ThankYouLabel;
        protected readonly Label ThankYouDescriptionLabel;
        protected readonly Button FinishButton;

        private static readonly Style _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
        private static readonly Style _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];

        /// <summary>
        /// Must be assigned before the user can press Finish or Back, because both invoke it
        /// directly.
        /// </summary>
        public EventHandler Finished { get; set; }

        public string ThankYou
        {
            get { return ThankYouLabel.Text; }
            set { ThankYouLabel.Text = value; }
        }

        /// <summary>
        /// Stays empty unless the owner sets it; the label is in the layout either way.
        /// </summary>
        public string ThankYouDescription
        {
            get { return ThankYouDescriptionLabel.Text; }
            set { ThankYouDescriptionLabel.Text = value; }
        }

        /// <summary>
        /// Supplies this page's bar to StepPageBase.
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

            ThankYouDescriptionLabel = new Label
            {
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

            // On platforms other than iOS a -6 top margin lifts the bar; iOS gets no margin.
            WizardProgressBar = new ProgressBar
            {
                MinimumHeightRequest = 1,
                Margin = Device.RuntimePlatform == Device.iOS ? (Thickness)0 : new Thickness(0, -6, 0, 0)
            };
        }

        private void FinishButtonClicked(object sender, EventArgs e)
        {
            // Passes this page rather than the button as sender, so the handler can use the page
            // for alerts and navigation.
            Finished(this, e);
        }

        protected override bool OnBackButtonPressed()
        {
            // Starts the wizard's FinishAsync without awaiting it, then raises Finished with empty
            // event args.
            Wizard.FinishAsync(this);
            Finished(this, EventArgs.Empty);
            // Returning true tells Xamarin.Forms the back press is handled, so no default back
            // navigation happens.
            return true;
        }
    }
}
