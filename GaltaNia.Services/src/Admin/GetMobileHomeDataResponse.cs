/*
 * Response wrapper that exposes the fetched MobileHomeModel through Data, which stays null until
 * assigned.
 */
using GaltaNia.Api;

namespace GaltaNia.Admin {
	public class GetMobileHomeDataResponse : RestResponse {
		public MobileHomeModel Data { get; set; }
		public GetMobileHomeDataResponse() {
		}
	}
}
