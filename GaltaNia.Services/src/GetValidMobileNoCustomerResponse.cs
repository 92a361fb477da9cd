/*
 * Reply to GetValidMobileNoCustomer, returned whole to callers of GetValidMobileNoAsync.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class GetValidMobileNoCustomerResponse : RestResponse
    {
        public bool IsValid { get; set; }
    }
}
