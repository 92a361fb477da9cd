/*
 * Request that sends a JobSummaryModel in Model to the fixed EditCustomerLeadJobSummary command
 * path.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using GaltaNia.Leads.ViewModel;

    public class EditJobSummaryRequest : RestRequest
    {
        public JobSummaryModel Model { get; set; }
        public override string Resource => $"api/command/EditCustomerLeadJobSummary";
    }
}
