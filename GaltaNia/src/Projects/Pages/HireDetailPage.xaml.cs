/*
 * Shows a hired order. Bind fetches the order with its estimate through the order service, adds
 * the detail sections and then an action view below them. The page also listens on
 * MessagingCenter: a ReviewPro message rebinds it so the new review state shows, and a
 * CancelWizard message marks it cancelled, notifies listeners and pops it. SetOpenReview sets a
 * one-shot flag that the next Bind passes to the action view and then clears.
 */
using System;
using System.Threading.Tasks;
using GaltaNia.Jobs.Cancel;
using GaltaNia.Orders;
using GaltaNia.Orders.ViewModel;
using GaltaNia.Projects.Views.Detail;
using GaltaNia.Projects.Views.Estimate;
using GaltaNia.Projects.Views.InHired;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HireDetailPage : ContentPage
    {
        public Guid _OrderId { get; set; }

        private bool _IsLoaded = false;
        public bool IsReviewed { get; set; } = false;
        public bool IsCanceled { get; set; } = false;
        /// <summary>
        /// One-shot request to open the review view; Bind reads it and resets it at the end.
        /// </summary>
        private bool _ShouldOpenReview = false;

        public HireDetailPage(Guid OrderId)
        {
            InitializeComponent();

            _OrderId = OrderId;
            // Both subscriptions are made in the constructor, so they are already active before
            // the first Bind runs.
            MessagingCenter.Subscribe<ReviewPro>(this, "ReviewPro", ReBindFromReviewPro);
            MessagingCenter.Subscribe<CancelWizard>(this, "CancelWizard", OrderCanceled);
        }

        protected async override void OnAppearing()
        {
            if (!_IsLoaded)
            {
                await Bind();
            }
        }

        public async void ReBindFromReviewPro(ReviewPro sender)
        {
            await Bind();
        }

        async Task Bind()
        {
            MainStack.Children.Clear();
            MainStack.IsVisible = true;

            OrderEstimateDetailViewModel OrderDetail = await Registry.Get<IOrderService>().GetCustomerOrderWithEstimate(_OrderId);
            // A rating value on the order means the pro has already been reviewed; this flag is
            // passed to the action view.
            IsReviewed = OrderDetail.EmployeeRating.HasValue;

            AddSections(MainStack, OrderDetail);

            // The action view is added last, below every section, and receives the pending review
            // request along with the review state.
            var actions = new InHiredActionView(OrderDetail.Phone, OrderDetail.EmployeeId, _OrderId, OrderDetail.JobId, _ShouldOpenReview, IsReviewed) { OrderNumber = OrderDetail.OrderNo };
            MainStack.Children.Add(actions);
            if (_ShouldOpenReview)
                actions.OpenReviewView();
            // Resetting after use keeps a later rebind, such as one triggered by a ReviewPro
            // message, from opening the review again.
            _ShouldOpenReview = false;
        }

        /// <summary>
        /// The sections of a hired or done order, in the order they are shown.
        /// </summary>
        internal static void AddSections(StackLayout stack, OrderEstimateDetailViewModel order)
        {
            stack.Children.Add(new HireJobSummaryView(order.JobSummary));
            // The crew profile is added only when the order has an assigned employee, because its
            // view takes the employee id's Value.
            if (order.EmployeeId.HasValue)
                stack.Children.Add(new CrewProfileView(order.ProProfile, order.EmployeeId.Value, order.SubProgramId));
            stack.Children.Add(new HireJobDetailView(order.JobDetail));
            stack.Children.Add(new HireJobAddressView(order.JobAddress));
            stack.Children.Add(new LaborsDetailView(order.LabourDetail));
            stack.Children.Add(new MaterialsView(order.MaterialDetail));
            stack.Children.Add(new EstimateSummary(order.EstimateSummary));
            // Other requirements add a final section only when the order has them.
            if (order.OtherRequirments != null)
                stack.Children.Add(new OtherRequirmentDetailView(order.OtherRequirments));
        }

        /// <summary>
        /// The cancel wizard has cancelled this order: the projects list reloads and the page
        /// closes.
        /// </summary>
        public async void OrderCanceled(CancelWizard sender)
        {
            IsCanceled = true;
            // IsCanceled is set before this message is sent, so listeners that read it from the
            // sender see true.
            MessagingCenter.Send(this, "HireDetailPage");
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Records the request in _ShouldOpenReview; the next Bind opens the review.
        /// </summary>
        public void SetOpenReview()
        {
            _ShouldOpenReview = true;
        }
    }
}
