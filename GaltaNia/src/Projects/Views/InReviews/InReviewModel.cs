/*
 * Carries one project entry under review as plain settable properties, with no logic or
 * validation.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Projects.Views.InReviews
{
   public class InReviewModel
    {
        public string Program { get; set; }
        public string CreatedDate { get; set; }
        public string RequestDate { get; set; }
        public string EstimatedAmount { get; set; }
        public string ProjectDesc { get; set; }
        public ImageSource ProfileImage { get; set; }
        public bool IsActive { get; set; }
        public Guid LeadId { get; set; }
        /// <summary>
        /// Nullable, so an entry can carry no employee id, unlike the non-nullable LeadId.
        /// </summary>
        public Guid? ForEmployeeId { get; set; }
        public string LeadNo { get; set; }
    }
}
