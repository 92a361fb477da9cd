/*
 * Wizard step that collects a project start date and a time-of-day slot, then asks the crew
 * service for crews matching the selected services and address. The constructor fills the radio
 * list with localized names whose values are fixed English strings, and CheckTimeFrameSelection
 * matches those strings against the current clock. NextButton_Clicked validates the slot, then
 * BindCrewsAsync writes date, slot and crews into the SaveOrderModel held as BindingContext. When
 * crews come back they are broadcast under "BindCrewList" and the wizard advances; when Crews is
 * null the page skips ahead instead, with _IsTapped keeping that skip to one run per visit.
 */
using Acr.UserDialogs;
using GaltaNia.Common;
using GaltaNia.Controls;
using GaltaNia.Crews;
using GaltaNia.Orders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.EmergencyHire
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateTimePrefrences : StepPageBase
    {
        #region "Member Variables"
        /// <summary>
        /// Set before the skip in NextButton_Clicked and cleared in OnAppearing and
        /// OnBackButtonPressed, so the skip can run again only after the page is shown again.
        /// </summary>
        private bool _IsTapped;
        #endregion

        #region "Constructors"
        /// <summary>
        /// Initializes a new instance of the DateTimePreferences class.
        /// </summary>
        public DateTimePrefrences()
        {
            InitializeComponent();     
          
            // Each Value must equal a case label in CheckTimeFrameSelection exactly; a Value with
            // no matching label falls to the default case and always passes.
            TimeRadioButtons.DataSource = new[] { new DropDownItem() { Name = GaltaNia.Resources.Global.EarlyMorning, Value = "Early Morning (before 9am)" },
                                                  new DropDownItem() { Name = GaltaNia.Resources.Global.Morning , Value = "Morning (9am - 12pm)" },
                                                  new DropDownItem() { Name = GaltaNia.Resources.Global.Afternoon , Value = "Afternoon (12pm - 3pm)" },
                                                  new DropDownItem() { Name = GaltaNia.Resources.Global.LateAfternoon , Value = "Late Afternoon (3pm - 6pm)" },
                                                  new DropDownItem() { Name = GaltaNia.Resources.Global.Evening , Value = "Evening (after 6pm)" } };
            // Because the picker cannot go below today, CheckTimeFrameSelection only needs to
            // check times for the date equal to today.
            ProjectStartDate.MinimumDate = DateTime.Now.Date;
            // Shows today's date in dd/MM/yyyy until the user picks another date.
            var currentDateText = DateTime.Now.Date.Date.ToString("dd/MM/yyyy");
            DateLabel.Text = currentDateText;
            CalenderClicked.Tapped += CalenderClicked_Tapped;
            ProjectStartDate.DateSelected += ProjectStartDate_DateSelected;
        }
        #endregion

        #region "Event Handlers"
        private void ProjectStartDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            var selectedDateText = ProjectStartDate.Date.Date.ToString("dd/MM/yyyy");
            DateLabel.Text = selectedDateText;
        }

        private void CalenderClicked_Tapped(object sender, EventArgs e)
        {
            // Focusing the picker opens its date dialog, so the tap area acts as the calendar
            // button.
            ProjectStartDate.Focus();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clearing the flag on each appearance lets the skip path run again after returning to
            // this step.
            _IsTapped = false;
        }

        /// <summary>
        /// Get Payment type.
        /// </summary>
        /// <returns></returns>
        public List<string> BindPaymentType()
        {
            // Returns the PaymentType names in the order the enum declares them.
            return Enum.GetValues(typeof(PaymentType)).Cast<PaymentType>().Select(v => v.ToString()).ToList();
        }
       
        /// <summary>
        /// Gives the base step page this page's progress bar.
        /// </summary>
        protected override ProgressBar ProgressBar => WizardProgressBar;

        /// <summary>
        /// Next button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            // Disabled during the crew lookup to block repeat taps, then re-enabled after each
            // branch is handled.
            NextButton.IsEnabled = false;
            this.ShowLoading(GaltaNia.Resources.Global.LoadingCrewMembersMessage, MaskType.Black);
            
            if (CheckTimeFrameSelection())
            {
                var result = await BindCrewsAsync();
                if(result != null)
                {
                    this.HideLoading();
                    // A null Crews list takes the skip path instead of showing a crew list.
                    if (result.Crews != null)
                    {
                       // Subscribers registered for List<string>-typed "BindCrewList" messages get
                       // the crews before the wizard moves on.
                       MessagingCenter.Send(result.Crews.ToList(), "BindCrewList");
                       await Wizard.NextAsync(this);
                        NextButton.IsEnabled = true; 
                    }
                    else
                    {
                        if (!_IsTapped)
                        {
                            _IsTapped = true;
                       // Skips ahead through the wizard with arguments 3 and true rather than
                       // moving to the next step.
                       await Wizard.SkipToNextPage(this, 3, true);
                        NextButton.IsEnabled = true; 

                        }
                       
                    }
                }
                else
                {
                    this.ToastFailed(GaltaNia.Resources.Global.NoCrewsAvailable);
                    NextButton.IsEnabled = true;
                }
                // Hides the loader for the branches that did not already hide it.
                this.HideLoading();
            }
            else
            {
                this.HideLoading();
                this.ToastFailed(GaltaNia.Resources.Global.InvalidTime);
                NextButton.IsEnabled = true;
            }
            
        }

        /// <summary>
        /// Get Employees
        /// </summary>
        /// <returns></returns>
        private async Task<SaveOrderModel> BindCrewsAsync()
        {
            var selectedDate = ProjectStartDate.Date.Date;
            var selectedTime = Convert.ToString(TimeRadioButtons.GetValue(RadioButtonList.SelectedValuesProperty));
            IsBusy = true;
            var saveOrderModel = BindingContext as SaveOrderModel;
            // Only the Ids of services the user ticked are sent to the crew lookup.
            var selectedServices = saveOrderModel.ServiceList.Where(c => c.IsSelected).Select(x => x.Id).ToArray();
            // First throws InvalidOperationException if no address entry has a Value equal to
            // SelectedAddress; the matching entry's Name is used as the area.
            var area = saveOrderModel.AddressesList.First(x => Equals(x.Value, saveOrderModel.SelectedAddress)).Name;
            // The crew service is resolved from Registry on each call.
            var employees = await Registry.Get<ICrewService>().GetCrewsByServicesAndArea(selectedServices, area, selectedDate, selectedTime);
            // Date, slot and crews are stored on the shared model so later wizard steps can read
            // them.
            saveOrderModel.ProjectStartDate = ProjectStartDate.Date;
            saveOrderModel.Timeframe = selectedTime;
            saveOrderModel.Crews = employees;
           
            IsBusy = false;
            return saveOrderModel;
        }
        

        /// <summary>
        /// Time Frame Selection
        /// </summary>
        /// <returns></returns>
        private bool CheckTimeFrameSelection()
        {
            // The current time is read once so every slot comparison uses the same moment.
            var date = DateTime.Now;
            var selectedDate = ProjectStartDate.Date.Date;
            var selectedTime = Convert.ToString(TimeRadioButtons.GetValue(RadioButtonList.SelectedValuesProperty));
            //if today's date than time range
            if (ProjectStartDate.Date.Date == DateTime.Now.Date)
            {
                switch (selectedTime)
                {
                    // Each slot stays valid until its end hour: at 10:30 today, Early Morning
                    // fails because 10:30 is after 9:00, while Morning passes because 10:30 is
                    // before 12:00.
                    case "Early Morning (before 9am)":
                        {
                            var goodMorning = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 9, 0, 0);
                            if (date <= goodMorning)
                            {
                                return true;
                            }
                        }
                        break;
                    case "Morning (9am - 12pm)":
                        {
                            var morning = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 12, 0, 0);
                            if (date <= morning)
                            {
                                return true;
                            }
                        }
                        break;
                    case "Afternoon (12pm - 3pm)":
                        {
                            var afternoon = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 15, 0, 0);
                            if (date <= afternoon)
                            {
                                return true;
                            }
                        }
                        break;
                    case "Late Afternoon (3pm - 6pm)":
                        {
                            var lateAfternoon = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 18, 0, 0);
                            if (date <= lateAfternoon)
                            {
                                return true;
                            }
                        }
                        break;
                    // Evening, and any value matching no label, is accepted at any time of day.
                    default:
                        return true;
                }
            }
            else
            {
                return true;
            }
            // Reached only when today's chosen slot has already ended.
            return false;
        }

        /// <summary>
        /// Hardware Back Button
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Resetting here lets the skip path run again once the user comes back to this step.
            _IsTapped = false;
            return base.OnBackButtonPressed();
        }
        #endregion
    }
}
