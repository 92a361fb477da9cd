/*
 * Response for creating an order from a lead, reporting the outcome in Success.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class HireCrewThrowEstimateResponse : RestResponse
    {
        public bool Success { get; set; }
    }
}
