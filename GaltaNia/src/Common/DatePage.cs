/*
 * Builds a wizard step that asks a question answered by picking one option from a radio button
 * list, with a date picker for choosing a specific date. The chosen option binds two-way through
 * PropertyName and the date through DatePropertyName, both to paths on the page's BindingContext.
 * When the list's selected value becomes "SelectedDate", the picker is enabled and given focus.
 * Next moves on only once some option is selected; otherwise an alert asks the user to answer
 * first.
 */
using GaltaNia.Controls;
using GaltaNia.Resources;
using System;
using System.Linq;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public class DatePage : StepPageBase
    {

        #region Statics

        private static readonly Style _NextButtonStyle;
        private static readonly Style _QuestionLabelStyle;

        /// <summary>
        /// Static, so every DatePage instance shares this one value.
        /// </summary>
        private static bool _IsQuestionRequired;
        #endregion
        private string _PropertyName = string.Empty;
        private string _DatePropertyName;

        #region Constructors
        static DatePage()
        {
            _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
            _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
        }

        public DatePage() : base()
        {
            var stackLayout = new StackLayout();

            // Wizard progress bar 
            WizardProgressBar = new ProgressBar
            {
                MinimumHeightRequest = 1,
                Margin = Device.RuntimePlatform == Device.iOS ? 0 : new Thickness(0, -6, 0, 0)
            };


            var stListquestion = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Question
            QuestionLabel = new Label
            {
                Style = _QuestionLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center
            };

            RadioButtonList = new RadioButtonList();

            // PropertyChanged fires for any property of the list, not only the selection, so the
            // handler re-reads the selected value on every change.
            RadioButtonList.PropertyChanged += RadioButton_PropertyChanged;

            // MinimumDate is read once, at construction, so no day before the page was built can
            // be picked. The picker starts hidden.
            DatePicker = new DatePicker()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                MinimumDate = DateTime.Now
            };

            stListquestion.Children.Add(QuestionLabel);
            stListquestion.Children.Add(RadioButtonList);
            stListquestion.Children.Add(DatePicker);

            // Next button
            NextButton = new Button
            {
                Text = Global.Next,
                Style = _NextButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
            };

            NextButton.Clicked += NextButtonClicked;

            // Add our controls to the StackLayout
            stackLayout.Children.Add(WizardProgressBar);
            stackLayout.Children.Add(stListquestion);

            stackLayout.Children.Add(NextButton);

            Content = stackLayout;
        }
        #endregion

        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label QuestionLabel;
        protected readonly RadioButtonList RadioButtonList;
        protected readonly DatePicker DatePicker;

        protected readonly Button NextButton;

        public DropDownItem[] DataSource
        {
            // Each read copies the list's items into a new array.
            get { return RadioButtonList.DataSource.ToArray(); }
            set
            {
                RadioButtonList.DataSource = value;
            }
        }

        public string PropertyName
        {
            get { return _PropertyName; }
            set
            {
                _PropertyName = value;
                // Two-way binding, so the chosen option's value is written to this path on
                // BindingContext.
                RadioButtonList.SetBinding(RadioButtonList.SelectedValuesProperty, value, BindingMode.TwoWay);
            }
        }

        public string DatePropertyName
        {
            get { return _DatePropertyName; }
            set {
                _DatePropertyName = value;
                // Binds the picked date two-way to this path on BindingContext.
                DatePicker.SetBinding(DatePicker.DateProperty, _DatePropertyName, BindingMode.TwoWay);
            }
        }

        public string Question
        {
            get { return QuestionLabel.Text; }
            set { QuestionLabel.Text = value; }
        }

        public bool IsQuestionRequired
        {
            get { return _IsQuestionRequired; }
            set { _IsQuestionRequired = value; }
        }

        protected override ProgressBar ProgressBar
        {
            get { return WizardProgressBar; }
        }

        private void RadioButton_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a selected value whose text is exactly "SelectedDate" enables the picker.
            // Choosing another option afterwards does not disable it again.
            if(Convert.ToString(RadioButtonList.GetValue(RadioButtonList.SelectedValuesProperty)) == "SelectedDate")
            {               
                DatePicker.IsEnabled = true;
                DatePicker.Focus();
            }
        }

        #region Methods

        private async void NextButtonClicked(object sender, EventArgs e)
        {

            // Any non-empty selected value lets the wizard push the next page. A null selection
            // converts to an empty string and brings up the alert instead.
            if (!string.IsNullOrEmpty(Convert.ToString(RadioButtonList.GetValue(RadioButtonList.SelectedValuesProperty))))
            {
                await this.Wizard.NextAsync(this);
            }
            else
            {
                await this.DisplayAlert(Global.Info, Global.PleaseAnswerTheQuestionFirst, Global.Ok);

            }
        }
        #endregion

    }
}
