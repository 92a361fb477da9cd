/*
 * Defines a three-page forgot-password wizard on the shared generic wizard base. It supplies one
 * model instance that lives as long as the wizard, and its finish handler returns the app to a
 * login screen.
 */
using System;
using System.Collections.Generic;
using GaltaNia.Admin;
using Xamarin.Forms;

namespace GaltaNia.ForgotPassword
{
    public class ForgotPasswordWizard : Common.Wizard<ChangePasswordModel>
    {
        protected override string Title { get; } = "Forgot Password";
        /// <summary>
        /// Created once per wizard, so the Model getter returns the same instance on every call.
        /// </summary>
        private readonly ChangePasswordModel _Model = new ChangePasswordModel();

        public ForgotPasswordWizard(INavigation navigation) : base(navigation)
        {

        }

        protected override ChangePasswordModel Model
        {
            get
            {
                return this._Model;
            }
        }

        /// <summary>
        /// Yields the pages in order: mobile number, then verification code, then new password.
        /// </summary>
        protected override IEnumerable<GaltaNia.Common.IWizardPage> RegisterPages()
        {
            yield return new MobileNumber();
            yield return new VerificationCode();
            yield return new NewPassword();
        }

        /// <summary>
        /// Finishes the button clicked asynchronous.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private async void FinishButtonClickedAsync(object sender, EventArgs e)
        {
            Page Page = null;
            Page = new Login();
            // Replacing MainPage discards the current navigation stack, making the login page the
            // new root.
            Application.Current.MainPage = new NavigationPage(Page);
        }
    }
}
