/*
 * Builds the hire-crew wizard around one HireCrewModel, which starts with the chosen crew and
 * sub-program and zero labor and material amounts. It supplies that model, the title and the pages
 * to the Wizard base.
 */
using System;
using System.Collections.Generic;
using GaltaNia.Common;
using GaltaNia.Orders;
using GaltaNia.Resources;
using Xamarin.Forms;
using GaltaNia.Jobs.Cancel;

namespace GaltaNia.HireCrew
{
    public class HireCrewWizard : Wizard<HireCrewModel>
    {
        private HireCrewModel _Model = new HireCrewModel();

        public HireCrewWizard(INavigation navigation, Guid CrewId, Guid SubProgramId) : base(navigation)
        {
            _Model.CrewId = CrewId;
            _Model.SubProgramId = SubProgramId;
            _Model.LaborAmount = 0;
            _Model.MaterialAmount = 0;
        }

        protected override HireCrewModel Model
        {
            get { return _Model; }
        }

        protected override string Title
        {
            get { return Global.HireCrew; }
        }

        protected override IEnumerable<IWizardPage> RegisterPages()
        {
            // Pages are yielded in this order, which does not follow the numbers in the step class
            // names.
            yield return new Step3();

            yield return new Step4();

            yield return new Step2();

            yield return new Step1();

            yield return new Step5();

            // Resolves to GaltaNia.HireCrew.FinishPage, because a type in the enclosing namespace
            // takes precedence over the same-named type imported from GaltaNia.Jobs.Cancel.
            yield return new FinishPage
            {
                ThankYou = Global.ThankYou,
            };
        }
    }
}
