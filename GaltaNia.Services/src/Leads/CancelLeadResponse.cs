/*
 * Response for cancelling a lead, reporting the outcome through a Success flag.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class CancelLeadResponse : RestResponse
    {
        public bool Success { get; set; }
    }
}
