using GaltaNia.Common;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GaltaNia.Leads.Cancel
{
    /// <summary>
    /// Cancel-order wizard: reason, comment, then confirmation; every step edits the same
    /// CancelLeadModel.
    /// </summary>
    public class LeadCancelWizard : Wizard<CancelLeadModel>
    {
        protected override string Title { get { return GaltaNia.Resources.Global.CancelOrder; } }

        protected readonly CancelLeadModel _Model = new CancelLeadModel();
        /// <summary>
        /// The lead id is stored on the model before any page is built, so each step sees it.
        /// </summary>
        public LeadCancelWizard(INavigation navigation, Guid LeadId) : base(navigation)
        {
            _Model.LeadId = LeadId;
        }

        protected override CancelLeadModel Model
        {
            get { return _Model; }
        }

        /// <summary>
        /// Pages are yielded in the order the user sees them. PropertyName strings must match
        /// CancelLeadModel property names, because they are binding paths and are not checked at
        /// compile time.
        /// </summary>
        protected override IEnumerable<IWizardPage> RegisterPages()
        {
            yield return new RadioButtonListPage
            {
                Question = GaltaNia.Resources.Global.WhatIsAReasonOfCancel,
                PropertyName = "CancelReason",
                DataSource = CancelLeadModel.CancelReasons,
                IsQuestionRequired = true,
                Title = "Cancel"
            };
            yield return new EditorPage
            {
                Question = GaltaNia.Resources.Global.AdditionalInformationYouWantToShare,
                PropertyName = "CancelDescription",
                IsRequired = true,
                Title = "Cancel"
            };
            yield return new FinishPage
            {
                Finished = FinishButtonClickedAsync,
                ThankYou = "Order Cancelled"
            };
        }

        /// <summary>
        /// The lead is cancelled on the server first, and subscribers are told only when that
        /// succeeded. The message goes out before FinishAsync runs, so they are told even if
        /// finishing then fails; sender is expected to be a Page, otherwise a null is passed on.
        /// </summary>
        async void FinishButtonClickedAsync(object sender, EventArgs e)
        {
            var ParentPage = sender as Page;
            if (await Registry.Get<ILeadService>().CancelLead(_Model))
                MessagingCenter.Send(this, "LeadCancelPage");
            else
                await Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.ErrorTryAgain, GaltaNia.Resources.Global.Ok);
            await FinishAsync(ParentPage);
        }
    }
}
