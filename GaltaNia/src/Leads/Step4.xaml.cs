/*
 * Wizard step that asks when a lead's project should start and which time of day suits, then moves
 * the wizard on. The constructor loads the time-slot choices; the Next handler copies the chosen
 * date and slot into the bound model before advancing.
 */
using GaltaNia.Common;
using GaltaNia.Controls;
using GaltaNia.Orders;
using GaltaNia.Resources;
using Messier16.Forms.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Leads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step4 : StepPageBase
    {
        public bool IsNextClicked { get; set; }

        public Step4()
        {
            InitializeComponent();
            // Each choice pairs a label from the Global resources with a fixed English time-range
            // string.
            TimeRadioButtons.DataSource = new DropDownItem[]
            {
                new DropDownItem(){ Name = Global.EarlyMorning, Value="Early Morning (before 9am)" },
                new DropDownItem(){ Name = Global.Morning, Value="Morning (9am - 12pm)" },
                new DropDownItem(){ Name = Global.Afternoon, Value="Afternoon (12pm - 3pm)" },
                new DropDownItem(){ Name = Global.LateAfternoon, Value="Late Afternoon (3pm - 6pm)" },
                new DropDownItem(){ Name = Global.Evening, Value="Evening (after 6pm)" }
            };
        }

        protected override void OnAppearing()
        {
            // The flag is cleared every time the page appears, including on a return to this step.
            IsNextClicked = false;
        }

        public List<string> BindPaymentType()
        {
            // Yields one string per value of PaymentType, each being that value's enum name.
            return Enum.GetValues(typeof(PaymentType)).Cast<PaymentType>().Select(v => v.ToString()).ToList();
        }

        protected override ProgressBar ProgressBar => WizardProgressBar;

        async void NextButton_Clicked(object sender, EventArgs e)
        {
            // With any other binding context nothing is copied, but the wizard still advances.
            if (BindingContext is SaveLeadModel model)
            {
                model.ProjectStartDate = ProjectStartDate.Date;
                model.Timeframe = TimeRadioButtons.SelectedValue;
            }
            await Wizard.NextAsync(this);
        }
    }
}
