/*
 * Runs one wizard step that asks a question and offers a radio button group built from the given
 * items, placed into DataLayout. When the question is not required, the button starts as "Skip"
 * and changes to "Next" once the group sends "ChangeButtonText" through MessagingCenter. On click,
 * a chosen item's text becomes the Answer of a QuestionModelForMobile binding context before the
 * wizard moves on.
 */
using GaltaNia.Common;
using GaltaNia.Orders;
using Plugin.InputKit.Shared.Controls;
using RadioButtonGroupView = GaltaNia.Common.RadioButtonGroupView;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.EmergencyHire.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadioButtonGroupPage : StepPageBase
    {
        /// <summary>
        /// Radio group built in the constructor; its SelectedItem is read on click.
        /// </summary>
        private RadioButtonGroupView view;
        /// <summary>
        /// Backing field for IsQuestionRequired, false until set.
        /// </summary>
        bool _IsRequired;

        public bool IsQuestionRequired
        {
            get
            {
                return _IsRequired;
            }
            set
            {
                _IsRequired = value;
            }
        }

        protected override ProgressBar ProgressBar
        {
            get
            {
                return this.WizardProgressBar;
            }
        }


        public String Question
        {
            get
            {
                return this.QuestionLabel.Text;
            }
            set
            {
                this.QuestionLabel.Text = value;
            }
        }

        public RadioButtonGroupPage(DropDownItem [] DataSource, bool questionRequired = false)
        {
            InitializeComponent();

            // The page itself is the subscriber, and no source is given, so any
            // RadioButtonGroupView sending this message sets the button to "Next".
            MessagingCenter.Subscribe<RadioButtonGroupView>(this, "ChangeButtonText", ChangeButtonText);


            if (!questionRequired)
            {
                NextButton.Text = "Skip";
            }
            view = new RadioButtonGroupView(DataSource);

            DataLayout.Children.Add(view);



        }

        private void ChangeButtonText(RadioButtonGroupView obj)
        {
            this.NextButton.Text = "Next";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Turns the button back on each time the page appears, since the click handler
            // disables it before moving on.
            NextButton.IsEnabled = true;
        }

        /// <summary>
        /// Stores the choice and moves on; a required question waits for a choice, an optional
        /// one can be skipped without one.
        /// </summary>
        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (view.SelectedItem == null && IsQuestionRequired)
                return;
            // Disabled before the await so a second click cannot advance twice.
            NextButton.IsEnabled = false;
            if (view.SelectedItem != null)
                BindData();
            await Wizard.NextAsync(this);
        }

        private void BindData()
        {
            // The choice is stored only when the binding context is a QuestionModelForMobile.
            if (this.BindingContext is QuestionModelForMobile)
            {
                ((QuestionModelForMobile)this.BindingContext).Answer = view.SelectedItem.ToString();
            }
        }

    }
}
