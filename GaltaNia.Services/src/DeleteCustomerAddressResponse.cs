/*
 * Reply to RemoveCustomerAddress; DeleteAddress touches the local record only when Result is true.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class DeleteCustomerAddressResponse : RestResponse
    {
        public bool Result { get; set; }
    }
}
