/*
 * Async customer operations, together with the survey and question kinds they use.
 */
using GaltaNia.Api;
using GaltaNia.Crews;
using GaltaNia.Orders;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GaltaNia.Customer {
	public interface ICustomerService {
		Task<Boolean> UpdateLocation(UpdateLocationModel model);
		Task<GetValidEmailResponse> GetValidEmailAsync(String email);
		Task<List<JobRatingModel>> GetCustomerReviews(Guid id);
		Task<SaveResults> IssueSubmission(IssueSubmissionModel model);
		Task<Boolean> GetSurveyForCustomer(Guid subProgramId, SurveyType surveyType);
	}

	/// <summary>
	/// Starts at 1, so default(SurveyType) is 0 and matches neither Pre nor Post.
	/// </summary>
	public enum SurveyType {
		Pre = 1,
		Post = 2
	}

	/// <summary>
	/// Also starts at 1, so an uninitialized QuestionType is 0 and matches no named member.
	/// </summary>
	public enum QuestionType {
		Checkbox = 1,
		Textbox = 2,
		Editor = 3,
		Dropdown = 4,
		CheckboxList = 5,
		RadioButtonList = 6
	}
}
