/*
 * Address and location contract. It mixes synchronous lookups of addresses, states, cities and
 * areas with async calls that sync cities and areas, validate mobile numbers, and save, mark or
 * delete locations.
 */
using GaltaNia.Identity;
using GaltaNia.Data;
using GaltaNia;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GaltaNia {
	public interface IMobileService {
		List<Address> GetAddresses();
		Address GetAddresById(Guid Id);
		Task<SaveResults> SaveAddressAsync(Address model, Guid? Id, String email, Int32 clientId);
		/// <summary>
		/// The caller supplies the IDbContext that the update works against.
		/// </summary>
		void UpdateAddress(IDbContext context, Address address);
		List<State> GetStates();
		List<City> GetCitesByStateId(Guid Id);
		List<City> GetAllCites();
		List<Area> GetAreasByCityId(Guid Id);
		State GetStateById(Guid Id);
		Area GetAreaByName(String area);
		Task<Boolean> SyncAreas(Guid cityId);
		Task<GetValidMobileNoCustomerResponse> GetValidMobileNoAsync(String mobileNo);
		Task<Boolean> SyncCities();
		Task<List<DropDownItem>> GetValueType(String valueType);
		Task<Boolean> MarkLocation(MarkLocationModel model);
		Task<Boolean> DeleteAddress(Guid addressId, Guid customerId);
	}

}
