/*
 * View models for the order estimate screen, filled by OrderService.TransformOrderDetail. The
 * detail model groups the pro's profile, job summary, job detail, job address and an itemised
 * bill. Summary strings arrive already formatted, while JobDetailModel also keeps the raw start
 * and end dates.
 */
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;
using System;
using System.Collections.Generic;

namespace GaltaNia.Orders.ViewModel
{
    public class OrderEstimateDetailViewModel
    {
        /// <summary>
        /// The lists start empty so bill rows can be added right away. TransformOrderDetail
        /// replaces LabourDetail, MaterialDetail and OtherRequirments with the server's lists but
        /// adds to EstimateSummary.
        /// </summary>
        public OrderEstimateDetailViewModel()
        {
            EstimateSummary = new List<EstimateBillRow>();
            LabourDetail = new List<ProLaborEstimateModel>();
            MaterialDetail = new List<ProMaterialEstimateModel>();
            OtherRequirments = new List<CustomerSurveyAnswerModel>();
            
        }
        public ProProfileViewModel ProProfile { get; set; }
        public JobSummaryModel JobSummary { get; set; }
        public JobDetailModel JobDetail { get; set; }
        public JobAddressModel JobAddress { get; set; }
        public List<ProLaborEstimateModel> LabourDetail { get; set; }
        public List<ProMaterialEstimateModel> MaterialDetail { get; set; }
       
        public string Phone { get; set; }
        public Guid? EmployeeId { get; set; }
        public Guid SubProgramId { get; set; }
        public Guid LeadId { get; set; }
        public string BusinessName { get; set; }
       
        public List<EstimateBillRow> EstimateSummary {get;set;}
        public Guid JobId { get; set; }
        public Guid OrderId { get; set; }
        public decimal? EmployeeRating { get;set; }
        public string EmployeeReview { get; set; }
        public string OrderNo { get; set; }
        public List<CustomerSurveyAnswerModel> OtherRequirments { get; set; }
    }
    public class JobDetailModel
    {
        public string Detail { get; set; }
        public DateTime? JobStart { get; set; }
        public DateTime? JobEnd { get; set; }
        public string JobAppt { get; set; }
        /// <summary>
        /// Display text joining the start date and the time slot, e.g. "dd/MM/yyyy, Morning".
        /// </summary>
        public string JobTime { get; set; }

    }
    public class JobSummaryModel
    {
        public string OrderNo { get; set; }
        /// <summary>
        /// Already formatted with the "Rs." prefix.
        /// </summary>
        public string Amount { get; set; }
        public string PaymentType { get; set; }
        public string JobTitle { get; set; }
        public string Created { get; set; }
    }
}
