/*
 * Defines the request, payload and response types for three job commands: adding a note,
 * cancelling a job and completing a job. Each request derives from Api.RestRequest, overrides
 * Resource with a fixed endpoint path and carries its payload in Model. Each response derives from
 * Api.RestResponse and adds only IsSuccess.
 */
namespace GaltaNia.Jobs
{
    public class AddJobNoteModel
    {
        public System.Guid JobId { get; set; }
        public string Note { get; set; }
    }

    public class AddJobNoteRequest : Api.RestRequest
    {
        public override string Resource { get { return "api/command/AddJobNote"; } }
        public AddJobNoteModel Model { get; set; }
    }

    public class AddJobNoteResponse : Api.RestResponse
    {
        public bool IsSuccess { get; set; }
    }

    public class CancelJobModel : LeadRequirement
    {
        public string CancelReason { get; set; }
        public string CancelNote { get; set; }

        public System.Guid JobId { get; set; }
        public System.Guid OrderId { get; set; }
        /// <summary>
        /// Choices for a cancel reason. Name ends in a period and Value does not: Name "Price too
        /// high." pairs with Value "Price too high". The array is static, so it is shared by every
        /// CancelJobModel instance.
        /// </summary>
        public static DropDownItem[] CancelReasons = new DropDownItem[] {
            new DropDownItem{ Name="Pro not interested.",Value="Pro not interested" },
            new DropDownItem{ Name="Pro cancelled.",Value="Pro cancelled" },
            new DropDownItem{ Name="Pro bad behavior.",Value="Pro bad behavior" },
            new DropDownItem{ Name="Pro not available.",Value="Pro not available" },
            new DropDownItem{ Name="Price too high.",Value="Price too high" },
            new DropDownItem{ Name="I have emergency.",Value="I have emergency" },
            new DropDownItem{ Name="I am sick.",Value="I am sick" },
            new DropDownItem{ Name="Others.",Value="Others" },
    };
    }

    public class CancelJobRequest : Api.RestRequest
    {
        /// <summary>
        /// The cancel command's endpoint is named JobBusted rather than after the class.
        /// </summary>
        public override string Resource { get { return "api/command/JobBusted"; } }
        public CancelJobModel Model { get; set; }
    }

    public class CancelJobResponse : Api.RestResponse
    {
        public bool IsSuccess { get; set; }
    }

    public class CompleteJobModel : LeadRequirement
    {
        public System.Guid JobId { get; set; }
        public double MaterialCost { get; set; }
        public double LaborCost { get; set; }
        public string MaterialDetails { get; set; }
        public string LaborDetails { get; set; }
        public string Comments { get; set; }
        public System.Guid EmployeeId { get; set; }
        public double EmployeeRating { get; set; }
        public string EmployeeReview { get; set; }
    }

    class CompleteJobRequest : Api.RestRequest
    {
        /// <summary>
        /// This class has no access modifier, so it is internal to its assembly, unlike the other
        /// request types here.
        /// </summary>
        public override string Resource { get { return "api/command/CustomerCompleteJobMobile"; } }
        public CompleteJobModel Model { get; set; }
    }

    public class CompleteJobResponse : Api.RestResponse
    {
        public bool IsSuccess { get; set; }
    }
}
