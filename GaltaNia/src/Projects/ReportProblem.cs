using System;
using System.Collections.Generic;
using System.Linq;
using GaltaNia.Common;
using GaltaNia.Customer;
using GaltaNia.Projects;
using GaltaNia.Resources;
using Xamarin.Forms;

namespace GaltaNia.Projects
{
    public partial class ReportProblem : Wizard<IssueSubmissionModel>
    {
        protected override string Title => Global.ReportProblem;
        /// <summary>
        /// The initializer runs before the base constructor, so Model is never null while the base
        /// constructor runs, but it is this empty instance until the constructor body assigns the
        /// passed model.
        /// </summary>
        IssueSubmissionModel _Model = new IssueSubmissionModel();
        public ReportProblem(INavigation navigation, IssueSubmissionModel model) : base(navigation, model)
        {
            _Model = model;
        }

        protected override IssueSubmissionModel Model => _Model;

        /// <summary>
        /// Registers the page.
        /// </summary>
        /// <returns>The page.</returns>
        protected override IEnumerable<IWizardPage> RegisterPages()
        {
            // Pages are yielded in step order and built only as the sequence is enumerated. They
            // are built while Model is still the empty instance, so the radio page takes the
            // issues from its bound model when it appears.
            yield return new StepPageRadioButton(Model.CustomerIssues?.ToArray())
            {
                IsQuestionRequired=true,
                Question = Global.PleaseSelectAnOptionWhichBestDescribeYourProblem,
                Title = Global.Details
            };

            // Finishing this page triggers submission, so the finish page only follows the
            // description step.
            yield return new EditorPage()
            {

                Finished = FinishButtonClickedAsync,
                Question = Global.AdditionalInformationYouWantToShare,
                PropertyName = "Description",
                IsRequired = true,
                Title = Global.Details
            };
            FinishPage finishPage = new FinishPage();
            finishPage.ThankYou= Global.ThankYou;
            finishPage.Description = Global.ProblemReported;
            finishPage.Title = Global.Details;
            yield return finishPage;
          
        }

        /// <summary>
        /// Sends the report when the description step is done; the thank-you page follows.
        /// </summary>
        async void FinishButtonClickedAsync(object sender, EventArgs e)
        {
            var results = await Registry.Get<ICustomerService>().IssueSubmission(_Model);
            if (!results.IsSuccess)
            {
                await ((Page)sender).DisplayAlert(Global.Error, Global.ErrorTryAgain, Global.Ok);
            }
        }
    }
}
