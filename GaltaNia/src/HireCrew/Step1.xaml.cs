/*
 * First page of a hire-crew wizard. It collects a material amount and description, copies them
 * into a HireCrewModel binding context when Next is pressed, and hands control to Wizard to
 * advance or cancel. Without a Wizard, both actions do nothing.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GaltaNia.Common;
using Plugin.Messaging;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using GaltaNia.Orders;
using Xamarin.Auth;
using Newtonsoft.Json;
using GaltaNia.Data;
using Badge.Plugin;
using GaltaNia.Resources;
using Acr.UserDialogs;

namespace GaltaNia.HireCrew
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step1 : StepPageBase
    {
        public Step1()
        {
            InitializeComponent();
            MaterialAmount.Keyboard = Keyboard.Numeric;
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		protected override ProgressBar ProgressBar => WizardProgressBar;

		async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (Wizard != null)
            {
                if (BindingContext is HireCrewModel model)
                {
                    // Empty or unparseable text becomes 0, so "abc" stores 0 while "12.5" stores
                    // 12.5. Parsing follows the current culture.
                    model.MaterialAmount = double.TryParse(MaterialAmount.Text, out double amount) ? amount : 0;
                    model.MaterialDescription = MaterialDescription.Text;
                }

                // Advances even when the binding context is not a HireCrewModel, in which case
                // nothing is copied.
                await Wizard.NextAsync(this);
            }
        }

        public void Cancel_Clicked()
        {
            if (Wizard != null)
            {
                Wizard.Cancel(this);
            }
        }


    }
}
