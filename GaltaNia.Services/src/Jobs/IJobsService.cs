/*
 * Async job commands to complete, cancel and add a note, each taking its own model and reporting a
 * Boolean.
 */
using System;
using System.Threading.Tasks;

namespace GaltaNia.Jobs {
	public interface IJobsService {
		Task<Boolean> CompleteJob(CompleteJobModel model);
		Task<Boolean> CancelJob(CancelJobModel model);
		Task<Boolean> AddNote(AddJobNoteModel model);
	}
}
