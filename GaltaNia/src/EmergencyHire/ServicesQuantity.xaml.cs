/*
 * Shows one quantity cell for each selected service of the bound order and lets the user deselect
 * services, but never the last selected one. Tapping Next checks that every selected service has a
 * quantity above zero before the wizard moves on. The page rebuilds its cells each time it
 * appears. When the order has no crew model, the back action is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaltaNia.Common;
using GaltaNia.Orders;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.EmergencyHire
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesQuantity : StepPageBase
    {
        public ServicesQuantity()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Wizard.Back is called before the pop only when the order has no crew model; otherwise
        /// only the page is popped.
        /// </summary>
        async void OnWizardBackSkip()
        {
            var data = BindingContext as SaveOrderModel;
            if (data != null && data.CrewModel == null)
            {
                Wizard.Back(this);
            }
            await Navigation.PopAsync();
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();
            var data = BindingContext as SaveOrderModel;
            if (data != null)
            {
                // OnAppearing runs each time the page is shown, so clearing first keeps cells from
                // being added twice when the user returns to this step.
                ServicesLayout.Children.Clear();
                if (data.CrewModel == null)
                {
                    this.CustomBackButtonAction = OnWizardBackSkip;
                }
                foreach (var serviceModel in data.ServiceList.Where(c => c.IsSelected))
                {
                    // Only a true order flag is copied, so a false one leaves each service's own
                    // setting unchanged.
                    if (data.ShowQuantityStep)
                    {
                        serviceModel.ShowQuantityStep = data.ShowQuantityStep;
                    }
                    var cell = new Controls.ServiceQuantityCell(serviceModel, OnServiceRemoved);
                    ServicesLayout.Children.Add(cell);
                }
            }
        }

        void OnServiceRemoved(Controls.ServiceQuantityCell cell, ServiceModel data)
        {
            // If exactly one service is selected, removal is refused and nothing changes; with two
            // selected, one is removed and one stays.
            if ((BindingContext as SaveOrderModel).ServiceList.Count(c => c.IsSelected) == 1)
            {
                DisplayAlert(Global.PleaseCorrectFollowing, "Atleast one service is required to post a job.", Global.Ok);
            }
            else
            {
                // A deselected service is left out of the Next check and out of the cells rebuilt
                // on the next appearance.
                data.IsSelected = false;
                ServicesLayout.Children.Remove(cell);
            }

        }

        protected override ProgressBar ProgressBar => WizardProgressBar;

        async void NextButton_Clicked(object sender, EventArgs e)
        {
            // Without a wizard, the tap does nothing.
            if (Wizard != null)
            {
                SaveOrderModel data = (BindingContext as SaveOrderModel);
                List<string> errors = new List<string>();
                foreach (var service in data.ServiceList.Where(c => c.IsSelected))
                {
                    // Each service with a zero or negative quantity adds one error, so two bad
                    // services give two lines in one alert.
                    if (service.Quantity <= 0)
                    {
                        errors.Add(string.Format("{0} " + Global.ValueMustBeGreaterThan0, service.Name));
                    }
                }
                if (errors.Count > 0)
                {
                    await DisplayAlert(Global.PleaseCorrectFollowing, string.Join(Environment.NewLine, errors), Global.Ok);
                }
                else
                {
                    await Wizard.NextAsync(this);
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
    }
}
