/*
 * Fourth wizard page of the crew-hiring flow: it validates a project start date and payment type,
 * copies them into the HireCrewModel binding context, then asks the wizard to advance.
 */
using GaltaNia.Common;
using GaltaNia.Orders;
using GaltaNia.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.HireCrew
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step4 : StepPageBase
    {
        public Step4()
        {
            InitializeComponent();
            // Items are the PaymentType enum names as strings, so SelectedItem.ToString() yields
            // one of those names.
            this.PickerPaymentType.ItemsSource = BindPaymentType();
        }

        protected override ProgressBar ProgressBar => this.WizardProgressBar;

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            // Without a wizard the button does nothing: no validation, no alert.
            if (this.Wizard != null)
            {
                HireCrewModel model = this.BindingContext as HireCrewModel;
                List<string> errors = new List<string>();

                // Compares dates only, so today passes and yesterday fails.
                if (Convert.ToDateTime(this.ProjectStartDate.Date) < DateTime.Now.Date)
                {
                    errors.Add(Global.YouAreSelectedPastDate);
                }

                if (this.PickerPaymentType.SelectedItem == null)
                {
                    errors.Add(Global.PaymentTypeIsRequired);
                }

                // All errors go into one alert, one per line, and the page stays put.
                if (errors.Count > 0)
                {
                    await this.DisplayAlert(Global.PleaseCorrectFollowing, String.Join(Environment.NewLine, errors), Global.Ok);
                }
                else
                {
                    // If the binding context is not a HireCrewModel, nothing is stored, but the
                    // wizard still advances.
                    if (model != null)
                    {
                        model.ProjectStartDate = Convert.ToDateTime(this.ProjectStartDate.Date);
                        model.PaymentType = this.PickerPaymentType.SelectedItem.ToString();
                    }

                    await this.Wizard.NextAsync(this);
                }
            }
        }

        public List<string> BindPaymentType()
        {
            return Enum.GetValues(typeof(PaymentType)).Cast<PaymentType>().Select(v => v.ToString()).ToList();
        }
    }
}
