/*
 * Response for a lead services edit, reporting the outcome in Result.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class EditLeadJobServicesResponse : RestResponse
    {
        public bool Result { get; set; }
    }
}
