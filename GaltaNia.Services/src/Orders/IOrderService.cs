/*
 * Order contract, plus ICrewDisplayModel and PaymentType. Most order members are async, but
 * GetServiceHeading returns a SubProgram synchronously. The image methods use the same
 * AddImageViewModel and ImageViewModel types as ILeadService, and RemoveImage is likewise keyed by
 * ImageId alone.
 */
using GaltaNia.Crews;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Notes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

namespace GaltaNia.Orders {
	/// <summary>
	/// Exposes the same crew id and sub-program id pair that ICrewService.GetCrewsById takes, with
	/// a settable CrewModel to hold a fetched result.
	/// </summary>
	public interface ICrewDisplayModel {
		Guid CrewId { get; }

		Guid SubProgramId { get; }

		CrewModel CrewModel { get; set; }
	}

	public interface IOrderService {
		Task<ICollection<ProjectModel>> GetCustomerProjectsAsync();
		Task<Boolean> HireCrew(HireCrewModel model);
		Task<ObservableCollection<ProjectViewGroup>> GetCustomerOrders();
		Task<List<LeadOrderCombinationModel>> GetAllCustomerOrders();
		Task<CustomerOrder> GetCustomerOrder(Guid orderId);
		Task<List<ServiceModel>> GetSubprogramServices(Guid subProgramId);
		Task<ViewModel.OrderEstimateDetailViewModel> GetCustomerOrderWithEstimate(Guid orderId);
		Task<List<MessageCellModel>> GetMessagesByOrder();
		Task<List<ImageViewModel>> GetCustomerOrderImages(Guid orderId);
		Task<Boolean> AddImage(AddImageViewModel model);
		Task<Boolean> RemoveImage(Guid ImageId);
		Task<List<NoteModel>> GetCustomerOrderNotes(Guid OrderId);
		Task<Boolean> SaveOrderNote(AddOrderNoteModel model);
		Task<Boolean> SaveOrder(SaveOrderModel model);
		Task<Boolean> CancelOrder(CancelOrderModel model);
		Task<GetSubProgramServicesResponse> GetSubprogramMetaData(Guid subProgramId);
		SubProgram GetServiceHeading(Guid subProgramId);
	}


	/// <summary>
	/// Each Description value equals its member name; Fixed is 0, so an unset PaymentType reads as
	/// Fixed.
	/// </summary>
	public enum PaymentType {
		[Description("Fixed")]
		Fixed = 0,
		[Description("Hourly")]
		Hourly = 1,
		[Description("Daily")]
		Daily = 2,
		[Description("Monthly")]
		Monthly = 3
	}
}
