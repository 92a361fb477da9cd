/*
 * A wizard step that asks one question and takes the answer from a RadioButtonList. DataSource
 * fills the list, and PropertyName binds the list's selected values to a property of the page's
 * BindingContext, so picking an option writes into the bound object. Next moves on through the
 * Wizard from StepPageBase. When IsQuestionRequired is true, Next first checks that something was
 * picked and shows an alert if nothing was. The progress bar built here is handed to the base
 * class through the ProgressBar override.
 */
using GaltaNia.Controls;
using System;
using System.Linq;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public class RadioButtonListPage : StepPageBase
    {

        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label QuestionLabel;
        protected readonly RadioButtonList RadioButtonList;
        protected readonly Button NextButton;

        private static readonly Style _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
        private static readonly Style _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
        private string _PropertyName = string.Empty;
        /// <summary>
        /// Defaults to false, so Next advances without a selection unless a caller turns this on.
        /// </summary>
        private bool _IsQuestionRequired = false;

        // If tue then have to fill the datafield
        // false then it not mandatory to fill the field
        public bool IsQuestionRequired
        {
            get { return _IsQuestionRequired; }
            set { _IsQuestionRequired = value; }
        }

        public DropDownItem[] DataSource
        {
            get
            {
                // ToArray hands out a new array, so changing it does not change the list's items.
                return RadioButtonList.DataSource.ToArray();
            }
            set
            {
                RadioButtonList.DataSource = value;
            }
        }

        public string PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                _PropertyName = value;
                // OneWayToSource: the list's selection is pushed to the bound property, but the
                // property's value is never read back into the list. Setting PropertyName again
                // replaces this binding.
                RadioButtonList.SetBinding(RadioButtonList.SelectedValuesProperty, value, BindingMode.OneWayToSource);
            }
        }

        public string Question
        {
            get { return QuestionLabel.Text; }
            set { QuestionLabel.Text = value; }
        }

        protected override ProgressBar ProgressBar
        {
            get
            {
                return WizardProgressBar;
            }
        }

        public RadioButtonListPage()
        {
            var MainStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            // On platforms other than iOS, a -6 top margin pulls the bar up by 6 units; on iOS it
            // stays flush.
            WizardProgressBar = new ProgressBar { MinimumHeightRequest = 1, Margin = Device.RuntimePlatform == Device.iOS ? 0 : new Thickness(0, -6, 0, 0) };

            var StackLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

            };

            QuestionLabel = new Label { Style = _QuestionLabelStyle, HorizontalTextAlignment = TextAlignment.Start, TextColor = ((Color)Application.Current.Resources["Primary"]) };
            RadioButtonList = new RadioButtonList();


            StackLayout.Children.Add(QuestionLabel);
            StackLayout.Children.Add(RadioButtonList);

            // EndAndExpand pushes the button to the bottom of the page.
            NextButton = new Button { Text = GaltaNia.Resources.Global.Next, Style = _NextButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand };
            NextButton.Clicked += NextButtonClicked;

            MainStackLayout.Children.Add(WizardProgressBar);
            // Only the question and the options scroll; the Next button stays below the scroll
            // view.
            var AccountScrollView = new ScrollView { Content = StackLayout };
            MainStackLayout.Children.Add(AccountScrollView);
            MainStackLayout.Children.Add(NextButton);


            Content = MainStackLayout;
        }

        private async void NextButtonClicked(object sender, EventArgs e)
        {
            if (IsQuestionRequired)
            {
                // Convert.ToString turns a null selection into an empty string, so no choice at
                // all takes the alert branch.
                if (!string.IsNullOrEmpty(Convert.ToString(RadioButtonList.GetValue(RadioButtonList.SelectedValuesProperty))))
                {
                    await Wizard.NextAsync(this);

                }
                else
                {
                    await DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.PleaseAnswerTheQuestionFirst, GaltaNia.Resources.Global.Ok);

                }
            }
            else
            {
                await Wizard.NextAsync(this);
            }
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Next is enabled each time the page is shown again.
            NextButton.IsEnabled = true;
        }
    }
}
