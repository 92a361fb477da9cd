/*
 * Builds a wizard step with a question, a multi-select checkbox list and a free-text Entry, placed
 * as a cell inside the list, for an answer that isn't one of the options. Two bindings feed paths
 * on the page's BindingContext, both two-way: PropertyName carries the ticked values and
 * TextPropertyName carries the typed text. Setting DataSource is what puts the Entry into the
 * list, so the Entry appears only once DataSource has been set. On Next, the page weighs the
 * selection, the Entry text and IsQuestionRequired, then either lets the wizard push the following
 * page or shows an alert.
 */
using GaltaNia.Controls;
using GaltaNia.Resources;
using System;
using System.Linq;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public class CheckboxListPageWithEditor : StepPageBase
    {
        #region Statics

        private static readonly Style _NextButtonStyle;
        private static readonly Style _QuestionLabelStyle;

        /// <summary>
        /// Kept per instance here, unlike the static flag on CheckboxListPage.
        /// </summary>
        private bool _IsQuestionRequired;
        #endregion
        private string _PropertyName = string.Empty;
        private string _TextPropertyName;

        #region Constructors
        static CheckboxListPageWithEditor()
        {
            _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
            _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
        }

        public CheckboxListPageWithEditor() : base()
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

            DescriptionLabel = new Label
            {
                Style = _QuestionLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.DimGray
            };

            CheckboxList = new CheckboxList() { };

            stListquestion.Children.Add(QuestionLabel);
            // The description label is always added; it is shown only while Description has text.
            DescriptionLabel.IsVisible = !string.IsNullOrEmpty(Description);
            stListquestion.Children.Add(DescriptionLabel);

            // Not added to stListquestion. The DataSource setter places it inside the checkbox
            // list instead.
            Entry = new Entry()
            {
                Placeholder = GaltaNia.Resources.Global.Other,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
           
            stListquestion.Children.Add(CheckboxList);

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
        protected readonly Label DescriptionLabel;
        protected readonly CheckboxList CheckboxList;
        protected readonly Entry Entry;

        protected readonly Button NextButton;

        public DropDownItem[] DataSource
        {
            get { return CheckboxList.DataSource.ToArray(); }
            set
            {
                CheckboxList.DataSource = value;
                // Wraps the Entry in a ViewCell and appends it to the list's table section. Each
                // assignment to DataSource appends one more such cell.
                var dtCell = new ViewCell();
                dtCell.View = Entry;
                CheckboxList.TableSection.Add(dtCell);
            }
        }

        public string PropertyName
        {
            get { return _PropertyName; }
            set
            {
                _PropertyName = value;
                CheckboxList.SetBinding(CheckboxList.SelectedValuesProperty, value, BindingMode.TwoWay);
            }
        }

        public string TextPropertyName
        {
            get { return _TextPropertyName; }
            set {
                _TextPropertyName = value;
                // Binds the Entry's text two-way to this path on BindingContext, so the typed text
                // lands in the model.
                Entry.SetBinding(Entry.TextProperty, _TextPropertyName, BindingMode.TwoWay);

            }
        }

        public string Question
        {
            get { return QuestionLabel.Text; }
            set { QuestionLabel.Text = value; }
        }

        public string Description
        {
            get { return DescriptionLabel.Text; }
            set { DescriptionLabel.Text = value; DescriptionLabel.IsVisible = !string.IsNullOrEmpty(value); }
        }

        public bool IsQuestionRequired
        {
            get { return _IsQuestionRequired; }
            set { _IsQuestionRequired = value; }
        }

        /// <summary>
        /// Hands the base class the bar built in the constructor.
        /// </summary>
        protected override ProgressBar ProgressBar
        {
            get { return WizardProgressBar; }
        }
        #region Methods

        private async void NextButtonClicked(object sender, EventArgs e)
        {

            // Moves on when a selection exists or the question is optional. Convert.ToString
            // returns an empty string for null, so a null selection counts as unanswered. Example:
            // the question is required, nothing is ticked and text is typed in the Entry, so the
            // else branch finds the text and moves on. If the Entry is empty too, the alert shows
            // and the page stays.
            if (!string.IsNullOrEmpty(Convert.ToString(CheckboxList.GetValue(CheckboxList.SelectedValuesProperty))) || !_IsQuestionRequired)
            {
                await this.Wizard.NextAsync(this);
            }
            else
            {
                if (!string.IsNullOrEmpty(Entry.Text)) 
                {
                    await this.Wizard.NextAsync(this);
                }else
                {
                    await this.DisplayAlert(Global.Info, Global.PleaseAnswerTheQuestionFirst, Global.Ok);
                }
            }
        }
        #endregion

    }
}
