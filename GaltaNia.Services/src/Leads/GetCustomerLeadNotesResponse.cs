/*
 * Holds a lead's notes as Notes.NoteModel items; the constructor starts Data as an empty List so
 * it is not null before being filled.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using GaltaNia.Notes;
    using System.Collections.Generic;

    public class GetCustomerLeadNotesResponse : RestResponse
    {
        public GetCustomerLeadNotesResponse()
        {
            Data = new List<Notes.NoteModel>();
        }
        public ICollection<Notes.NoteModel> Data { get; set; }
    }
}
