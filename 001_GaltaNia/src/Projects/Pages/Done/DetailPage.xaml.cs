namespace GaltaNia.Projects.Pages.Done
{
    using System;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using Plugin.Connectivity;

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
        /// Sets the open review.
        /// </summary>
        public void SetOpenReview()
        {
            // Only records the request; nothing in this file reads the flag.
            _ShouldOpenReview = true;
        }
    }
}
