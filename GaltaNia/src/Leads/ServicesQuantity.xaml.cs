/*
 * Shows one quantity cell for each selected service of the lead model in the binding context, and
 * gates the wizard's next step on those quantities. Each time the page appears, the cells are
 * rebuilt and each quantity is seeded from the answer to whichever question mentions the service's
 * unit. A service can be removed from the list unless it is the last selected one. Next advances
 * only when every selected quantity is above zero, and a flag stops repeated taps from advancing
 * twice.
 */
using GaltaNia.Controls;
using GaltaNia.Orders;
using GaltaNia.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Leads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesQuantity
    {
        /// <summary>
        /// Cleared in OnAppearing and when validation fails, so after a successful advance it stays
        /// set until the page appears again.
        /// </summary>
        bool _IsTapped = false;
        public ServicesQuantity()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _IsTapped = false;

            var model = BindingContext as SaveLeadModel;
            if (model != null)
            {
                // Clearing first stops repeated appearances from stacking duplicate cells.
                ServicesLayout.Children.Clear();
                foreach (var service in model.ServiceList.Where(c => c.IsSelected))
                {

                    // Overwrites any quantity entered on an earlier visit, because the value is
                    // derived from the answers again on each appearance.
                    service.Quantity = GetQuantityFromAnswers(model, service.Unit);
                    ServicesLayout.Children.Add(new ServiceQuantityCell(service, OnServiceRemoved));
                }
            }
        }

        private void OnServiceRemoved(ServiceQuantityCell cell, ServiceModel data)
        {
            // Counts before deselecting, so the last selected service can never be removed.
            if ((BindingContext as SaveLeadModel).ServiceList.Count(c => c.IsSelected) == 1)
            {
                DisplayAlert(Global.PleaseCorrectFollowing, "Atleast one service is required to post a job.", Global.Ok);
            }
            else
            {
                data.IsSelected = false;
                ServicesLayout.Children.Remove(cell);
            }
        }

        protected override ProgressBar ProgressBar { get { return WizardProgressBar; } }

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                if (Wizard != null)
                {
                    SaveLeadModel model = BindingContext as SaveLeadModel;
                    var errors = new List<string>();
                    foreach (var service in model.ServiceList.Where(c => c.IsSelected))
                    {

                        if (service.Quantity <= 0)
                        {
                            errors.Add(string.Format("{0} " + Global.ValueMustBeGreaterThan0, service.Name));
                        }
                    }

                    if (errors.Count > 0)
                    {
                        _IsTapped = false;
                        await DisplayAlert(Global.PleaseCorrectFollowing, string.Join(Environment.NewLine, errors), Global.Ok);
                    }
                    else
                    {
                        await Wizard.NextAsync(this);
                    }
                }
            }
        }

        private int GetQuantityFromAnswers(SaveLeadModel model, string unit)
        {
            if (!string.IsNullOrEmpty(unit))
            {
                // Takes the first non-empty answer that contains the unit, ignoring case.
                var val = model.Questions.Where(x=> !string.IsNullOrEmpty(x.Answer) && x.Answer.ToLowerInvariant().Contains(unit.ToLowerInvariant())).Select(s => s.Answer).FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(val))
                {
                    // With the answer "3-5 rooms" and the unit "rooms", the text before the first
                    // dash is "3", so the quantity is 3. If that part does not convert to a
                    // positive number, the quantity falls back to 1.
                    var parts = val.Split('-');
                    if (SafeConvert.ToInt(parts[0]) > 0)
                    {
                        return SafeConvert.ToInt(parts[0]);
                    }
                }
            }
            return 1;
        }
    }
}
