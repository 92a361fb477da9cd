/*
 * A tappable tile bound to an in-review model; a tap opens the project detail tabs for an active
 * lead when online, otherwise it shows a cancelled-lead or no-internet alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Projects.Views.InReviews;

namespace GaltaNia.Projects
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReviewView : ContentView
	{
		public Guid LeadId { get; set; }

		/// <summary>
		/// Not set here; callers assign it after construction, and tile_Tapped passes it through to
		/// the detail page.
		/// </summary>
		public Guid OrderId { get; set; }
		InReviewModel _Model = new InReviewModel();
		public ReviewView(InReviewModel model)
		{
			InitializeComponent();
			_Model = model;
			BindingContext = model;
			LeadId = model.LeadId;
			var tap = new TapGestureRecognizer();
			tap.Tapped += tile_Tapped;
			this.GestureRecognizers.Add(tap);
		}

		void tile_Tapped(object sender, EventArgs e)
		{
			if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					if (BindingContext is InReviewModel model)
					{
						// IsActive is read from the current BindingContext, while LeadNo below
						// comes from the model given to the constructor.
						if (model.IsActive)
						{
                            Navigation.PushAsync(new ProjectDetailTabbed(LeadId, OrderId, "Review",_Model.LeadNo));

						}
						else
						{
							Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.LeadWasCancelled,
								GaltaNia.Resources.Global.Ok);
						}
					}

				});
			}
			else
			{
				Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
			}
		}
	}
}
