/*
 * Builds the closing screen of the sign-up flow: a framed card with an icon, a settable thank-you
 * heading and a fixed info text, above a Finish button. Pressing Finish or the hardware back
 * button runs Login, which reads the e-mail and password from the SignUpModel bound to the page
 * and asks the registered authentication service to sign in. On success the modal wizard is closed
 * and a new navigation root starting at Main replaces the application's main page. Any other
 * result, or a timeout, shows the same network error alert and leaves the user on this page to try
 * again.
 */
using System;
using System.Threading.Tasks;
using GaltaNia.Common;
using GaltaNia.Identity;
using GaltaNia.Logging;
using GaltaNia.Resources;
using Xamarin.Forms;

namespace GaltaNia.AccountSignup
{
    /// <summary>
    /// The last sign-up step, which signs the new user in with the entered e-mail and password when
    /// Finish or hardware back is pressed.
    /// </summary>
    class FinishPage : StepPageBase, IWizardPage
    {
        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label ThankYouLabel;
        protected readonly Button FinishButton;
        private static readonly Style _NextButtonStyle;
        private static readonly Style _QuestionLabelStyle;

        /// <summary>
        /// Reads and writes ThankYouLabel.Text directly; there is no separate backing field.
        /// </summary>
        public string ThankYou
        {
            get => ThankYouLabel.Text;
            set => ThankYouLabel.Text = value;
        }

        protected override ProgressBar ProgressBar => WizardProgressBar;

        /// <summary>
        /// Both styles are read once for the whole type from the application resources, so
        /// Application.Current must exist and hold these keys when the class is first used, or this
        /// static constructor fails.
        /// </summary>
        static FinishPage()
        {
            _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
            _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
        }

        public FinishPage()
        {
            // Hides the navigation bar's back arrow; the hardware back button is handled by
            // OnBackButtonPressed instead.
            NavigationPage.SetHasBackButton(this, false);
            var mainStack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Spacing=0
            };
        
            var contentStack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0)
            };
            var image = new Image()
            {
                HorizontalOptions= LayoutOptions.CenterAndExpand,
                Source= "thankuicon.png",
                VerticalOptions= LayoutOptions.CenterAndExpand
            };
            ThankYouLabel = new Label
            {
                FontSize=21,
                HorizontalOptions= LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The style is applied after the initializer, but the FontSize, layout and alignment
            // values set locally there still take precedence over any matching style setters.
            ThankYouLabel.Style = (Style)Application.Current.Resources["Heading"];
            var infoText = new Label
            {
                Text = Global.ThankYouForSignUpAndWeWillGetBackToYouAsSoonAsPossible,
                HorizontalOptions= LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor=Color.Black
            };
            contentStack.Children.Add(image);
            contentStack.Children.Add(ThankYouLabel);
           
               
            contentStack.Children.Add(infoText);
            
            FinishButton = new Button
            {
                Style = _NextButtonStyle,
                Text = Global.Finish,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor=Color.FromHex("#4caf50")
            };
            FinishButton.Clicked += FinishButtonClicked;
            mainStack.Children.Add(new Frame()
            {
                Content=contentStack,
                HorizontalOptions= LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding=new Thickness(10),
                CornerRadius=5,
                HasShadow=true,
                Margin=new Thickness(10,0,10,0)
            });

            mainStack.Children.Add(FinishButton);
            Content = mainStack;
            
            // Supplies the instance returned by the ProgressBar override; its top margin differs
            // between iOS and the other platforms.
            WizardProgressBar = new ProgressBar
            {
                MinimumHeightRequest = 1,
                Margin = Device.RuntimePlatform == "iOS" ? 0 : new Thickness(0, -6, 0, 0)
            };
        }

        /// <summary>
        /// An event handler has to be async void; Login shows its own alerts, so this handler only
        /// awaits it.
        /// </summary>
        async void FinishButtonClicked(object sender, EventArgs e)
        {
            await Login();
        }
        /// <summary>
        /// Returning true consumes the hardware back press, so the page is not popped. The sign-in
        /// is queued on the UI thread because this override must return synchronously and cannot
        /// await.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () => {

                await Login();

            });
            return true;
        }
        async Task Login()
        {
            // The page expects its BindingContext to be a SignUpModel holding the entered
            // credentials; for any other context, as yields null and reading Email throws.
            SignUpModel model = BindingContext as SignUpModel;
            try
            {
                // The service is resolved from Registry at call time, and an empty string is
                // passed as the third argument.
                var result = await Registry.Get<IAuthenticationService>().LoginAsync(model.Email, model.Password, string.Empty);
                switch (result)
                {
                    case SignInStatus.Success:
                        // The wizard closes and the signed-in user starts on Main, so Back cannot
                        // return to sign-up.
                        await Navigation.PopModalAsync();
                        Application.Current.MainPage = new NavigationPage(new Main());
                        break;
                    // Error, Failed and any other status show the same network message and stay on
                    // this page; only Success navigates away.
                    case SignInStatus.Error:
                        await DisplayAlert(Global.Error, Global.NoNetworkErrorMessage, Global.Ok);
                        break;
                    case SignInStatus.Failed:
                    default:
                        await DisplayAlert(Global.Error, Global.NoNetworkErrorMessage, Global.Ok);
                        break;
                }
            }
            catch (TaskCanceledException taskCanceledException)
            {
                // A TaskCanceledException is treated as a sign-in timeout: it is logged as "Login
                // time out" and reported like a network error. Exceptions of other types are not
                // caught here.
                Logger.LogException($"{nameof(Login)} time out", taskCanceledException);
                await DisplayAlert(Global.Error, Global.NoNetworkErrorMessage, Global.Ok);
            }
            
            
        }
    }
}
