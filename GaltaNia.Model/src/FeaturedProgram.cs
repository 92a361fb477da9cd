/*
 * A featured program with a sort order, Urdu name and description, and its sub-program ids held as
 * one string.
 */
namespace GaltaNia
{
    public class FeaturedProgram:DomainObject
    {
        public string Name { get; set; }

        public int? SortingOrder { get; set; }

        public string SubProgramIds { get; set; }

        public string UrduName { get; set; }

        public string UrduDescription { get; set; }
    }
}
