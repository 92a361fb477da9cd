/*
 * Response whose IsSuccess flag becomes the result of the view update.
 */
using GaltaNia.Api;

namespace GaltaNia.Crews
{
    public class UpdateCrewViewResponse : RestResponse
    {
        public bool IsSuccess { get; set; }
    }
   
}
