/*
 * Request for the api/command/AddCustomerAddress command, carrying one customer address plus who
 * is saving it; MobileService.SaveAddressAsync fills it from a local Address, an email, a client
 * Id and a nullable Id.
 */
using System;
using GaltaNia.Api;

namespace GaltaNia
{
    public class AddAddressRequest : RestRequest
    {
        public override string Resource => "api/command/AddCustomerAddress";

        public string Email { get; set; }
        /// <summary>
        /// Copied from SaveAddressAsync's Id argument, which is separate from the Address model's
        /// own Id.
        /// </summary>
        public Guid? Id { get; set; }
        public int ClientId { get; set; }
        public string AddressName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string AddressType { get; set; }
        public string UserName { get; set; }
        public string Area { get; set; }
        public string Landmark { get; set; }
    }
}
