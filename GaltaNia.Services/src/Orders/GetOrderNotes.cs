/*
 * Fetches an order's notes by OrderId through GetCustomerOrderNotes; the response's Data is a
 * NoteModel collection.
 */
using GaltaNia.Api;
using GaltaNia.Notes;
using System;
using System.Collections.Generic;

namespace GaltaNia.Orders
{
    public class GetOrderNotesRequest : RestRequest
    {
        public Guid OrderId { get; set; }
        public override string Resource => "api/command/GetCustomerOrderNotes";
    }

    public class GetOrderNotesResponse : RestResponse
    {
        #region Input Parameters
        /// <summary>
        /// Data starts as an empty, non-null list.
        /// </summary>
        public GetOrderNotesResponse()
        {
            Data = new List<NoteModel>();
        }
        public ICollection<NoteModel> Data { get; set; }
        #endregion
    }
}
