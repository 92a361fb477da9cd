/*
 * Runs the order cancellation wizard for one order: a reason picked from a radio list, a required
 * free-text description, then a finish page. The editor page binds its text to the shared
 * CancelOrderModel's Description. The finish page's Finished callback submits the model to
 * IOrderService. It then broadcasts a "CancelWizard" message through MessagingCenter and completes
 * the wizard.
 */
using System;
using System.Collections.Generic;
using GaltaNia.Common;
using Xamarin.Forms;
using GaltaNia.Orders;
using GaltaNia.Resources;

namespace GaltaNia.Jobs.Cancel
{
    public class CancelWizard : Wizard<CancelOrderModel>
    {
        private readonly CancelOrderModel _Model = new CancelOrderModel();

        public CancelWizard(INavigation navigation, Guid OrderId) : base(navigation)
        {
            _Model.OrderId = OrderId;
        }

        protected override CancelOrderModel Model
        {
            get { return _Model; }
        }

        protected override string Title
        {
            get { return string.Empty; }
        }

        protected override IEnumerable<IWizardPage> RegisterPages()
        {
            yield return new RadioButtonListPage
            {
                Question = Global.WhatIsAReasonOfCancel,
                PropertyName = "CancelReason",
                DataSource = CancelOrderModel.CancelReasons,
                IsQuestionRequired = true,
                Title = "Cancel Order"
            };

            yield return new EditorPage
            {
                Question = Global.AdditionalInformationYouWantToShare,
                PropertyName = "Description",
                IsRequired = true
            };

            // This FinishPage raises Finished with itself as sender, and the handler below relies
            // on that page to show alerts and to finish.
            yield return new FinishPage()
            {
                Finished = FinishButtonClickedAsync,
                ThankYou = Global.CancelOrder
            };
        }

        private async void FinishButtonClickedAsync(object sender, EventArgs e)
        {
            var page = sender as Page;
            // The order is cancelled on the server first; a failure keeps the wizard open.
            if (!await Registry.Get<IOrderService>().CancelOrder(_Model))
            {
                // The wizard stays on the finish page, so Finish can be pressed again to retry the
                // cancel.
                await page.DisplayAlert(Global.Error, Global.ErrorTryAgain, Global.Ok);
                return;
            }
            // The message is sent only after a successful cancel, so subscribers to "CancelWizard"
            // hear of it before FinishAsync runs.
            MessagingCenter.Send(this, "CancelWizard");
            await FinishAsync(page);
        }
    }
}
