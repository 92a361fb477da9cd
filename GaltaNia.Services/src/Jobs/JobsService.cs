/*
 * Sends job actions (completing, cancelling or adding a note), each through its own request and
 * response pair on the API service, and returns just the reply's IsSuccess flag.
 */
using System.Threading.Tasks;

namespace GaltaNia.Jobs
{
    public class JobsService : IJobsService
    {
        public async Task<bool> CompleteJob(CompleteJobModel model)
        {
            var res = await Registry.ApiService().ExecuteAsync<CompleteJobResponse>(new CompleteJobRequest() { Model = model });
            // No other part of the reply reaches the caller.
            return res.IsSuccess;
        }

        public async Task<bool> CancelJob(CancelJobModel model)
        {
            var res = await Registry.ApiService().ExecuteAsync<CancelJobResponse>(new CancelJobRequest() { Model = model });
            return res.IsSuccess;
        }

        public async Task<bool> AddNote(AddJobNoteModel model)
        {
            var res = await Registry.ApiService().ExecuteAsync<AddJobNoteResponse>(new AddJobNoteRequest() { Model = model });
            return res.IsSuccess;
        }
    }
}
