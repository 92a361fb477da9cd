/*
 * Carries a prepared SaveOrderModel to the SaveOrder command; OrderService.SaveOrder returns the
 * response's Results.IsSuccess as its outcome.
 */
using GaltaNia.Api;
using GaltaNia.Identity;

namespace GaltaNia.Orders
{
    public class SaveOrderRequest : RestRequest
    {

        public override string Resource => "api/command/SaveOrder";
        public SaveOrderModel Model { get; set; }
    }



    public class SaveOrderResponse : RestResponse
    {

        public SaveResults Results { get; set; }


    }
}
