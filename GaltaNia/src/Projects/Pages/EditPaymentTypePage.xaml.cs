/*
 * Lets the user change a job summary's start date and time slot, then saves it through the lead
 * service. The constructor fills the date picker and the five time-slot radio buttons, then
 * preselects the slot already stored on the model. On save, the chosen slot is checked against the
 * current time and the user confirms. The edited model then goes to the service; on success a
 * message is broadcast and the page is popped.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using GaltaNia.Orders;
using GaltaNia.Leads.ViewModel;

namespace GaltaNia.Projects.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditPaymentTypePage : ContentPage
    {
        /// <summary>
        /// The job summary being edited; the same instance passed in is changed and saved, not a
        /// copy.
        /// </summary>
        public JobSummaryModel model { get; set; }
        
        public EditPaymentTypePage(JobSummaryModel jobSummary)
        {
            InitializeComponent();
            ProjectStartDate.Format = "dd/MM/yyyy";
            ProjectStartDate.Date = jobSummary.Date;
            // Dates before today cannot be picked, so only a same-day choice needs the time check
            // in CheckTimeFrameSelection.
            ProjectStartDate.MinimumDate = DateTime.Now.Date;
            model = jobSummary;
            // Name is the localized label shown to the user; Value is a fixed English string
            // stored in model.Timeframe and matched by the switches below. A change to a Value
            // must be made in all three places.
            TimeRadioButtons.DataSource = new[]
                    {
                new DropDownItem { Name = GaltaNia.Resources.Global.EarlyMorning, Value = "Early Morning (before 9am)" },
                new DropDownItem { Name = GaltaNia.Resources.Global.Morning, Value = "Morning (9am - 12pm)" },
                new DropDownItem { Name = GaltaNia.Resources.Global.Afternoon, Value = "Afternoon (12pm - 3pm)" },
                new DropDownItem { Name = GaltaNia.Resources.Global.LateAfternoon, Value = "Late Afternoon (3pm - 6pm)" },
                new DropDownItem { Name = GaltaNia.Resources.Global.Evening, Value = "Evening (after 6pm)" },
            };

            // Runs after DataSource is filled, so the selected value can match one of the items.
            SelectTimeframe();

        }

        /// <summary>
        /// Selects the radio button whose Value equals the stored Timeframe; a null or unmatched
        /// value leaves no button selected.
        /// </summary>
        public void SelectTimeframe()
        {
            switch (model.Timeframe)
            {
                case "Early Morning (before 9am)":
                    TimeRadioButtons.SelectedValue = ("Early Morning (before 9am)");
                    break;
                case "Morning (9am - 12pm)":
                    TimeRadioButtons.SelectedValue = ("Morning (9am - 12pm)");
                    break;
                case "Afternoon (12pm - 3pm)":
                    TimeRadioButtons.SelectedValue = ("Afternoon (12pm - 3pm)");
                    break;
                case "Late Afternoon (3pm - 6pm)":
                    TimeRadioButtons.SelectedValue = ("Late Afternoon (3pm - 6pm)");
                    break;
                case "Evening (after 6pm)":
                    TimeRadioButtons.SelectedValue = ("Evening (after 6pm)");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns one string per PaymentType value, using each enum member's name.
        /// </summary>
        public List<string> BindPaymentType()
        {
            return Enum.GetValues(typeof(PaymentType))
                .Cast<PaymentType>()
                .Select(v => v.ToString())
                .ToList();
        }

        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            if (CheckTimeFrameSelection())
            {
                // Nothing is written to the model unless the user answers Yes.
                if (await DisplayAlert("Save", "Are you sure you would like to save your changes?", "Yes", "No"))
                {
                    model.Date = ProjectStartDate.Date;
                    // The selected Value string, not the localized label, is what gets stored.
                    model.Timeframe = Convert.ToString(TimeRadioButtons.GetValue(GaltaNia.Controls.RadioButtonList.SelectedValuesProperty));
                    model.ModifiedDate = DateTime.Now.ToLocalTime();
  
                    // The edited model is saved to the lead; the detail page reloads and this page
                    // moves back to it.
                    if (await Registry.Get<Leads.ILeadService>().EditJobSummary(model))
                    {
                        // Sent only after a successful save, with the message name as the key
                        // subscribers listen for.
                        MessagingCenter.Send(this, "EditPaymentTypePage");
                        await Navigation.PopAsync();
                    }
                    else
                        await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.SomethingWentWrongCouldSave, GaltaNia.Resources.Global.Ok);
                }
            }
            else
            {
                await DisplayAlert("Attention", "Timeframe not valid! Please select again.", "Ok");
            }
        }

        /// <summary>
        /// Returns false only when the start date is today and the chosen slot has already ended.
        /// For example, at 10:30 today, Early Morning (ends 9:00) fails and Morning (ends 12:00)
        /// passes. Evening, an unmatched value and any later date always pass.
        /// </summary>
        private bool CheckTimeFrameSelection()
        {
            DateTime dt = DateTime.Now;
            DateTime d = ProjectStartDate.Date.Date;
            string t = Convert.ToString(TimeRadioButtons.GetValue(GaltaNia.Controls.RadioButtonList.SelectedValuesProperty));
            // Later dates need no check, because every slot on them is still in the future.
            if (ProjectStartDate.Date.Date == DateTime.Now.Date)
            {
                if (t != null)
                {
                    switch (t)
                    {
                        case "Early Morning (before 9am)":
                            DateTime t1 = new DateTime(d.Year, d.Month, d.Day, 9, 0, 0);
                            if (dt > t1)
                            {
                                return false;
                            }
                            break;
                        case "Morning (9am - 12pm)":
                            DateTime t2 = new DateTime(d.Year, d.Month, d.Day, 12, 0, 0);
                            if (dt > t2)
                            {
                                return false;
                            }
                            break;
                        case "Afternoon (12pm - 3pm)":
                            DateTime t3 = new DateTime(d.Year, d.Month, d.Day, 15, 0, 0);
                            if (dt > t3)
                            {
                                return false;
                            }
                            break;
                        case "Late Afternoon (3pm - 6pm)":
                            DateTime t4 = new DateTime(d.Year, d.Month, d.Day, 18, 0, 0);
                            if (dt > t4)
                            {
                                return false;
                            }
                            break;
                        default:
                            break;
                    }
                }
              return true;
            }
            return true;
        }
    }
}
