/*
 * Wraps each customer call to the server. Each method builds the request, awaits
 * Registry.ApiService().ExecuteAsync with the matching response type, and reduces the reply to
 * what the caller needs: a flag, a list or save results. The class keeps no state between calls.
 */
using GaltaNia.Crews;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GaltaNia.Customer
{
    public class CustomerService : ICustomerService
    {
        public async Task<bool> UpdateLocation(UpdateLocationModel model)
        {
            var res = await Registry.ApiService().ExecuteAsync<UpdateLocationResponse>(new UpdateLocationRequest() { Model = model });
            // Only the Success flag reaches the caller; any Errors in the reply are not returned.
            return res.Success;
        }

        public async Task<GetValidEmailResponse> GetValidEmailAsync(string email)
        {
            return await Registry.ApiService().ExecuteAsync<GetValidEmailResponse>(new GetValidEmailRequest() { Email = email });
        }

        /// <summary>
        /// A failed call or a reply without data gives an empty list.
        /// </summary>
        public async Task<List<JobRatingModel>> GetCustomerReviews(Guid id)
        {
            var res = await Registry.ApiService().ExecuteAsync<GetCustomerReviewsResponse>(new GetCustomerReviewsRequest() { CustomerId = id });
            return res?.Data ?? new List<JobRatingModel>();
        }

        /// <summary>
        /// The server's errors are kept in the results, so the caller can show them.
        /// </summary>
        public async Task<SaveResults> IssueSubmission(IssueSubmissionModel model)
        {
            var res = await Registry.ApiService().ExecuteAsync<IssueSubmissionResponse>(new IssueSubmissionRequest() { Model = model });
            // A reply without Results still gets a fresh SaveResults, so the reply's errors have
            // somewhere to go.
            var results = res.Results ?? new SaveResults();
            foreach (var error in res.Errors)
            {
                results.Errors.Add(error);
            }
            // Success survives only when the reply lists no errors. For example, Results.IsSuccess
            // true with one entry in Errors ends as false, with that entry copied into
            // results.Errors.
            results.IsSuccess = results.IsSuccess && !res.Errors.Any();
            return results;
        }

        public async Task<bool> GetSurveyForCustomer(Guid subProgramId, SurveyType surveyType)
        {
            var res = await Registry.ApiService().ExecuteAsync<GetSurveyForCustomerResponse>(new GetSurveyForCustomerRequest() { SubProgramId = subProgramId, SurveyType = surveyType });
            return res.Result;
        }
    }
}
