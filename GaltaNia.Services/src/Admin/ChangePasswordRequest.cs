/*
 * Request whose Resource is the fixed path api/command/ChangeUserPassword; the ChangePasswordModel
 * it carries is held in Model.
 */
using GaltaNia.Api;
using System;

namespace GaltaNia.Admin {
	public class ChangePasswordRequest : RestRequest {
		public override String Resource {
			get {
				return "api/command/ChangeUserPassword";
			}
		}

		public ChangePasswordModel Model { get; set; }

		public ChangePasswordRequest() {
		}
	}
}
