/*
 * Request that sends an AddLeadNoteModel in Model to the fixed SaveLeadNote command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class AddLeadNoteRequest : RestRequest
    {
        public override string Resource => $"api/command/SaveLeadNote";
        public AddLeadNoteModel Model { get; set; }
    }
}
