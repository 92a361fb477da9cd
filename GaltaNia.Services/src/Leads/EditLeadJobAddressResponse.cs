/*
 * Response for a job address edit, reporting the outcome in Result.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class EditLeadJobAddressResponse : RestResponse
    {
        public bool Result { get; set; }
    }
}
