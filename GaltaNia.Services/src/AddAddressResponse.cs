/*
 * Reply to AddCustomerAddress; SaveAddressAsync reads Results.IsAdd and Results.Id from it.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class AddAddressResponse : RestResponse
    {
        public SaveResults Results { get; set; } 
    }
}
