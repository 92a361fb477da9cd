/*
 * One note on a lead: free text plus a type string that nothing here restricts.
 */
using System;

namespace GaltaNia.Leads
{
    public class NoteModel
    {
        #region Properties

        public string Description { get; set; }
        public string Type { get; set; }

        #endregion Properties
    }
}
