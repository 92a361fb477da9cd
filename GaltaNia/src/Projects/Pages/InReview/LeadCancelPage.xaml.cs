/*
 * Cancels a lead: the user picks a reason, may add a description and confirms, then the lead
 * service from Registry receives the request; success shows a toast and pops the page, failure
 * shows an error alert.
 */
using GaltaNia.Resources;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace GaltaNia.Projects.Pages.InReview
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeadCancelPage : ContentPage
    {
        /// <summary>
        /// Set once by the constructor and sent as the lead id of the cancel request.
        /// </summary>
        public Guid _LeadId { get; set; }
        public LeadCancelPage(Guid LeadId)
        {
            InitializeComponent();

            CancelReasonPicker.ItemsSource = new List<string>() { Global.NotInterested, Global.PostedByMistake, Global.Other };
            _LeadId = LeadId;
           
            // Preselecting the first reason means SelectedItem is set when OnSave calls ToString
            // on it.
            CancelReasonPicker.SelectedIndex = 0;


        }

        async void OnSave(object sender, EventArgs e)
        {
            var answer = await DisplayAlert(Global.Cancel, Global.SureCancelLead, Global.Ok, Global.Cancel);
            if (answer)
            {
                await Task.Delay(200);
                // The reason is sent as its displayed, localized Global text rather than an index.
                var response = await Registry.Get<Leads.ILeadService>().CancelLead(new Leads.CancelLeadModel { LeadId = _LeadId, CancelReason = CancelReasonPicker.SelectedItem.ToString(), CancelDescription = CancelDescription.Text });
                if (response)
                {
                   this.ToastSuccess(Global.LeadCanceledSucesfully);
                   // Only a cancelled lead leaves the page; a refusal shows an error and stays.
                   await Navigation.PopAsync();
                }

                else
                {
                    await DisplayAlert("Error", Global.ErrorTryAgain, "ok");
                }
            }

        }

    }
}
