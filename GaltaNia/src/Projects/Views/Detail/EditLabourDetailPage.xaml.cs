/*
 * Edits a labor detail record on a Xamarin.Forms page bound to the passed model. On save it checks
 * that the Amount and Desc fields are not empty, shows any failures in one alert, and otherwise
 * sends the model through the lead service and opens the lead's DetailPage.
 */
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Projects.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditLabourDetailPage : ContentPage
    {
        /// <summary>
        /// Held so OnSave sends the same instance the page is bound to.
        /// </summary>
        public LaborDetailModel _Model { get; set; }

        public EditLabourDetailPage(LaborDetailModel model)
        {
            InitializeComponent();
            _Model = model;
            this.BindingContext = _Model;
        }

        private async void OnSave(object sender, EventArgs e)
        {
            var validation = new List<string>();

            // Checks the controls' text, not the model; whitespace-only text passes.
            if (string.IsNullOrEmpty(Amount.Text))
            {
                validation.Add(GaltaNia.Resources.Global.AmountIsRequired);
            }
            if (string.IsNullOrEmpty(Desc.Text))
            {
                validation.Add(GaltaNia.Resources.Global.DescriptionIsRequired);
            }
            // Messages are joined one per line; with both fields empty the alert shows two lines.
            if (validation.Count > 0)
            {
                await this.DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, String.Join(Environment.NewLine, validation), GaltaNia.Resources.Global.Ok);
            }

            if(validation.Count==0)
            {
                ILeadService _LeadService = Registry.Get<ILeadService>();
                try
                {
                    // A false result keeps the user here with no message; on success a new
                    // DetailPage is pushed instead of returning.
                    if (await _LeadService.EditLaborDetail(_Model))
                        await Navigation.PushAsync(new DetailPage(_Model.LeadId));

                }
                catch (Exception ex)
                {

                    // The connection alert is awaited so the user sees it; the exception is
                    // handled here and does not leave this async void handler.
                    await this.DisplayAlert(GaltaNia.Resources.Global.Failed, GaltaNia.Resources.Global.SomethingWentWrongPleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Cancel);
                    // The exception goes only to debug output.
                    System.Diagnostics.Debug.WriteLine(ex);
                }
            }
        }
    }
}
