/*
 * A wizard step page whose Next button asks Wizard.NextAsync to advance from this page, and which
 * gives its base class the progress bar declared in its markup.
 */
using GaltaNia.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Jobs.Complete
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerReview : StepPageBase
    {
        public CustomerReview()
        {
            InitializeComponent();
            // Subscribe only after InitializeComponent, which creates NextButton from the markup.
            NextButton.Clicked += NextButtonClicked;
        }

        async void NextButtonClicked(object sender, EventArgs e)
        {
            await Wizard.NextAsync(this);
        }

        protected override ProgressBar ProgressBar { get { return WizardProgressBar; } }
    }
}
