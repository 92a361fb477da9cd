/*
 * Request/response pair for adding a note to an order: the request sends an AddOrderNoteModel
 * (order id, note type and free text) to SaveOrderNote and the response returns a Results flag.
 */
using GaltaNia.Api;
using System;

namespace GaltaNia.Orders
{
    public class AddOrderNoteRequest : RestRequest
    {
        #region Ouput Parameters    

        public override string Resource => "api/command/SaveOrderNote";

        public AddOrderNoteModel Model { get; set; }

        #endregion
    }

    public class AddOrderNoteResponse : RestResponse
    {
        #region Ouput Parameters   

        public bool Results { get; set; }

        #endregion
    }

    public class AddOrderNoteModel
    {
        public Guid OrderId { get; set; }
        public string NoteType { get; set; }
        public string Description { get; set; }
    }
}
