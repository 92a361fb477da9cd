/*
 * Sends a problem report with a name, description and priority to the SaveIssue command and hands
 * back the server's save results.
 */
using GaltaNia.Api;
using System.Threading.Tasks;

namespace GaltaNia.IssueTracker
{
    public class IssueModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public IssuePriority Priority { get; set; }
    }

    public class SaveIssueRequest : RestRequest
    {
        public override string Resource => "api/command/SaveIssue";
        public IssueModel Model { get; set; }
    }

    public class SaveIssueResponse : RestResponse
    {
        public SaveResults Results { get; set; }
    }

    public class IssueTrackerService : IIssueTrackerService
    {
        public async Task<SaveResults> Save(IssueModel model)
        {
            var res = await Registry.ApiService().ExecuteAsync<SaveIssueResponse>(new SaveIssueRequest() { Model = model });
            // Unlike CustomerService.IssueSubmission, the reply's Errors are not copied in; a
            // missing Results gives a new SaveResults.
            return res.Results ?? new SaveResults();
        }
    }
}
