namespace GaltaNia.Projects.Pages.Done
{
    using System;
    using System.Threading.Tasks;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using Plugin.Connectivity;

    using GaltaNia.Orders;
    using GaltaNia.Projects.Views.Detail;
    using GaltaNia.Projects.Views.Estimate;
    using GaltaNia.Projects.Views.InHired;

    /// <summary>
    /// Detail page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPage : ContentPage
    {
        #region Property Declaration

        private bool _ShouldOpenReview;

        public Guid _OrderId { get; set; }

        public string _Type { get; set; }

        public bool IsReviewed { get; set; }

        public bool IsLoaded { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="OrderId"> Order id. </param>
        /// <param name="type"> Type. </param>
        public DetailPage(Guid OrderId, string type)
        {
            InitializeComponent();

            _OrderId = OrderId;

            _Type = type;
        }

        #endregion

        /// <summary>
        /// Raises the appearing event.
        /// </summary>
        protected async override void OnAppearing()
        {
            // IsLoaded is only set after a successful Bind, so an offline visit leaves it false
            // and the next appearance retries the load instead of showing an empty page.
            if (!IsLoaded)
            {
                // The connectivity check runs before each unloaded appearance; while offline the
                // alert repeats every time the page reappears.
                var isConnected = CrossConnectivity.Current.IsConnected;
                if (isConnected)
                {
                    await Bind();
                    // Set after the await so a Bind that throws leaves the page unloaded and
                    // eligible for another attempt.
                    IsLoaded = true;
                }
                else
                {
                    await this.DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
                }
            }
        }

        /// <summary>
        /// Loads the order with its estimate and lays out its sections, then the actions of a done
        /// job, or of a hired one while it is in progress.
        /// </summary>
        public async Task Bind()
        {
            var order = await Registry.Get<IOrderService>().GetCustomerOrderWithEstimate(_OrderId);
            IsReviewed = order.EmployeeRating.HasValue;

            MainStack.Children.Clear();
            HireDetailPage.AddSections(MainStack, order);

            if (_Type == "Done")
            {
                var actions = new InDoneActionView(order.EmployeeId.GetValueOrDefault(), _OrderId, order.JobId, _ShouldOpenReview, IsReviewed) { OrderNumber = order.OrderNo };
                MainStack.Children.Add(actions);
                if (_ShouldOpenReview)
                    actions.OpenReviewView();
            }
            else
            {
                var actions = new InHiredActionView(order.Phone, order.EmployeeId, _OrderId, order.JobId, _ShouldOpenReview, IsReviewed) { OrderNumber = order.OrderNo };
                MainStack.Children.Add(actions);
                if (_ShouldOpenReview)
                    actions.OpenReviewView();
            }
            _ShouldOpenReview = false;
        }

        /// <summary>
        /// Sets the open review: the next Bind opens the review of the job.
        /// </summary>
        public void SetOpenReview()
        {
            _ShouldOpenReview = true;
        }
    }
}
