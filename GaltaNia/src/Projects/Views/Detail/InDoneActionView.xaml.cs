/*
 * Shows the actions for a finished order: chatting about it, reporting a problem and reviewing the
 * worker. The three tap handlers share _IsTapped, so only one of them can open a page at a time,
 * and each clears the flag when its push or wizard task ends. IsReviewed starts from the
 * constructor and turns true when the review page raises Reviewed, after which OpenReviewView does
 * nothing.
 */
using GaltaNia.Customer;
using GaltaNia.Projects.Pages;
using GaltaNia.Projects.Pages.Chatbox;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InDoneActionView : ContentView
    {
        public Guid _EmployeeId { get; set; }
        public Guid _OrderId { get; set; }
        public Guid _JobId { get; set; }
        /// <summary>
        /// Shared by all three actions and true while one of them is opening its page.
        /// </summary>
        private bool _IsTapped = false;
        public bool IsReviewTapped { get; set; }
        public bool IsReviewed { get; set; }
        public string OrderNumber { get; set; }

        public InDoneActionView(Guid EmployeeId, Guid OrderId, Guid JobId, bool reviewTapped, bool isReviewed)
        {
            InitializeComponent();
            IsReviewed = isReviewed;
            _EmployeeId = EmployeeId;
            _OrderId = OrderId;
            _JobId = JobId;
            ReviewProClicked.Clicked += ReviewProClicked_Clicked;
            Report.Clicked += Report_Clicked;
            SMS.Clicked += Sms_Clicked;
        }

        private void Sms_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                // ContinueWith clears the flag once the push finishes, not when the chat page is
                // closed; IsCompleted is also true for faulted or cancelled tasks. A null
                // OrderNumber formats as an empty string, so the title is just the prefix.
                _ = Navigation.PushAsync(new Pages.Chatbox.Note(Guid.Empty, _OrderId, false) { Title = string.Format(GaltaNia.Resources.Global.OrderNo + "{0}", OrderNumber) })
                            .ContinueWith(x => { if (x.IsCompleted) _IsTapped = false; });
            }
        }

        /// <summary>
        /// Opens the report-a-problem wizard for this order, offering the customer issues the
        /// server lists.
        /// </summary>
        private async void Report_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                var issues = await Registry.Get<IMobileService>().GetValueType("CustomerIssues");
                await new ReportProblem(Navigation, new IssueSubmissionModel { OrderId = _OrderId, CustomerIssues = issues }).LaunchAsync(true);
                // The flag is cleared only after both the issue fetch and the wizard's LaunchAsync
                // have finished.
                _IsTapped = false;
            }
        }

        private async void ReviewProClicked_Clicked(object sender, EventArgs e)
        {
            await OpenReview();
        }

        private async Task OpenReview()
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                var reviewPro = new ReviewPro(_JobId, _EmployeeId);
                // Subscribing before the push is what lets a finished review set IsReviewed.
                reviewPro.Reviewed += OnReviewed;

                await Navigation.PushModalAsync(new NavigationPage(reviewPro))
                     .ContinueWith(x => { if (x.IsCompleted) _IsTapped = false; });
            }
        }

        private void OnReviewed(object sender, EventArgs e)
        {
            IsReviewed = true;
        }

        /// <summary>
        /// Lets a caller open the review without a tap. It is skipped once IsReviewed is true and
        /// still goes through the _IsTapped guard.
        /// </summary>
        public async void OpenReviewView()
        {
            if (!IsReviewed)
            {
                await OpenReview();
            }
        }
    }
}
