/*
 * Request and response for deleting one order image by id; OrderService.RemoveImage sends it and
 * reads the Result flag.
 */
using GaltaNia.Api;
using System;

namespace GaltaNia.Orders
{
    public class RemoveOrderImageRequest : RestRequest
    {

        public override string Resource => "api/command/RemoveOrderImage";
        public Guid ImageId { get; set; }

    }

    public class RemoveOrderImageResponse : RestResponse
    {
        public bool Result { get; set; }

    }
}
