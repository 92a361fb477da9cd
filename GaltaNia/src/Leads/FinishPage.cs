/*
 * Builds the last wizard screen: an image, a heading whose text callers set through ThankYou, a
 * fixed detail message and a Finish button. When the device is online, pressing Finish first
 * raises the optional Finished callback and then asks the owning Wizard to finish with this page.
 * When offline, it only shows an alert. The progress bar is created here but never added to the
 * layout; the base class gets it through the ProgressBar override.
 */
using System;

using Xamarin.Forms;
using GaltaNia.Common;
using GaltaNia.Resources;
using Plugin.Connectivity;

namespace GaltaNia.Leads
{
    public class FinishPage : StepPageBase
    {
        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label ThankYouLabel;
        protected readonly Button FinishButton;
        /// <summary>
        /// These are resolved once, when the type is first used, so the "WizardButton" and
        /// "WizardQuestion" resources must already be in the application resources by then.
        /// </summary>
        static readonly Style _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
        static readonly Style _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];

        public FinishPage()
        {
            // The navigation-bar back arrow is hidden; the hardware back path is handled in
            // OnBackButtonPressed.
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetTitleIcon(this, "");

            StackLayout root = new StackLayout{HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = 0};

            StackLayout content = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand};

            Image roundImage = new Image{VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand};

            ThankYouLabel = new Label{ HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, FontSize = 21};
            ThankYouLabel.Style = (Style)Application.Current.Resources["Heading"];
            Label detailLabel = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, 
                Text = "We are sorry to see you go. Your feedback has been registered and we will tailor our services accordingly. Thank you for using GaltaNia and we hope to see you again soon!" };

            FinishButton = new Button { Text = Global.Finish, Style = _NextButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand};
            FinishButton.Clicked += FinishButtonClicked;

            content.Children.Add(roundImage);
            content.Children.Add(ThankYouLabel);
            content.Children.Add(detailLabel);

            root.Children.Add(content);
            root.Children.Add(FinishButton);
            Content = root;

            roundImage.Source = "finish.png";
            WizardProgressBar = new ProgressBar { MinimumHeightRequest = 1 };
            // On platforms other than iOS, a negative top margin pulls the bar up 6 units.
            WizardProgressBar.Margin = Device.RuntimePlatform == Device.iOS ? 0 : new Thickness(0, -6, 0, 0);
        }

        /// <summary>
        /// This is a plain delegate property rather than an event, so assigning it replaces any
        /// earlier handler instead of adding one.
        /// </summary>
        public EventHandler Finished { get; set; }

        private async void FinishButtonClicked(object sender, EventArgs e)
        {
            // The connectivity check guards both the callback and FinishAsync; when offline,
            // neither runs and the user stays on this page.
            if(CrossConnectivity.Current.IsConnected)
            {
                if(Finished != null)
                {
			        Finished(this, e);
		            await Wizard.FinishAsync(this);
                }
                else
                {
                    await Wizard.FinishAsync(this);
                }
            }
            else
            {
                await this.DisplayAlert(Global.Info, Global.PleaseConnectYourInternetFirst, Global.Ok);
            }
        }

        public string ThankYou
        {
            get
            {
                return ThankYouLabel.Text;
            }
            set
            {
                ThankYouLabel.Text = value;
            }
        }

        protected override ProgressBar ProgressBar
        {
            get { return WizardProgressBar; }
        }
        protected override bool OnBackButtonPressed()
        {
             // Unlike the Finish button, this path has no connectivity check. It raises Finished
             // with EventArgs.Empty, starts FinishAsync without waiting for it, and returns the
             // base result.
             Finished?.Invoke(this, EventArgs.Empty);
             Wizard.FinishAsync(this);
             return base.OnBackButtonPressed();
        }
    }
}
