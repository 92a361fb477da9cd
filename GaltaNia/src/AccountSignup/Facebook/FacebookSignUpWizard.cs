/*
 * Builds the sign-up wizard that walks a shared SignUpModel through four pages in a fixed order,
 * ending on a thank-you page.
 */
using GaltaNia.Common;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GaltaNia.AccountSignup.Facebook
{
    public class FacebookSignUpWizard : Wizard<SignUpModel>
    {
        protected override string Title { get { return GaltaNia.Resources.Global.SignUp; } }
        private SignUpModel _Model = new SignUpModel();
        public FacebookSignUpWizard(INavigation navigation, SignUpModel signUp) : base(navigation, signUp)
        {
            // Replaces the field's default instance, so Model returns the same object passed to
            // the base constructor.
            _Model = signUp;
        }

        protected override SignUpModel Model { get { return _Model; } }

        /// <summary>
        /// Iterator method: each page is created only when enumeration reaches it.
        /// </summary>
        protected override IEnumerable<IWizardPage> RegisterPages()
        {
            yield return new Step1();
            yield return new Step6();
            yield return new Password();
            yield return new FinishPage()
            {
                ThankYou = GaltaNia.Resources.Global.ThankYou
            };
        }
    }
}
