/*
 * Request/response pair for saving a customer order image: the request posts an AddImageViewModel
 * to SaveCustomerOrderImage and the response returns a Result flag.
 */
using GaltaNia.Api;
using GaltaNia.Leads.ViewModel;

namespace GaltaNia.Orders
{
    public class AddCustomerOrderImageRequest : RestRequest
    {
        public override string Resource => "api/command/SaveCustomerOrderImage";
        public AddImageViewModel Model { get; set; }
    }

    public class AddCustomerOrderImageResponse : RestResponse
    {
        #region Ouput Parameters

        public bool Result { get; set; }

        #endregion
    }
}
