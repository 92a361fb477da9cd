/*
 * Page exposing its label text as Message; on retry it pushes a new Main page when connectivity is
 * reported, otherwise it shows a localized no-internet alert.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NoInternet : ContentPage
	{
		public string Message
		{
			get => MessageLabel.Text;

			set => MessageLabel.Text = value;
		}

		public NoInternet()
		{
			InitializeComponent();
		}

		void RetryButton_Clicked(object sender, EventArgs e)
		{
			if (CrossConnectivity.Current.IsConnected)
			{
				// With an empty navigation stack nothing is pushed, so retrying while connected
				// does nothing.
				if (Navigation.NavigationStack.Count > 0)
					Navigation.PushAsync(new Main());
			}
			else
				DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
		}
	}
}
