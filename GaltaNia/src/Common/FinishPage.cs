/*
 * Shows the last wizard step: a thank-you image, a heading, a description and a green Finish
 * button. OnAppearing replaces the heading and description with invitation wording when the
 * binding context is a SaveOrderModel whose CrewModel is set. The Finish button, CancelClicked and
 * the hardware back button all end the same way: raise Finished, send the "FinishPage" message
 * through MessagingCenter, then call Wizard.FinishAsync. CancelClicked additionally shows a
 * completion alert between two short delays.
 */
using GaltaNia.Orders;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public class FinishPage : StepPageBase
    {
        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label ThankYouLabel;
        protected readonly Button FinishButton;
        protected readonly Label ThankYouDescriptionLabel;
        protected readonly Image FinishImage;

        static readonly Style _NextButtonStyle;
        static readonly Style _QuestionLabelStyle;

        /// <summary>
        /// Only ever reset to false here, in OnAppearing; nothing in this page sets it to true.
        /// </summary>
        public bool IsSaved { get; set; }

        public string ThankYou
        {
            get { return ThankYouLabel.Text; }
            set { ThankYouLabel.Text = value; }
        }

        public string Description
        {
            get { return ThankYouDescriptionLabel.Text; }
            set { ThankYouDescriptionLabel.Text = value; }
        }

        public ImageSource ImageSource
        {
            get { return FinishImage.Source; }
            set { FinishImage.Source = value; }
        }

        public EventHandler Finished { get; set; }

        protected override ProgressBar ProgressBar { get { return WizardProgressBar; } }

        static FinishPage()
        {
            _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
            _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
        }

        public FinishPage()
        {
            // Hides the navigation bar's back arrow on this page, leaving the Finish button,
            // cancel and the hardware back button as its exits.
            NavigationPage.SetHasBackButton(this, false);

            var mainContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Spacing = 0
            };

            var mainLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 10,
            };

            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            FinishImage = new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "thankuicon.png",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            ThankYouLabel = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The style is applied after the initializer, but the FontSize set directly on the
            // label still takes precedence over any font size in the style, because locally set
            // values override style setters.
            ThankYouLabel.Style = (Style)Application.Current.Resources["Heading"];

            ThankYouDescriptionLabel = new Label
            {
                Text = GaltaNia.Resources.Global.WeWillLookOverYourMessageAndGetBackToYouAsSoonAsPossible,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = 10,
                TextColor = Color.Black
            };

            content.Children.Add(FinishImage);
            content.Children.Add(ThankYouLabel);
            content.Children.Add(ThankYouDescriptionLabel);

            FinishButton = new Button()
            {
                Text = GaltaNia.Resources.Global.Finish,
                Style = _NextButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.FromHex("#4caf50")
            };

            FinishButton.Clicked += FinishButtonClicked;

            mainLayout.Children.Add(content);
            mainContent.Children.Add(mainLayout);
            mainContent.Children.Add(FinishButton);
            this.Content = mainContent;

            WizardProgressBar = new ProgressBar
            {
                MinimumHeightRequest = 1,
                Margin = Device.RuntimePlatform == "iOS" ? new Thickness(0) : new Thickness(0, -6, 0, 0)
            };
        }

        protected override void OnAppearing()
        {
            // The as-cast yields null for any other context, and a null CrewModel also skips the
            // branch; in both cases the heading keeps whatever text it already had, which is empty
            // unless a caller set ThankYou.
            var _Model = BindingContext as SaveOrderModel;
            if (_Model != null)
            {
                if (_Model.CrewModel != null)
                {
                    ThankYou = GaltaNia.Resources.Global.YourJobInvitationHasBeenSentSuccessfullyToPro;
                    Description = GaltaNia.Resources.Global.NowProCanSeeYourOrderIfYouHaventContactedProHeWillContactYouShortly;
                }
            }

            IsSaved = false;
        }

        async void FinishButtonClicked(object sender, EventArgs e)
        {
            Finished?.Invoke(this, e);
            // MessagingCenter delivers to subscribers listening for this sender type and message
            // name before FinishAsync starts.
            MessagingCenter.Send<FinishPage>(this, "FinishPage");
            await Wizard.FinishAsync(this);
        }

        public override async void CancelClicked()
        {
            // Runs as async void: waits 150 ms, shows the alert without waiting for it to be
            // dismissed, waits another 150 ms, then runs the same closing sequence as the Finish
            // button.
            await Task.Delay(150);
            // The success text is a fixed string rather than a value from the localized resources.
            var _SuccessMessage = "Job Entry Completed.";
            // The confirmation popup is application-wide, so it stays open while the wizard pages
            // are removed.
            Acr.UserDialogs.UserDialogs.Instance.Alert(_SuccessMessage, null, GaltaNia.Resources.Global.Ok);

            await Task.Delay(150);
            Finished?.Invoke(this, EventArgs.Empty);
            MessagingCenter.Send<FinishPage>(this, "FinishPage");
            await Wizard.FinishAsync(this);
        }

        protected override bool OnBackButtonPressed()
        {
            Finished?.Invoke(this, EventArgs.Empty);
            MessagingCenter.Send<FinishPage>(this, "FinishPage");
            // FinishAsync is not awaited, because the override must return its bool synchronously;
            // the base result is returned while finishing is still in progress.
            Wizard.FinishAsync(this);
            return base.OnBackButtonPressed();
        }
    }
}
