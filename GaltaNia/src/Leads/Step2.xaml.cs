/*
 * Second page of a lead wizard, which collects a labor amount and description. On Next, it writes
 * them into the bound SaveLeadModel and asks the wizard to advance.
 */
using GaltaNia.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Leads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step2 : StepPageBase
    {
        public Step2()
        {
            InitializeComponent();
            LaborAmount.Keyboard = Keyboard.Numeric; 
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Hands the base class this page's XAML progress bar.
        /// </summary>
        protected override ProgressBar ProgressBar => WizardProgressBar;

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            // With no Wizard attached, the click does nothing, so the inputs are not stored.
            if (Wizard != null)
            {
                SaveLeadModel model = BindingContext as SaveLeadModel;
                if (model != null)
                {
                    // The result of TryParse is ignored, so an empty or non-numeric entry such as
                    // "abc" stores 0.
                    double.TryParse(LaborAmount.Text, out double laborAmount);
                    model.LaborAmount = laborAmount;
                    model.LaborDescription = LaborDescription.Text;
                }
                // The wizard advances even when the binding context is not a SaveLeadModel.
                await Wizard.NextAsync(this);
            }
        }
    }
}
