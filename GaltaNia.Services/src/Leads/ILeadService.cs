/*
 * Lead contract covering the lead itself, its notes, images, estimates, job detail edits and
 * hiring. Most members are async, but GetInstallationAddress and GetCustomerLeadById return
 * synchronously. Save returns SaveResults, while SaveLead and the Edit calls only report a
 * Boolean.
 */
using GaltaNia.Identity;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Orders;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GaltaNia.Leads {
	public interface ILeadService {
		Task<SaveResults> Save(LeadModel model);
		Address GetInstallationAddress(Guid Id);
		Task<List<CustomerLeadModel>> GetCustomerLeads();
		CustomerLead GetCustomerLeadById(Guid Id);
		Task<CustomerLeadDetailViewModel> GetCustomerLeadDetail(Guid LeadId);
		Task<List<GaltaNia.Notes.NoteModel>> GetCustomerLeadNotes(Guid LeadId);
		Task<Boolean> SaveLeadNote(AddLeadNoteModel model);
		Task<List<ImageViewModel>> GetCustomerLeadImages(Guid LeadId);
		Task<Boolean> CancelLead(CancelLeadModel model);
		Task<Boolean> SaveLead(SaveLeadModel model);
		Task<Boolean> EditJobDetal(JobDetailModel model);
		Task<List<CustomerLeadEstimateModel>> GetCustomerLeadEstimates(Guid LeadId);
		Task<Boolean> AddImage(AddImageViewModel model);
		Task<LeadEstimateDetailViewModel> GetCustomerEstimateDetail(Guid EstimateId);
		/// <summary>
		/// Keyed by ImageId alone, with no lead id.
		/// </summary>
		Task<Boolean> RemoveImage(Guid ImageId);
		/// <summary>
		/// Takes the employee and lead ids and returns a dedicated response type rather than a
		/// Boolean.
		/// </summary>
		Task<HireCrewThrowEstimateResponse> HireCrewThrowEstimate(Guid employeeId, Guid leadId);
		Task<Boolean> EditLaborDetail(LaborDetailModel model);
		Task<Boolean> EditMaterialDetail(MaterialDetailModel model);
		Task<Boolean> EditJobSummary(JobSummaryModel model);
		Task<Boolean> EditLeadJobAddress(JobAddressModel model);
		/// <summary>
		/// The services arrive as a list of Orders.ServiceModel, with the LeadId passed separately.
		/// </summary>
		Task<Boolean> EditJobServices(List<Orders.ServiceModel> services, Guid LeadId);
		Task<Boolean> EditImage(ImageViewModel model);
	}
}
