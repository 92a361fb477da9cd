/*
 * Fetches an order with its estimate by OrderId; unlike GetCustomerOrder, the response's Data is a
 * HireDetailViewModel rather than a CustomerOrder.
 */
using GaltaNia.Api;
using GaltaNia.Leads.ViewModel;
using System;

namespace GaltaNia.Orders
{
    public class GetCustomerOrderWithEstimateRequest : RestRequest
    {
        public override string Resource => "api/command/GetCustomerOrderWithEstimate";

        public Guid OrderId { get; set; }
    }

    public class GetCustomerOrderWithEstimateResponse : RestResponse
    {
        #region Input Parameters

        public HireDetailViewModel Data { get; set; }

        #endregion
    }
}
