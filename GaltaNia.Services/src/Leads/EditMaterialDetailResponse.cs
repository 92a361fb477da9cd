/*
 * Response for a lead material edit, reporting the outcome in Result.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class EditMaterialDetailResponse : RestResponse
    {
        public bool Result { get; set; }
    }
}
