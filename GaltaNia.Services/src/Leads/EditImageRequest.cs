/*
 * Request that sends an ImageViewModel in Model to the fixed EditLeadImage command path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using GaltaNia.Leads.ViewModel;

    public class EditImageRequest : RestRequest
    {
        public override string Resource => $"api/command/EditLeadImage";

        public ImageViewModel Model { get; set; }
    }
}
