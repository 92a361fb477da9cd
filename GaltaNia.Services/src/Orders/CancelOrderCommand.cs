/*
 * Request/response pair for cancelling an order from the app: CancelOrderModel carries the order
 * id, a reason and free text to CancelOrderFromApp, and the response returns SaveResults.
 */
using System;

namespace GaltaNia.Orders
{
    using GaltaNia.Api;

    public class CancelOrderModel : LeadRequirement
    {
        public string CancelReason { get; set; }
        public string Description { get; set; }
        public Guid OrderId { get; set; }

        /// <summary>
        /// Fixed list of reasons for a cancel picker; each Name is its Value with a trailing period
        /// added, and the static array is shared by every caller, so editing an entry changes it
        /// everywhere.
        /// </summary>
        public static DropDownItem[] CancelReasons = {
        new DropDownItem { Name = "Pro not interested.", Value="Pro not interested" },
        new DropDownItem { Name = "Pro bad behavior.", Value="Pro bad behavior" },
        new DropDownItem { Name = "Pro not available.", Value="Pro not available" },
        new DropDownItem { Name = "Price too high.", Value="Price too high" },
        new DropDownItem { Name = "I have emergency.", Value="I have emergency" },
        new DropDownItem { Name = "I am sick.", Value="I am sick" },
        new DropDownItem { Name = "Others.", Value= "Others" }};
    }

    public class CancelOrderRequest : RestRequest
    {
        public override string Resource => "api/command/CancelOrderFromApp";

        public CancelOrderModel Model { get; set; }
    }
    public class CancelOrderResponse : RestResponse
    {
        public SaveResults Results { get; set; }
    }
}
