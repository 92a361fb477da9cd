using System;

namespace GaltaNia
{
    /// <summary>
    /// Area of a city; CityId null leaves the area unattached to any city.
    /// </summary>
    public class Area : DomainObject
    {


        public string Name { get; set; }
        public Guid? CityId { get; set; }
        /// <summary>
        /// Shown under the name in the area search, which also matches on it.
        /// </summary>
        public string Description { get; set; }

    }
}
