/*
 * A wizard page whose Next button requires a non-blank other description, shows any errors in a
 * single alert, copies the text into the bound model and then advances the wizard.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GaltaNia.Orders;
using GaltaNia.Common;
using GaltaNia.Resources;

namespace GaltaNia.HireCrew
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Step3 : StepPageBase
	{
		public Step3 ()
		{
			InitializeComponent();
		}

		protected override ProgressBar ProgressBar
		{
			get { return WizardProgressBar; }
		}

		async void NextButton_Clicked(object sender, EventArgs e)
		{
			// With no wizard attached, the click does nothing.
			if (Wizard != null) {
				HireCrewModel model = BindingContext as HireCrewModel;
				List<string> errors = new List<string>();
					
                if (string.IsNullOrWhiteSpace(OtherDescription.Text))
                {
                    errors.Add(Global.OtherDescriptionIsRequired);
                }

				if (errors.Count > 0) {
					await DisplayAlert(Global.PleaseCorrectFollowing, string.Join(Environment.NewLine, errors), Global.Ok);
					// Returning here leaves the model unchanged and keeps this page shown.
					return;
				}

				// If the binding context isn't a HireCrewModel, the text is not stored but the
				// wizard still advances.
				if (model != null)
					model.OtherDescription = OtherDescription.Text;

				await Wizard.NextAsync(this);
			}
		}
	}
}
