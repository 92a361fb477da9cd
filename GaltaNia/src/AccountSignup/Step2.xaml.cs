using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media.Abstractions;

namespace GaltaNia.AccountSignup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Step2 : GaltaNia.Common.StepPageBase
	{
		/// <summary>
		/// Flag cleared in OnAppearing, so it only covers taps made since the page was last shown.
		/// </summary>
		public bool _IsTapped;

		public Step2()
		{
			InitializeComponent();
			// Only iOS builds get the localized sign-up title.
			if (Device.RuntimePlatform == "iOS")
            {
                this.Title = GaltaNia.Resources.Global.SignUp;
            }
		}

		/// <summary>
		/// Gives the base class the WizardProgressBar declared in the page's XAML.
		/// </summary>
		protected override ProgressBar ProgressBar 
		{ 
			get { return this.WizardProgressBar; }	
		}		

		protected override void OnAppearing()
		{
			base.OnAppearing();
			_IsTapped = false;
		}
		async void NextButton_Clicked(object sender, EventArgs e)
		{
		}
	}
}
