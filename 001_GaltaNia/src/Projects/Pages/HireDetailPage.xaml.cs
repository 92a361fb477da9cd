using System;
using System.Threading.Tasks;
using GaltaNia.Jobs.Cancel;
using GaltaNia.Orders.ViewModel;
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
        private bool _ShouldOpenReview = false;

        public HireDetailPage(Guid OrderId)
        {
            InitializeComponent();

            _OrderId = OrderId;
            // Subscriptions are keyed to this page. A "ReviewPro" message reloads the order
            // through Bind, and a "CancelWizard" message calls OrderCanceled.
            MessagingCenter.Subscribe<ReviewPro>(this, "ReviewPro", ReBindFromReviewPro);
            MessagingCenter.Subscribe<CancelWizard>(this, "CancelWizard", OrderCanceled);
        }

        /// <summary>
        /// The order loads whenever the page appears while _IsLoaded is false.
        /// </summary>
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
            // Clearing first keeps a reload from stacking content on top of the previous bind.
            MainStack.Children.Clear();
            MainStack.IsVisible = true;

            OrderEstimateDetailViewModel OrderDetail = await new OrderService().GetOrderDetail(_OrderId);
        }

        /// <summary>
        /// This only records the request in _ShouldOpenReview. Nothing is opened here.
        /// </summary>
        public void SetOpenReview()
        {
            _ShouldOpenReview = true;
        }
    }
}
