using System;
using GaltaNia.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Leads
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Step1 : StepPageBase
	{
		public Step1()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Hands the page's own progress bar to the base class.
		/// </summary>
		protected override ProgressBar ProgressBar => WizardProgressBar;

		private async void NextButton_Clicked(object sender, EventArgs e)
		{
			// With no wizard attached, the click does nothing.
			if (Wizard != null)
			{
				// The description is copied only when the binding context is a SaveLeadModel, and
				// the wizard still advances otherwise.
				if (BindingContext is SaveLeadModel model)
				{
					model.MaterialDescription = MaterialDescription.Text;
				}

				await Wizard.NextAsync(this);
			}
		}
	}
}
