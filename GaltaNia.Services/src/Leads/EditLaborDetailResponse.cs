/*
 * Response for a lead labor edit, reporting the outcome in Result.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class EditLaborDetailResponse : RestResponse
    {
        public bool Result { get; set; }
    }
}
