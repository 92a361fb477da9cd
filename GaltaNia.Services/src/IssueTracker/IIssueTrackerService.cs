/*
 * Single async Save that turns an IssueModel into SaveResults.
 */
using System.Threading.Tasks;

namespace GaltaNia.IssueTracker {
	public interface IIssueTrackerService {
		Task<SaveResults> Save(IssueModel model);
	}
}
