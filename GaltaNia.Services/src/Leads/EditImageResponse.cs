/*
 * Response for a lead image edit, reporting the outcome in Result.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;

    public class EditImageResponse : RestResponse
    {
        public bool Result { get; set; }
    }
}
