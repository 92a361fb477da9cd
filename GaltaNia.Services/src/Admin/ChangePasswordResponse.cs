/*
 * Holds the result of a password change in Success, and defines the ChangePasswordModel payload,
 * whose Prepare step does nothing.
 */
using GaltaNia.Api;
using System;

namespace GaltaNia.Admin {
	public class ChangePasswordResponse : RestResponse {
		public Boolean Success { get; set; }
		public ChangePasswordResponse() {
		}
	}

	public class ChangePasswordModel : IWizardModel {
		public String UserName { get; set; }
		public String Password { get; set; }
		/// <summary>
		/// Declared as Int32, so it reads 0 when never set.
		/// </summary>
		public Int32 MobileVerificationCode { get; set; }
		public String ConfirmPassword { get; set; }
		public String Type { get; set; }
		public void Prepare() {
		}
	}
}
