/*
 * Shows one wizard step as a radio-button group and stores the chosen option on the page's binding
 * context. The options come from the array passed to the constructor, or, on the first appearance,
 * from the CustomerIssues of an IssueSubmissionModel binding context. The Next handler checks that
 * a required question has a choice, writes it with BindAnswer, and then asks the wizard to
 * advance.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Resources;
using GaltaNia.Customer;
using GaltaNia.Orders;
using Xamarin.Forms.Internals;

namespace GaltaNia.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepPageRadioButton : StepPageBase
    {
        /// <summary>
        /// The Next handler and BindAnswer read SelectedItem from this group; it stays null until
        /// the constructor or OnAppearing builds one.
        /// </summary>
        private RadioButtonGroupView view;
        private bool _IsRequired;
        /// <summary>
        /// Makes OnAppearing read the issue list from the binding context once, not each time the
        /// page shows again.
        /// </summary>
        bool _DataLoaded = false;
        public bool IsQuestionRequired
        {
            get { return _IsRequired; }
            set { _IsRequired = value; }
        }

        public string ValueType { set; get; }
        public string Question
        {
            set
            {
                QuestionLabel.Text = value;
            }
            get
            {
                return QuestionLabel.Text;
            }
        }
        protected override ProgressBar ProgressBar
        {
            get
            {
                return WizardProgressBar;
            }
        }

        /// <summary>
        /// A null or empty array adds no group here, so OnAppearing can still build one from an
        /// IssueSubmissionModel context.
        /// </summary>
        public StepPageRadioButton(DropDownItem[] DataSource)
        {
            InitializeComponent();

            if (DataSource != null && DataSource.Any())
            {
                view = new RadioButtonGroupView(DataSource);
                DataLayout.Children.Add(view);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            NextButton.IsEnabled = true;

            if (!_DataLoaded)
            {
                _DataLoaded = true;
                // For any other binding context type this yields null and no group is added.
                IssueSubmissionModel m = BindingContext as IssueSubmissionModel;

                if (m != null)
                {
                    view = new RadioButtonGroupView(m.CustomerIssues.ToArray());
                    DataLayout.Children.Add(view);
                }
            }
        }

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            // Disabling blocks double taps from moving the wizard on twice. The button is
            // enabled again after a failed validation, or in OnAppearing when the page shows
            // again.
            NextButton.IsEnabled = false;

            // An optional question always passes; a required one fails when nothing is chosen or
            // no group exists, since view?. then gives null.
            if (!IsQuestionRequired || view?.SelectedItem != null)
            {
                // The answer is stored before the wizard moves on, so the next step already sees
                // the choice.
                BindAnswer();
                await Wizard.NextAsync(this);
            }
            else
            {
                NextButton.IsEnabled = true;
                await DisplayAlert(Global.Info, Global.PleaseAnswerTheQuestionFirst, Global.Ok);
            }
        }

        private void BindAnswer()
        {
            // The choice's ToString() goes to Answer on a question model or Name on an issue
            // model; any other context type keeps nothing.
            if (BindingContext is QuestionModelForMobile)
            {
                (BindingContext as QuestionModelForMobile).Answer = view.SelectedItem.ToString();
            }
            else if (BindingContext is IssueSubmissionModel)
            {
                (BindingContext as IssueSubmissionModel).Name = view.SelectedItem.ToString();
            }
        }
    }
}
