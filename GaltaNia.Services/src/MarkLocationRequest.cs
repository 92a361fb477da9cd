/*
 * Request for MarkLocation; MobileService.MarkLocation passes its model through unchanged as
 * Model.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class MarkLocationRequest : RestRequest
    {
        public override string Resource => "api/command/MarkLocation";

        public MarkLocationModel Model { get; set; }
       
    }
}
