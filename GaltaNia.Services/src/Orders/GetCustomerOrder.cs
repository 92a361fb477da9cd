/*
 * Fetches one CustomerOrder by OrderId through the GetCustomerOrder command; the response's Data
 * holds the order.
 */
using GaltaNia.Api;
using System;

namespace GaltaNia.Orders
{
    public class GetCustomerOrderRequest : RestRequest
    {
        public override string Resource => "api/command/GetCustomerOrder";

        public Guid OrderId { get; set; }
    }

    public class GetCustomerOrderResponse : RestResponse
    {
        #region Input Parameters
        public CustomerOrder Data { get; set; }
        #endregion
    }
}
