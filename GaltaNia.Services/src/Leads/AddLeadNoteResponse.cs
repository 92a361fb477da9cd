/*
 * Response for saving a lead note, exposing a single boolean Results flag.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class AddLeadNoteResponse : RestResponse
    {
        public bool Results { get; set; }
    }
}
