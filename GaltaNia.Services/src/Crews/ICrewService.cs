/*
 * Async crew contract. It looks crews up by program, by a crew and sub-program pair, or by service
 * ids, an area string, a date and a timeframe string. ReviewCrew and UpdateCrewView report success
 * as a Boolean.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GaltaNia.Crews {
	public interface ICrewService {
		Task<System.Collections.Generic.ICollection<CrewModel>> GetCrewsByProgram(Guid programId);
		Task<CrewModel> GetCrewsById(Guid crewId, Guid subProgramId);
		Task<ICollection<EmployeeSearchModel>> GetCrewsByServicesAndArea(System.Guid[] serviceIds, string area, DateTime date, string timeframe);
		Task<Boolean> ReviewCrew(ReviewCrewModel model);
		Task<Boolean> UpdateCrewView(Guid crewId);
	}
}
