/*
 * Pairs each customer command with its reply type. A request names its server path through
 * Resource and carries its payload as properties, and CustomerService sends it through
 * ExecuteAsync, asking for the matching response.
 */
using GaltaNia.Api;
using GaltaNia.Crews;
using System;
using System.Collections.Generic;

namespace GaltaNia.Customer
{
    public class UpdateLocationRequest : RestRequest
    {
        public override string Resource => "api/command/UpdateCustomerLocation";
        public UpdateLocationModel Model { get; set; }
    }

    public class UpdateLocationResponse : RestResponse
    {
        public bool Success { get; set; }
    }

    public class GetCustomerReviewsRequest : RestRequest
    {
        public override string Resource => "api/command/GetCustomerReviews";
        /// <summary>
        /// A non-nullable Guid, so an id left unset is sent as Guid.Empty.
        /// </summary>
        public Guid CustomerId { get; set; }
    }

    public class GetCustomerReviewsResponse : RestResponse
    {
        public List<JobRatingModel> Data { get; set; }
    }

    public class IssueSubmissionRequest : RestRequest
    {
        public override string Resource => "api/command/IssueSubmission";
        public IssueSubmissionModel Model { get; set; }
    }

    public class IssueSubmissionResponse : RestResponse
    {
        public SaveResults Results { get; set; }
    }

    public class GetSurveyForCustomerRequest : RestRequest
    {
        public override string Resource => "api/command/GetSurveyForCustomer";
        public Guid SubProgramId { get; set; }
        public SurveyType SurveyType { get; set; }
    }

    public class GetSurveyForCustomerResponse : RestResponse
    {
        /// <summary>
        /// Result is a plain bool, so a reply without it reads as false, the same as no survey.
        /// </summary>
        public bool Result { get; set; }
    }
}
