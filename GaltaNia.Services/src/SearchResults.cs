/*
 * One search hit built from a SubProgram by SearchService; UrduName is left empty when the app
 * language is English.
 */
using System;

namespace GaltaNia
{
    public class SearchResults
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public Guid? ProgramId { get; set; }
        public string UrduName { get; set; }
        public bool ShowQuantityStep { get; set; }
    }
}
