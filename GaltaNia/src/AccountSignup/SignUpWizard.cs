using System.Collections.Generic;
using GaltaNia.Common;
using Xamarin.Forms;

namespace GaltaNia.AccountSignup
{
    /// <summary>
    /// Sign up wizard to sign up user using step by step screens
    /// </summary>
    public class SignUpWizard:Wizard<SignUpModel>
    {
        
        protected override string Title=> GaltaNia.Resources.Global.SignUp;
        protected override SignUpModel Model => _Model;
        /// <summary>
        /// One model instance is shared by every step, so all entries collect into a single sign-up
        /// record.
        /// </summary>
        private SignUpModel _Model=new SignUpModel();

        public SignUpWizard(INavigation navigation) : base(navigation)
        {

        }

        /// <summary>
        /// Providing list of pages to SignUpWizard class
        /// </summary>
        protected override IEnumerable<IWizardPage> RegisterPages()
        {
            // Pages are shown in the order they are yielded, so Step6 comes before Step4 and the
            // password step comes last before the thank-you page; reordering these lines changes
            // the screen sequence.
            yield return new Step1();
            yield return new Step3();
            yield return new Step6();
            yield return new Step4();
            yield return new Password();
            yield return new FinishPage{ThankYou=GaltaNia.Resources.Global.ThankYou};            
        }
    }
}
