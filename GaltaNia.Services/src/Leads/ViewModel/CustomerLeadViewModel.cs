/*
 * Holds the state of the customer lead detail screen: one view model per editable section, plus
 * the pro profile and the survey answers. LeadService.TransformCustomerLeadDetail fills it.
 * CustomerLeadViewModel pairs a completed-job card with a hire card.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GaltaNia.Leads.ViewModel
{
    public class CustomerLeadDetailViewModel
    {
        /// <summary>
        /// Only OtherRequirments is created here. An instance returned by GetCustomerLeadDetail
        /// after a failure therefore has null sections and a null ProProfile.
        /// </summary>
        public CustomerLeadDetailViewModel()
        {
            OtherRequirments = new List<CustomerSurveyAnswerModel>();
        }
        public Guid? EmployeeId { get; set; }
        public Guid SubProgramId { get; set; }
        public JobSummaryModel JobSummary { get; set; }
        public JobDetailModel JobDetail { get; set; }
        public JobAddressModel JobAddress { get; set; }
        public LaborDetailModel LabourDetail { get; set; }
        public MaterialDetailModel MaterialDetail { get; set; }
        public ProProfileViewModel ProProfile { get; set; }
        public ICollection<CustomerSurveyAnswerModel> OtherRequirments { get; set; }

    }

    public class CustomerLeadViewModel
    {
        public DoneViewModel DoneModel { get; set; }
        public HireViewModel HireModel { get; set; }
    }
}
