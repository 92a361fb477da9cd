/*
 * Customer phone record from the login response, stored and matched by Id.
 */
using System;

namespace GaltaNia.Identity
{
    public class Phone : DomainObject
    {
        public string PhoneNumber { get; set; }

        public bool IsPrimary { get; set; }

        public string PhoneType { get; set; }

        public Guid? CustomerId { get; set; }
    }
}
