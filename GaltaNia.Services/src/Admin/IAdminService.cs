/*
 * Admin catalog contract. SyncMobileHomeData and ChangePassword are awaitable and report a
 * Boolean, while the catalog getters return synchronously. GetProgramDataForList and
 * GetProgramsDataForList both take a category id, but the first returns grouped observable
 * collections and the second returns plain lists.
 */
using GaltaNia.Identity;
using GaltaNia.Jobs;
using GaltaNia.Orders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace GaltaNia.Admin {
	public interface IAdminService {
		Task<Boolean> SyncMobileHomeData();
		MobileHomeModel GetMobileHomeData();
		ProgramCategory[] GetCategories();
		SubProgram[] GetSubProgramsByCategory(Guid Id);
		ObservableCollection<GroupedSubProgramModel> GetProgramDataForList(Guid categoryId);
		List<ProgramViewModel> GetProgramsDataForList(Guid categoryId);
		Task<Boolean> ChangePassword(ChangePasswordModel model);
	}
}
