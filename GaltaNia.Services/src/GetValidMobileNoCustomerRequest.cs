/*
 * Request for GetValidMobileNoCustomer; GetValidMobileNoAsync copies its argument into mobileNo
 * unchanged.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class GetValidMobileNoCustomerRequest : RestRequest
    {
        public override string Resource => "api/command/GetValidMobileNoCustomer";

        public string mobileNo { get; set; }
    }
}
