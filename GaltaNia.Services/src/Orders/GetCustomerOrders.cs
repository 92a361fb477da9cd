/*
 * Fetches all orders for a customer through the GetCustomerOrdersV2 command, returning them as
 * LeadOrderCombinationModel items.
 */
using GaltaNia.Api;
using GaltaNia.Leads.ViewModel;
using System;
using System.Collections.Generic;

namespace GaltaNia.Orders
{
    public class GetCustomerOrdersRequest : RestRequest
    {
        public override string Resource => "api/command/GetCustomerOrdersV2";

        public Guid CustomerId { get; set; }
    }

    public class GetCustomerOrdersResponse : RestResponse
    {
        #region Input Parameters
        /// <summary>
        /// Data starts as an empty list, so a freshly constructed response never holds a null
        /// collection.
        /// </summary>
        public GetCustomerOrdersResponse()
        {
            Data = new List<LeadOrderCombinationModel>();
        }
        public ICollection<LeadOrderCombinationModel> Data { get; set; }
        #endregion
    }
}
