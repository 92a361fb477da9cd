/*
 * Response whose IsSuccess flag decides whether the review call reports success.
 */
using GaltaNia.Api;

namespace GaltaNia.Crews
{
    public class ReviewCrewResponse : RestResponse
    {
        public bool IsSuccess { get; set; }
    }
   
}
