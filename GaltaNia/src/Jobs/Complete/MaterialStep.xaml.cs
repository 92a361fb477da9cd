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
            this.ShowLoading(Global.Loading);

            // The cost and details entries are bound to the wizard's CompleteJobModel, so moving
            // on is all that is left.
            await Wizard.NextAsync(this);

            this.HideLoading();
        }
    }
}
