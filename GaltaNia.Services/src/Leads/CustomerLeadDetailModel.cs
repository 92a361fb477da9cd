/*
 * Holds the full detail of one customer lead: creation and start dates, amounts and payment type,
 * address and map location, employee and business data, rating and review count, and the lead's
 * requirement lines and survey answers.
 */
namespace GaltaNia.Leads
{
    using System;
    using System.Collections.Generic;

    public class CustomerLeadDetailModel
    {
        /// <summary>
        /// Creates both lists empty so callers can enumerate or add to Requirements and
        /// SurveyAnswers without a null check, unless a setter later assigns null.
        /// </summary>
        public CustomerLeadDetailModel()
        {
            Requirements = new List<CustomerLeadRequirementlModel>();
            SurveyAnswers = new List<CustomerSurveyAnswerModel>();
        }

        public DateTime Created { get; set; }
        public string SubProgramName { get; set; }
        public Guid SubProgramId { get; set; }
        /// <summary>
        /// Nullable, unlike the other Guid fields here, so it can be absent.
        /// </summary>
        public Guid? EmployeeId { get; set; }
        public string Description { get; set; }
        public DateTime? ProspectStartDate { get; set; }
        public double? EstimatedAmount { get; set; }
        public string PaymentType { get; set; }
        public double LabourAmount { get; set; }
        public string AddressType { get; set; }
        public string Address { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public string CrewImage { get; set; }
        public Guid LeadId { get; set; }
        public Guid EstimateId { get; set; }
        public DateTime InstallDate { get; set; }
        public double MaterialAmount { get; set; }
        /// <summary>
        /// Each location value is nullable, so any of them may be missing on its own.
        /// </summary>
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public double? Accuracy { get; set; }
        public double? Altitude { get; set; }
        public Guid AddressId { get; set; }
        public string Timeframe { get; set; }
        public bool HasEstimate { get; set; }
        public string ProfileImage { get; set; }
        public string BusinessName { get; set; }
        public decimal Rating { get; set; }
        public int ReviewCount { get; set; }
        public string EmployeeAddress { get; set; }
        public bool IsProAttached { get; set; }
        public long Number { get; set; }
        public bool ShowQuantityStep { get; set; }

        public List<CustomerLeadRequirementlModel> Requirements { get; set; }
        public List<CustomerSurveyAnswerModel> SurveyAnswers { get; set; }
    }
}
