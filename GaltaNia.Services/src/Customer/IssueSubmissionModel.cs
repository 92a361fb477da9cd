using System.Collections.Generic;

namespace GaltaNia.Customer
{
    /// <summary>
    /// Wizard model of a reported problem: the chosen issue and the customer's description.
    /// </summary>
    public class IssueSubmissionModel : IWizardModel
    {
        public System.Guid LeadId { get; set; }
        public System.Guid OrderId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IEnumerable<DropDownItem> CustomerIssues { get; set; }

        public void Prepare()
        {
        }
    }

    public class UpdateLocationModel
    {
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? Accuracy { get; set; }
    }
}
