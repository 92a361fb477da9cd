/*
 * Request for RemoveCustomerAddress; DeleteAddress fills it with the address Id and the owning
 * customer's Id.
 */
using System;
using GaltaNia.Api;

namespace GaltaNia
{
    public class DeleteCustomerAddressRequest : RestRequest
    {
        public override string Resource => "api/command/RemoveCustomerAddress";
        public Guid CustomerId { get; set; }
        public Guid AddressId { get; set; }
    }
}
