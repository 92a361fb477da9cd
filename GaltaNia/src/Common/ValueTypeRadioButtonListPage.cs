/*
 * Presents one wizard question with a value-typed radio button list and a Next button, with a
 * progress bar above them that the ProgressBar override returns. The selection is bound two-way to
 * the model property named by PropertyName. The option list is filled from the bound
 * IssueSubmissionModel's CustomerIssues the first time the page appears. Next advances the wizard
 * only when something is selected and otherwise shows an alert.
 */
using System;
using System.Linq;
using GaltaNia.Controls;
using GaltaNia.Customer;
using GaltaNia.Resources;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public class ValueTypeRadioButtonListPage : StepPageBase
    {
        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label QuestionLabel;
        protected readonly Controls.ValueTypeRadioButtonList RadioButtonList;
        protected readonly Button NextButton;
        private static readonly Style _NextButtonStyle;
        private static readonly Style _QuestionLabelStyle;

        /// <summary>
        /// Guards the one-time load in OnAppearing, so returning to this page does not assign the
        /// data source again.
        /// </summary>
        bool _DataLoaded { get; set; }

        public DropDownItem[] DataSource
        {
            // ToArray returns a new array, so changing the returned array does not change the
            // list's items.
            get => RadioButtonList.DataSource.ToArray();
            set => RadioButtonList.DataSource = value;
        }
        private string _PropertyName = string.Empty; 
        public string PropertyName
        {
            get => _PropertyName;
            // Each set replaces the previous binding and binds SelectedValues two-way to this path
            // on the BindingContext, so a choice is written straight into the model.
            set
            {
                _PropertyName = value;
                RadioButtonList.SetBinding(Controls.ValueTypeRadioButtonList.SelectedValuesProperty, value, BindingMode.TwoWay);
            }
        }

        public string Question
        {
            get => QuestionLabel.Text;
            set => QuestionLabel.Text = value;
        }

        public string ValueType
        {
            get => RadioButtonList.ValueType;
            set => RadioButtonList.SetValueType(value);
        }

        protected override ProgressBar ProgressBar => WizardProgressBar;

        static ValueTypeRadioButtonListPage()
        {
            _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
            _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!_DataLoaded)
            {
                _DataLoaded = true;
                // Requires the BindingContext to be an IssueSubmissionModel by the time the page
                // first appears. The flag is set before loading, so the load is not retried on a
                // later appearance.
                var model = BindingContext as IssueSubmissionModel;
                RadioButtonList.DataSource = model.CustomerIssues;
            }
        }

        public ValueTypeRadioButtonListPage()
        {
            var mainStack = new StackLayout();
            WizardProgressBar = new ProgressBar
            {
                MinimumHeightRequest = 1,
                Margin = Device.RuntimePlatform == "iOS" ? 0 : new Thickness(0, -6, 0, 0)
            };
            var questionStack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            QuestionLabel = new Label
            {
                Style = _QuestionLabelStyle,
                HorizontalTextAlignment = TextAlignment.Start
            };
            RadioButtonList = new ValueTypeRadioButtonList();
            questionStack.Children.Add(QuestionLabel);
            questionStack.Children.Add(RadioButtonList);

            NextButton = new Button
            {
                Style = _NextButtonStyle,
                Text = Global.Next,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            NextButton.Clicked += NextButtonClicked;
            mainStack.Children.Add(WizardProgressBar);
            mainStack.Children.Add(questionStack);
            mainStack.Children.Add(NextButton);
            Content = mainStack;
        }

        async void NextButtonClicked(object sender, EventArgs e)
        {
            // Reads the bound SelectedValues value from the control and converts it to text. Null
            // or an empty string means nothing is chosen, which shows an alert instead of moving
            // on.
            if (!string.IsNullOrEmpty(Convert.ToString(RadioButtonList.GetValue(ValueTypeRadioButtonList.SelectedValuesProperty))))
            {
                await Wizard.NextAsync(this);
            }
            else
            {
                await DisplayAlert(Global.Info, Global.PleaseSelectAnOptionFirst, Global.Ok);
            }
        }
    }
}
