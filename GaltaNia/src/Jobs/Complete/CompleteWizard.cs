using GaltaNia.Common;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GaltaNia.Jobs.Complete
{
    /// <summary>
    /// Complete-job wizard: labour, materials, review, staff comments, thank-you.
    /// </summary>
    public class CompleteWizard : Wizard<CompleteJobModel>
    {
        private readonly CompleteJobModel _Model = new CompleteJobModel();

        public CompleteWizard(INavigation navigation, Guid JobId) : base(navigation)
        {
            _Model.JobId = JobId;
        }

        protected override CompleteJobModel Model
        {
            get { return _Model; }
        }
        protected override string Title { get { return GaltaNia.Resources.Global.CompleteJob; } }
        
        /// <summary>
        /// This comment step takes its editor page from GaltaNia.Common, not the cancel namespace;
        /// "Comments" must match a CompleteJobModel property name. The finish page has no Finished
        /// handler here.
        /// </summary>
        protected override IEnumerable<IWizardPage> RegisterPages()
        {
            yield return new LaborStep();
            yield return new MaterialStep();
            yield return new CustomerReview();
            yield return new GaltaNia.Common.EditorPage
            {
                Question = GaltaNia.Resources.Global.JobCommentsForGaltaNiaOfficals,
                PropertyName = "Comments"
            };
            yield return new FinishPage
            {
                ThankYou = GaltaNia.Resources.Global.ThankYou
            };
        }
    }
}
