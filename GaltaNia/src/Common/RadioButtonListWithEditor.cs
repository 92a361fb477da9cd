/*
 * A wizard step that takes an answer either by picking from a RadioButtonList or by typing into a
 * free-text Entry. PropertyName and TextPropertyName bind each control one way to source to a
 * property of the page's BindingContext, so both values are written into the bound object. Here
 * the answer is always required. Next moves on through the Wizard when either control holds a
 * value and shows an alert when both are empty.
 */
using GaltaNia.Controls;
using System;
using System.Linq;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public class RadioButtonListWithEditor : StepPageBase
    {

        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label QuestionLabel;
        protected readonly RadioButtonList RadioButtonList;
        protected readonly Entry Entry;
        protected readonly Button NextButton;

        private static readonly Style _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
        private static readonly Style _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
        private string _PropertyName = string.Empty;

        /// <summary>
        /// Starts as null, so the Entry is bound to nothing until TextPropertyName is set.
        /// </summary>
        private string _TextPropertyName;

        public DropDownItem[] DataSource
        {
            get
            {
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
                // The selection is pushed to the bound property and never read back from it;
                // setting PropertyName again replaces the binding.
                RadioButtonList.SetBinding(RadioButtonList.SelectedValuesProperty, value, BindingMode.OneWayToSource);
            }
        }

        public string TextPropertyName
        {
            get
            {
                return _TextPropertyName;
            }
            set
            {
                _TextPropertyName = value;
                // Each change to the Entry's text is written to this property of the
                // BindingContext; the property's value never flows back into the Entry.
                Entry.SetBinding(Entry.TextProperty, _TextPropertyName, BindingMode.OneWayToSource);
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

        public RadioButtonListWithEditor()
        {
            var MainStackLayout = new StackLayout();
            WizardProgressBar = new ProgressBar { MinimumHeightRequest = 1, Margin = Device.RuntimePlatform == Device.iOS ? 0 : new Thickness(0, -6, 0, 0) };

            var StackLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            QuestionLabel = new Label { Style = _QuestionLabelStyle, HorizontalTextAlignment = TextAlignment.Center };
            RadioButtonList = new RadioButtonList();
            // The placeholder marks the Entry as the free-text alternative to the listed options.
            Entry = new Entry { Placeholder = GaltaNia.Resources.Global.Other};

            StackLayout.Children.Add(QuestionLabel);
            StackLayout.Children.Add(RadioButtonList);
            StackLayout.Children.Add(Entry);

            NextButton = new Button { Text = GaltaNia.Resources.Global.Next, Style = _NextButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand };
            NextButton.Clicked += NextButtonClicked;

            MainStackLayout.Children.Add(WizardProgressBar);
            MainStackLayout.Children.Add(StackLayout);
            MainStackLayout.Children.Add(NextButton);


            Content = MainStackLayout;
        }

        private async void NextButtonClicked(object sender, EventArgs e)
        {
            // The radio selection is checked first, and Convert.ToString turns a null selection
            // into an empty string. The Entry is checked next with IsNullOrEmpty, so text made
            // only of spaces still counts as an answer.
            if(!string.IsNullOrEmpty(Convert.ToString(RadioButtonList.GetValue(RadioButtonList.SelectedValuesProperty))))
            {
                await Wizard.NextAsync(this);
            }
            else if(!string.IsNullOrEmpty(Entry.Text))
            {
                await Wizard.NextAsync(this);
            }
            else
            {
                // Reached only when both the radio list and the Entry are empty.
                await DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.PleaseAnswerTheQuestionFirst, GaltaNia.Resources.Global.Ok);

            }
        }
    }
}
