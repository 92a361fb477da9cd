/*
 * Request with no payload whose Resource is the fixed path api/command/GetMobileHomeData.
 */
using GaltaNia.Api;
using System;

namespace GaltaNia.Admin {
	public class GetMobileHomeDataRequest : RestRequest {
		public override String Resource {
			get {
				return "api/command/GetMobileHomeData";
			}
		}

		public GetMobileHomeDataRequest() {
		}
	}
}
