/*
 * Carries one marketplace project entry as plain settable properties with no logic or validation.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Projects.Views.InMarketplace
{
    public class InMarketplaceModel
    {
        public string Program { get; set; }
        public string CreatedDate { get; set; }
        public string RequestDate { get; set; }
        public string EstimatedAmount { get; set; }
        public string ProjectDesc { get; set; }
        public string NoOfViews { get; set; }
        public string NoOfEstimates { get; set; }
        /// <summary>
        /// Only the two identifiers are typed as Guid; dates, amounts and counts are kept as
        /// strings.
        /// </summary>
        public Guid LeadId { get; set; }
        public Guid OrderId { get; set; }
        public string LeadNo { get; set; }

    }
}
