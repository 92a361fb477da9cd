using GaltaNia.Common;
using GaltaNia.Resources;
using System;
using Xamarin.Forms;

namespace GaltaNia.EmergencyHire
{
    public class ProjectDescription : EditorPage
    {

        public bool _IsTapped = false;

        private async void OnWizardBackSkip()
        {
            var model = BindingContext as GaltaNia.Orders.SaveOrderModel;

            if (model != null && model.CrewModel == null)
            {
                // With no crew, "get free estimate" skipped the pro's profile and the summary, so
                // this steps back over them to the crew list.
                Wizard.BackSkip(this, 3);
            }
            else
            {
                Wizard.Back(this);
            }
            // The wizard state is moved back before the page is popped, so the two stay in step.
            await Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Resetting the flag lets Next work again after the user comes back to this page.
            _IsTapped = false;
            var model = BindingContext as GaltaNia.Orders.SaveOrderModel;
            // The custom back action is only hooked up when there is no crew model.
            if (model != null && model.CrewModel == null)
            {
                CustomBackButtonAction = OnWizardBackSkip;
            }
        }


        protected override void NextButtonClicked(object sender, EventArgs e)
        {
            // The flag stops a double tap from advancing the wizard twice. It is cleared only in
            // OnAppearing.
            if (!_IsTapped)
            {
                _IsTapped = true;
                if (BindingContext is GaltaNia.Orders.SaveOrderModel)
                {
                    Wizard.NextAsync(this);
                }
            }
        }
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
    }

}
