using System;

namespace GaltaNia.Identity
{
    /// <summary>
    /// Customer address kept locally, matched to server data by Id; the server sends the list as a
    /// JSON string in the login reply.
    /// </summary>
    public class Address : DomainObject
    {
        public string Name { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressType { get; set; }
        public string Area { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string Landmark { get; set; }
        public Guid? CustomerId { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? Accuracy { get; set; }
        public bool IsDefault { get; set; }
        public bool IsPrimaryAddress { get; set; }
        public Guid CountryId { get; set; }
    }
}
