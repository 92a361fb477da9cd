/*
 * Shows the action buttons for a hired job: complete, cancel, message, report, mark location, call
 * and review. Each action except calling first checks and sets the shared _IsTapped flag, so a
 * second tap is ignored while a wizard or page is opening. The flag is cleared when that launch or
 * navigation task finishes, whether it succeeded or failed. Review state comes in through the
 * constructor and is updated by the review page's Reviewed event.
 */
using System;
using GaltaNia.Customer;
using GaltaNia.Resources;
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InHiredActionView : ContentView
    {
        /// <summary>
        /// Guards against double taps; shared by every action except calling.
        /// </summary>
        bool _IsTapped;
        public string PhoneNumber { get; set; }
        public Guid? _EmployeeId { get; set; }
        public Guid _OrderId { get; set; }
        public Guid _JobId { get; set; }
        public bool IsReviewTapped { get; set; }
        public bool IsReviewed { get; set; }
        /// <summary>
        /// Not set by the constructor, so callers must assign it before the message page is opened,
        /// or the title shows no number.
        /// </summary>
        public string OrderNumber { get; set; }

        public InHiredActionView(string Phone, Guid? EmployeeId, Guid OrderId, Guid JobId, bool reviewTapped , bool isReviewed)
        {
            InitializeComponent();
            this.IsReviewTapped = reviewTapped;
            this.IsReviewed = isReviewed;
            // An empty Guid is stored as null, so OpenReview's HasValue check skips review for it.
            _EmployeeId = EmployeeId == Guid.Empty ? null : EmployeeId;
            _OrderId = OrderId;
            PhoneNumber = Phone;
            _JobId = JobId;
            this.Call.Clicked += Call_Clicked;
            this.SMS.Clicked += Sms_Clicked;
            this.Complete.Clicked += Complete_Clicked;
            this.Cancel.Clicked += Cancel_Clicked;
            this.Report.Clicked += Report_Clicked;
            this.MarkLoc.Clicked += MarkLoc_Clicked;
            // Only a null argument disables these buttons; an empty Guid leaves them enabled.
            if (EmployeeId == null)
            {
                Complete.IsEnabled = false;
                Call.IsEnabled = false;
            }
        }

        void Complete_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                // IsCompleted is also true for faulted or cancelled tasks, so the flag resets in
                // every case.
                new Jobs.Complete.CompleteWizard(Navigation, _JobId).LaunchAsync(true).ContinueWith((x) => { if (x.IsCompleted) _IsTapped = false; });
            }
        }
        async System.Threading.Tasks.Task OpenReview()
        {
            if (_EmployeeId.HasValue && !_IsTapped)
            {
                _IsTapped = true;
                this.IsReviewTapped = true;
                var t = new Projects.Pages.ReviewPro(_JobId, (Guid)_EmployeeId);
                t.Reviewed += OnReviewed;
                // PushModalAsync finishes once the page is pushed, so the flag clears while the
                // review page is still open.
                await Navigation.PushModalAsync(new NavigationPage(t)).ContinueWith((x) => { if (x.IsCompleted) _IsTapped = false; });

            }
        }

        void Cancel_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                new Jobs.Cancel.CancelWizard(Navigation, _OrderId).LaunchAsync(true).ContinueWith((x) => { if (x.IsCompleted) _IsTapped = false; });

            }
        }

        /// <summary>
        /// Raised by ReviewPro; marks the job reviewed so later OpenReviewView calls do nothing.
        /// </summary>
        void OnReviewed(object sender, EventArgs e)
        {
            IsReviewed = true;
        }

        async public void OpenReviewView()
        {
            if (!this.IsReviewed)
            {
                await OpenReview();
            }
        }
        /// <summary>
        /// Not guarded by _IsTapped, so repeated taps each try to dial.
        /// </summary>
        public void Call_Clicked(object sender, EventArgs args)
        {
            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            if (phoneDialer.CanMakePhoneCall)
                phoneDialer.MakePhoneCall(PhoneNumber, null);
            else
            {
                // The alert is not awaited, so this handler returns immediately.
                Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.InvalidAction, GaltaNia.Resources.Global.YouCannotCallThereIsProblemWithDevice, Global.Ok);
            }
        }
        void Sms_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                // Guid.Empty is passed as the first id, so the note is tied to the order only.
                Navigation.PushAsync(new Projects.Pages.Chatbox.Note(Guid.Empty, _OrderId, false)
                {

                    Title = string.Format(GaltaNia.Resources.Global.OrderNo + "{0}", OrderNumber)
                }).ContinueWith((x) => { if (x.IsCompleted) _IsTapped = false; });
            }
        }

        async void MarkLoc_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                await ShareLocation();
            }
        }

        /// <summary>
        /// Opens the report-a-problem wizard for this order, offering the customer issues the
        /// server lists.
        /// </summary>
        async void Report_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                // Loads the issue list under the key "CustomerIssues" before the wizard opens.
                var issues = await Registry.Get<IMobileService>().GetValueType("CustomerIssues");
                await new ReportProblem(Navigation, new IssueSubmissionModel { OrderId = _OrderId, CustomerIssues = issues }).LaunchAsync(true);
                // The flag is reset only after the wizard task completes.
                _IsTapped = false;
            }
        }

        async System.Threading.Tasks.Task ShareLocation()
        {
            // Clears the flag set by MarkLoc_Clicked once the push finishes.
            await Navigation.PushModalAsync(new NavigationPage(new Pages.MarkLocation(_OrderId, null))).ContinueWith((x) => { if (x.IsCompleted) _IsTapped = false; });
        }

    }
}
