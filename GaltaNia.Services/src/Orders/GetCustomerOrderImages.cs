/*
 * Fetches the images attached to an order by OrderId; the response's Data is an ImageViewModel
 * list with no initialiser, so it can be null.
 */
using GaltaNia.Api;
using GaltaNia.Leads.ViewModel;
using System;
using System.Collections.Generic;

namespace GaltaNia.Orders
{
    public class GetCustomerOrderImagesRequest : RestRequest
    {
        public override string Resource => "api/command/GetCustomerOrderImages";

        public Guid OrderId { get; set; }
    }
    public class GetCustomerOrderImagessResponse : RestResponse
    {
        #region Input Parameters
        public List<ImageViewModel> Data { get; set; }
        #endregion
    }
}
