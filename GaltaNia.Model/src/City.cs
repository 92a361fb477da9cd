/*
 * A named city, ordered by SortingOrder and optionally linked to a state.
 */
using System;

namespace GaltaNia
{
    public class City : DomainObject
    {
        public string Name { get; set; }

        public int SortingOrder { get; set; }

        public Guid? StateId { get; set; }

    }


}
