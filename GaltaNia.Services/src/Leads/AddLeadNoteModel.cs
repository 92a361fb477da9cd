/*
 * Carries the lead id, note type and description for a new lead note.
 */
namespace GaltaNia.Leads
{
    using System;

    public class AddLeadNoteModel
    {
        public Guid LeadId { get; set; }
        public string NoteType { get; set; }
        public string Description { get; set; }
    }
}
