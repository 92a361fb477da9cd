using GaltaNia.Common;
using GaltaNia.Controls;
using GaltaNia.Resources;
using Plugin.Messaging;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Jobs.Complete
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaterialStep : StepPageBase
    {
        /// <summary>
        /// Gives the base class the XAML progress bar so shared step logic can drive it.
        /// </summary>
        protected override ProgressBar ProgressBar => WizardProgressBar;

        public MaterialStep()
        {
            InitializeComponent();

            NextButton.Clicked += NextButtonClicked;
        }
        private async void NextButtonClicked(object sender, EventArgs e)
        {
            await TaskChangeToLoadingState();

            // Stores the raw entry text, unparsed; it may be null or empty. The details editor is
            // only bound, not copied here.
            WizardParameters["MaterialCost"] = MaterialCostEntry.Text;

            WizardStep = new InfoLastStep()
            {
                WizardParameters = WizardParameters
            };

            if (WizardStep != null)
                Application.Current.MainPage.Navigation.PushAsync(WizardStep);

            await TaskResetLoadingState();
        }
    }
}
