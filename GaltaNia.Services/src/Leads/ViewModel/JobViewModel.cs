/*
 * Holds the view and transfer models for job hires, estimates, addresses and project lists shown
 * in a Xamarin.Forms UI. Most classes are plain property bags that callers fill. The few computed
 * properties, such as image sources, the joined address and the display dates, are rebuilt on
 * every read from other properties, AppSettings paths and CommonHelper.TimeAgo.
 * LeadEstimateDetailRequest and LeadEstimateDetailResponse fetch a ProLeadEstimateDetail through
 * the Api.RestRequest and RestResponse base types. Several models create their lists in
 * constructors, so those lists start empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaltaNia.Leads.ViewModel
{
    public class HireDetailViewModel
    {
        /// <summary>
        /// Creating the three lists here lets callers add labor, material and survey rows, or
        /// enumerate them, without a null check, unless a setter later assigns null.
        /// </summary>
        public HireDetailViewModel()
        {
            LaborDetail = new List<ProLaborEstimateModel>();
            MaterialDetail = new List<ProMaterialEstimateModel>();
            SurveyAnswers = new List<CustomerSurveyAnswerModel>();

        }

        public Guid OrderId { get; set; }
        public Guid JobId { get; set; }
        public Guid LeadId { get; set; }
        public string PhoneNumber { get; set; }
        public Guid? EmployeeId { get; set; }
        public string ProfileImage { get; set; }
        public string BusinessName { get; set; }
        public decimal Rating { get; set; }
        public int ReviewCount { get; set; }
        public string Address { get; set; }
        public DateTime CreatedDate { get; set; }
        public string SubProgram { get; set; }
        public string PaymentType { get; set; }
        public DateTime JobDate { get; set; }
        public decimal Amount { get; set; }
        public string JobDetail { get; set; }
        public Guid SubProgramId { get; set; }
        public string Description { get; set; }
        public DateTime InstallDate { get; set; }
        public string Guarantee { get; set; }
        public decimal CustomerAmount { get; set; }
        public decimal CommissionAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal SubTotal { get; set; }
        public DateTime Created { get; set; }
        public string OrderNo { get; set; }
        public string ProjectDescription { get; set; }
        public string JobAddress { get; set; }
        public string JobCity { get; set; }
        public DateTime? JobStart { get; set; }
        public DateTime? JobEnd { get; set; }
        public string JobAppt { get; set; }
        public string JobTime { get; set; }

        public List<ProLaborEstimateModel> LaborDetail { get; set; }
        public List<ProMaterialEstimateModel> MaterialDetail { get; set; }
        /// <summary>
        /// Unlike the string image fields, this holds an already built Xamarin.Forms source, ready
        /// for binding.
        /// </summary>
        public Xamarin.Forms.ImageSource ImageSource { get; set; }
        public Decimal? EmployeeRating { get; set; }
        public String EmployeeReview { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public double? Accuracy { get; set; }
        public List<CustomerSurveyAnswerModel> SurveyAnswers { get; set; }
    }
    /// <summary>
    /// Most members are preformatted strings: dates and amounts arrive as display text, not as
    /// DateTime or decimal.
    /// </summary>
    public class HireViewModel
    {

        public string Program { get; set; }
        public string CreatedDate { get; set; }
        public string Crew { get; set; }
        public string InstallDate { get; set; }
        public string EstimatedAmount { get; set; }
        public string ProjectDesc { get; set; }
        public Guid OrderId { get; set; }
        public Xamarin.Forms.ImageSource CrewImage { get; set; }
        public string Type { get; set; }
        public bool IsActive { get; set; }
        public Guid LeadId { get; set; }
        public string OrderNo { get; set; }
        public string SideColor { get; set; }
    }
    public class ImageViewModel
    {
        public Guid Id { get; set; }
        public string ImageSource { get; set; }
        /// <summary>
        /// Calls Source() on every read, so each binding read builds a new ImageSource and Uri.
        /// </summary>
        public Xamarin.Forms.ImageSource ImageSourceUrl { get { return Source(); } }
        public string Name { get; set; }
        public string Owner { get; set; }
        public string CreatedBy { get; set; }
        public DateTime Created { get; set; }
        public bool IsVerified { get; set; }
        /// <summary>
        /// Prefers Owner and falls back to CreatedBy when Owner is null, empty or whitespace. With
        /// Owner "" and CreatedBy "admin", the text is "Uploaded by admin " followed by the TimeAgo
        /// text for Created and a final period.
        /// </summary>
        public string CreatedFormatted { get { return string.Format("Uploaded by {0} {1}.", !string.IsNullOrWhiteSpace(Owner) ?Owner: CreatedBy, Helpers.CommonHelper.TimeAgo(Created)); } }

        /// <summary>
        /// Prefixes AppSettings.DocumentPath to the relative ImageSource. The combined string must
        /// form an absolute URI, or the Uri constructor throws UriFormatException. An empty
        /// ImageSource returns string.Empty through ImageSource's implicit conversion from string.
        /// </summary>
        private Xamarin.Forms.ImageSource Source()
        {
            if (!string.IsNullOrEmpty(ImageSource))
                return Xamarin.Forms.ImageSource.FromUri(new Uri(string.Format("{0}{1}", AppSettings.DocumentPath, ImageSource)));
            else
                return string.Empty;
        }
    }
    public class JobAddressModel
    {
        public string AddressType { get; set; }
        public string Address { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string CityPlusCountry { get; set; }
        public string LocationImage { get; set; }
        public Guid LeadId { get; set; }
        public Double? Longitude { get; set; }
        public Double? Latitude { get; set; }
        public Guid AddressId { get; set; }
        public bool HasEstimate { get; set; }
        public string Area { get; set; }
        public bool IsProAttached { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Landmark { get; set; }
        public string State { get; set; }
        public string Pincode { get; set; }
        public string LocationAddress { get; set; }
        public DateTime? ArrivalTime { get; set; }
        /// <summary>
        /// Joins only the non-blank parts with a bare comma. Address "12 Main St", a null Area and
        /// CityPlusCountry "Springfield, USA" give "12 Main St,Springfield, USA". When all three
        /// parts are blank, the result is an empty string.
        /// </summary>
        public String FullAddress => String.Join(",", new [] {  Address, Area, CityPlusCountry }.Where(x=>!String.IsNullOrWhiteSpace(x)));
    }
    public class JobDetailModel
    {
        public string JobDetail { get; set; }
        public Guid LeadId { get; set; }
        public bool IsProAttached { get; set; }
    }
    public class JobSummaryModel
    {
        public string JobTitle { get; set; }
        public string PaymentType { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// In a .NET custom format string, "/" is replaced by the current culture's date separator,
        /// so some cultures show 05.03.2024 instead of 05/03/2024.
        /// </summary>
        public string DisplayDate { get { return Date.ToString("dd/MM/yyyy"); } }
        public string Amount { get; set; }
        public string Created { get; set; }
        public Guid LeadId { get; set; }
        public string Timeframe { get; set; }
        public string Guarantee { get; set; }
        public long Number { get; set; }
        public bool IsProAttached { get; set; }
        public DateTime InstallDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
    public class LaborDetailModel
    {
        public LaborDetailModel()
        {
            // Starting with an empty list means the requirement rows can be added directly.
            Data = new List<CustomerLeadRequirementlModel>();
        }
        public Guid LeadId { get; set; }
        public string Description { get; set; }
        public string Amount { get; set; }
        public List<CustomerLeadRequirementlModel> Data { get; set; }
        public Guid SubProgramId { get; set; }
        public bool IsProAttached { get; set; }
        public bool ShowQuantityStep { get; set; }
    }
    public class LeadEstimateDetailRequest : Api.RestRequest
    {
        /// <summary>
        /// Only LeadEstimateId identifies which estimate to fetch.
        /// </summary>
        public override string Resource { get { return "api/command/GetProLeadEstimateDetail"; } }
        public Guid LeadEstimateId { get; set; }
    }
    public class LeadEstimateDetailResponse : Api.RestResponse
    {
        public ProLeadEstimateDetail Data { get; set; }
    }
    public class ProLeadEstimateDetail
    {
        /// <summary>
        /// Only the labor and material lists are created here; every other member keeps its
        /// default.
        /// </summary>
        public ProLeadEstimateDetail()
        {
            LaborDetail = new List<ProLaborEstimateModel>();
            MaterialDetail = new List<ProMaterialEstimateModel>();
        }
        public Guid Id { get; set; }
        public Guid LeadId { get; set; }
        public string PhoneNumber { get; set; }
        public Guid EmployeeId { get; set; }
        public string ProfileImage { get; set; }
        public string BusinessName { get; set; }
        public string CompanyName { get; set; }
        public decimal Rating { get; set; }
        public int ReviewCount { get; set; }
        public string Address { get; set; }
        public DateTime CreatedDate { get; set; }
        public string SubProgram { get; set; }
        public string PaymentType { get; set; }
        public DateTime JobDate { get; set; }
        public decimal Amount { get; set; }
        public string JobDetail { get; set; }
        public List<ProLaborEstimateModel> LaborDetail { get; set; }
        public List<ProMaterialEstimateModel> MaterialDetail { get; set; }
        public Guid SubProgramId { get; set; }
        public string Description { get; set; }
        public DateTime InstallDate { get; set; }
        public string Guarantee { get; set; }
        public decimal CustomerAmount { get; set; }
        public decimal CommissionAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal SubTotal { get; set; }
    }
    public class ProMaterialEstimateModel
    {
        public string Description { get; set; }
        public Double Amount { get; set; }
        public Guid LeadId { get; set; }
        /// <summary>
        /// Quantity is decimal while Amount and Total are double. Total is stored as given and is
        /// not derived from Amount and Quantity in this class.
        /// </summary>
        public Decimal Quantity { get; set; }
        public Double Total { get; set; }
    }
    public class ProLaborEstimateModel
    {
        public string Description { get; set; }
        public Double Amount { get; set; }
        public Decimal Quantity { get; set; }
        public Double Total { get; set; }
        public string ImagePath { get; set; }
        public string Unit { get; set; }
        public Guid ServiceId { get; set; }
    }
    public class LeadEstimateDetailViewModel
    {
        public LeadEstimateDetailViewModel()
        {
            // Only EstimateSummary is created. LabourDetail and MaterialDetail stay null until
            // assigned.
            EstimateSummary = new List<EstimateBillRow>();
        }
        public ProProfileViewModel ProProfile { get; set; }
        public EstimateSummaryModel JobSummary { get; set; }
        public EstimateDetailModel JobDetail { get; set; }
        public JobAddressModel JobAddress { get; set; }
        public List<ProLaborEstimateModel> LabourDetail { get; set; }
        public List<ProMaterialEstimateModel> MaterialDetail { get; set; }
        public string Phone { get; set; }
        public Guid EmployeeId { get; set; }
        public Guid SubProgramId { get; set; }
        public Guid LeadId { get; set; }
        public string BusinessName { get; set; }
        public List<EstimateBillRow> EstimateSummary { get; set; }
    }

    /// <summary>
    /// One line of an estimate bill as three strings; Type, Name and Value are not parsed anywhere
    /// in this class.
    /// </summary>
    public class EstimateBillRow
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
    public class EstimateDetailModel
    {
        public string JobDetail { get; set; }
    }
    public class EstimateSummaryModel
    {
        public string Amount { get; set; }
        public string Date { get; set; }
        public string PaymentType { get; set; }
        public string JobTitle { get; set; }
        public string Guarantee { get; set; }
        public string Created { get; set; }
    }
    public class MaterialDetailModel
    {
        public MaterialDetailModel()
        {
            Data = new List<CustomerLeadRequirementlModel>();
        }
        public Guid LeadId { get; set; }
        public string Description { get; set; }
        public Double Amount { get; set; }
        public List<CustomerLeadRequirementlModel> Data { get; set; }
        public bool IsProAttached { get; set; }
    }
    public class ProjectViewModel
    {
        public ProjectViewModel()
        {
        }
    }
    public class LeadOrderCombinationModel
    {
        public Guid? OrderId { get; set; }
        public String OrderNbr { get; set; }
        public String CrewImage { get; set; }
        /// <summary>
        /// Formats AppSettings.ImagePath followed by Image, not by CrewImage. A null Image leaves
        /// just the path, because string.Format writes null arguments as empty text.
        /// </summary>
        public String DisplayCrewImage => string.Format("{0}{1}",GaltaNia.AppSettings.ImagePath,Image);
        public String SubProgramName { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// Recomputed on every read, so the relative text follows the current time rather than a
        /// value captured once.
        /// </summary>
        public String DisplayCreatedDate => GaltaNia.Helpers.CommonHelper.TimeAgo(Created);
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public String Description { get; set; }
        public Single? MaterialAmount { get; set; }
        public Single? EstimatedAmount { get; set; }
        public String Type { get; set; }
        public Boolean IsActive { get; set; }
        public Guid? LeadId { get; set; }
        public String LeadNbr { get; set; }
        public DateTime? ProspectStartDate { get; set; }
        /// <summary>
        /// A null ProspectStartDate becomes DateTime.MinValue and shows as "01 Jan". 5 March with
        /// JobTime "10 AM" gives "05 Mar, 10 AM", and a null JobTime leaves "05 Mar, ". The month
        /// abbreviation follows the current culture.
        /// </summary>
        public String RequestDate => ProspectStartDate.GetValueOrDefault().ToString("dd MMM")+", "+JobTime;
        public DateTime? ProspectEndDate { get; set; }
        public String ProfileImage { get; set; }
        public string JobTime { get; set; }
        /// <summary>
        /// TotalEstimates and MinEstimateAmount are nullable, so a project without estimates can
        /// carry no value rather than zero.
        /// </summary>
        public int? TotalEstimates { get; set; }
        public decimal? MinEstimateAmount { get; set; }
        public String SideColor { get; set; }
        /// <summary>
        /// Carries a precomputed order; nothing in this class sorts by it.
        /// </summary>
        public int SortingOrder { get; set; }
        public bool ShowEstimateAmount { get; set; }
        public bool ShowNoOfEstimates { get; set; }
        public string EstimatedDisplay { get; set; }
        public String Image { get; set; }
        
    }
    /// <summary>
    /// Items added to or removed from the group raise collection change notifications through
    /// ObservableCollection. Type is a plain property, so changing it raises no notification.
    /// </summary>
    public class ProjectViewGroup : System.Collections.ObjectModel.ObservableCollection<LeadOrderCombinationModel>
    {
        public string Type { get; set; }
    }

    /// <summary>
    /// Rating and Review are display strings here, while the detail models hold Rating as decimal
    /// and ReviewCount as int; callers must format them when copying across.
    /// </summary>
    public class ProProfileViewModel
    {
        public Xamarin.Forms.ImageSource ProfileImage { get; set; }
        public string BusinessName { get; set; }
        public string Rating { get; set; }
        public string Review { get; set; }
        public string Address { get; set; }
        public string Company { get; set; }
    }
}
