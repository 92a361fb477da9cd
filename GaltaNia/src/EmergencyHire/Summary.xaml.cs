/*
 * Wizard step that shows an order summary: on each appearance it fills the grid from a
 * SaveOrderModel that has a crew, and without a crew the back button goes through the wizard's
 * skip logic before popping the page.
 */
using System;
using GaltaNia.Common;
using GaltaNia.Orders;
using Xamarin.Forms.Xaml;

namespace GaltaNia.EmergencyHire
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Summary : StepPageBase
	{
		public Summary()
		{
			InitializeComponent();

            // This check runs once, right after InitializeComponent, so a binding context set
            // later installs no skip action.
            if(BindingContext is SaveOrderModel saveOrderModel)
            {
                if(saveOrderModel.CrewModel == null)
                {
                    CustomBackButtonAction = OnWizardBackSkip;
                } 
            }
		}

        async void OnWizardBackSkip()
        {
            Wizard.BackSkip(this);
            await Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if(BindingContext is SaveOrderModel saveOrderModel)
            {
				if(saveOrderModel.CrewModel != null)
                {
					this.summaryViewBind.BindGridForOrderSave(saveOrderModel);
                }
            }
        }

        /// <summary>
        /// Supplies this page's own progress bar to the base class.
        /// </summary>
        protected override Xamarin.Forms.ProgressBar ProgressBar
        {
            get
            {
                return WizardProgressBar;
            }
        }

        async void NextButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // With no Wizard set, the button does nothing.
            if(Wizard != null)
            {
                await Wizard.NextAsync(this);
            }

		}
	}
}
