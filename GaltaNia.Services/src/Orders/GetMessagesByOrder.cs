/*
 * Fetches message cells through the GetMessagesByOrder command, keyed by the CustomerId the
 * request carries; the response's Data is a MessageCellModel collection.
 */
using GaltaNia.Api;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Notes;
using System;
using System.Collections.Generic;

namespace GaltaNia.Orders
{
    public class GetMessagesByOrderRequest : RestRequest
    {
        public override string Resource => "api/command/GetMessagesByOrder";

        public Guid CustomerId { get; set; }
    }

    public class GetMessagesByOrderResponse : RestResponse
    {
        #region Input Parameters
        /// <summary>
        /// Data begins as an empty list so callers can iterate it right after construction.
        /// </summary>
        public GetMessagesByOrderResponse()
        {
            Data = new List<MessageCellModel>();
        }
        public ICollection<MessageCellModel> Data { get; set; }
        #endregion
    }
}
