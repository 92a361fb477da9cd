/*
 * Gives the mobile app its address book and location lookups, reading from two local stores and
 * calling the server's command API for anything that changes data. Addresses live in
 * Registry.DbContext() and are scoped to LoggedInUser.CustomerId; states, cities and areas live in
 * Registry.InMemoryDb() and are refreshed by SyncCities and SyncAreas. SaveAddressAsync and
 * DeleteAddress contact the server first and change the local address table only when the reply
 * allows it, with UpdateAddress doing the local insert-or-update. Email, mobile and value-type
 * lookups and location marking are server calls only.
 */
using GaltaNia.Identity;
using System.Collections.Generic;
using System.Threading.Tasks;
using GaltaNia.Api;
using System.Linq;
using GaltaNia.Data;
using System;
using GaltaNia.Logging;

namespace GaltaNia
{
    public class MobileService : IMobileService
    {
        /// <summary>
        /// Skips rows whose Id is Guid.Empty and returns only the addresses whose CustomerId
        /// matches the logged-in user when the call is made.
        /// </summary>
        public List<Address> GetAddresses()
        {
            return Registry.DbContext().Select<Address>(c => c.Id != Guid.Empty && c.CustomerId == LoggedInUser.CustomerId).ToList();
        }
        /// <summary>
        /// Searches every customer's addresses, not only the logged-in user's, and returns null
        /// when no row has this Id.
        /// </summary>
        public Address GetAddresById(Guid Id)
        {
            return Registry.DbContext().Select<Address>(c => c.Id == Id).FirstOrDefault();
        }
        public List<State> GetStates()
        {
            return Registry.InMemoryDb().Select<State>(c => c.Id != Guid.Empty).ToList();
        }
        public List<City> GetCitesByStateId(Guid Id)
        {
            return Registry.InMemoryDb().Select<City>(c => c.Id != Guid.Empty && c.StateId == Id).ToList();
        }
        public List<Area> GetAreasByCityId(Guid Id)
        {
            return Registry.InMemoryDb().Select<Area>(c => c.Id != Guid.Empty && c.CityId == Id).ToList();
        }
        /// <summary>
        /// Unlike GetCitesByStateId, this sorts by SortingOrder descending, so a city with
        /// SortingOrder 10 is listed before one with 2.
        /// </summary>
        public List<City> GetAllCites()
        {
            return Registry.InMemoryDb().Select<City>(c => c.Id != Guid.Empty).OrderByDescending(o => o.SortingOrder).ToList();
        }

        /// <summary>
        /// Sends the address to the server, then mirrors it locally only when the reply says it was
        /// an add; model.Id is overwritten with the Id the server returns. The server's SaveResults
        /// is returned unchanged whether or not anything was stored locally.
        /// </summary>
        public async Task<SaveResults> SaveAddressAsync(Address model, Guid? Id, string email, int clientId)
        {
            var result = new SaveResults();

            var response = await Registry.ApiService().ExecuteAsync<AddAddressResponse>(new AddAddressRequest
            {
                Email = email,
                UserName = LoggedInUser.UserName,
                ClientId = clientId,
                Id = Id,
                AddressLine1 = model.AddressLine1,
                AddressLine2 = model.AddressLine2,
                Landmark = model.Landmark,
                AddressName = model.Name,
                AddressType = model.AddressType,
                Area = model.Area,
                City = model.City,
                Country = model.Country,
                State = model.State,
                Zip = model.Zip
            });
            // When IsAdd is false, this method writes nothing to the local store.
            if (response.Results.IsAdd)
            {
                model.Id = response.Results.Id;
                UpdateAddress(Registry.DbContext(), model);

            }
            return response.Results;
        }
        /// <summary>
        /// Insert-or-update keyed on address.Id: a matching row gets the listed fields copied and
        /// is saved with Update; otherwise the passed object itself is inserted.
        /// </summary>
        public void UpdateAddress(IDbContext context, Address address)
        {
            var existingAddress = context.Select<Address>(x => x.Id == address.Id).FirstOrDefault();
            if (existingAddress != null)
            {
                // Only these fields are copied onto the existing record; the coordinates and the
                // rest keep their old values.
                existingAddress.Name = address.Name;
                existingAddress.City = address.City;
                existingAddress.Landmark = address.Landmark;
                existingAddress.State = address.State;
                existingAddress.AddressLine1 = address.AddressLine1;
                existingAddress.AddressLine2 = address.AddressLine2;
                existingAddress.AddressType = address.AddressType;
                existingAddress.Country = address.Country;
                existingAddress.Zip = address.Zip;
                existingAddress.Area = address.Area;
                context.Update(existingAddress);
            }
            else
            {
                context.Insert(address);
            }
        }
        public State GetStateById(Guid Id)
        {
            return Registry.InMemoryDb().Select<State>(c => c.Id == Id).FirstOrDefault();
        }
        public Area GetAreaByName(string name)
        {
            // Matches the name exactly with ==, so the match is case-sensitive; if several areas
            // share the name, only one of them is returned.
            return Registry.InMemoryDb().Select<Area>(c => c.Name == name).FirstOrDefault();
        }
        /// <summary>
        /// Fetches one city's zones from the server and merges them into the local Area table by
        /// Id: unknown Ids are inserted, and known ones get Name and CityId overwritten on the
        /// snapshot object. Areas absent from the reply are left in place. Returns true once the
        /// loop ends; an exception from the API call propagates to the caller.
        /// </summary>
        public async Task<bool> SyncAreas(Guid cityId)
        {
            var apiService = Registry.ApiService();
            var context = Registry.InMemoryDb();
            var areasResponse = await apiService.ExecuteAsync<GetAllAreasResponse>(new GetAllAreasRequest { CityId = cityId });
            // Takes a snapshot of the known rows, whoever synced them, before the loop, so lookups
            // do not query the store once per zone.
            var existinRecords = context.Select<Area>(x => x.Id != Guid.Empty).ToArray();
            foreach (var item in areasResponse.Zones)
            {
                // Scans the snapshot once per zone, so n zones checked against m rows cost up to
                // n×m comparisons.
                var existingItem = existinRecords.Where(x => x.Id == item.Id).FirstOrDefault();
                if (existingItem == null)
                {
                    var record = new Area();
                    record.Id = item.Id.Value;
                    record.Name = item.Name;
                    record.CityId = item.CityId;
                    // Inserted rows are not added to the snapshot, so an Id that appears twice in
                    // one reply is passed to Insert twice.
                    context.Insert(record);
                }
                else
                {
                    existingItem.Name = item.Name;
                    existingItem.CityId = item.CityId;
                }
            }
            return true;
        }

        public async Task<GetValidMobileNoCustomerResponse> GetValidMobileNoAsync(string mobileNo)
        {
            return await Registry.ApiService().ExecuteAsync<GetValidMobileNoCustomerResponse>(new GetValidMobileNoCustomerRequest { mobileNo = mobileNo });
        }

        /// <summary>
        /// Runs the same merge as SyncAreas, but over every city rather than one city's zones, and
        /// also copies SortingOrder and StateId.
        /// </summary>
        public async Task<bool> SyncCities()
        {
            var apiService = Registry.ApiService();
            var context = Registry.InMemoryDb();
            var citiesResponse = await apiService.ExecuteAsync<GetAllCitiesResponse>(new GetAllCitiesRequest());
            var existinRecords = context.Select<City>(x => x.Id != Guid.Empty).ToArray();
            foreach (var item in citiesResponse.Cities)
            {
                var existingItem = existinRecords.Where(x => x.Id == item.Id).FirstOrDefault();
                if (existingItem == null)
                {
                    var record = new City();
                    record.Id = item.Id.Value;
                    record.Name = item.Name;
                    record.SortingOrder = item.SortingOrder;
                    record.StateId = item.StateId;
                    context.Insert(record);
                }
                else
                {
                    existingItem.Name = item.Name;
                    existingItem.SortingOrder = item.SortingOrder;
                    existingItem.StateId = item.StateId;
                }
            }
            return true;
        }
        /// <summary>
        /// Turns the server's items into dropdown entries; both the normal path and the catch path
        /// return the same list, so the result is never null and is empty when nothing was read.
        /// </summary>
        public async Task<List<DropDownItem>> GetValueType(string valueType)
        {
            var dropdownItems = new List<DropDownItem>();
            try
            {
               // The continuation runs whether or not the request faulted, and awaiting the
               // continuation instead of the request means a fault is seen only through
               // x.IsFaulted and is not thrown here.
               await Registry.ApiService().ExecuteAsync<GetValueTypeResponse>(new GetValueTypeRequest { ValueType = valueType })
               .ContinueWith(x =>
               {
                   //  completed successfully
                   if (x.IsCompleted && !x.IsFaulted)
                   {
                     foreach (var item in x.Result.Data)
                       {
                            // Name and Value both take the item's Name, so an item named "Home"
                            // becomes Name "Home" and Value "Home"; the item's own Value is not
                            // used.
                            dropdownItems.Add(new DropDownItem() { Name = item.Name, Value = item.Name });
                       }                        
                    }
               });
               return dropdownItems;
            }
            catch (Exception ex)
            {
                Logger.LogException("Get Value Type", ex.InnerException);
                return dropdownItems;
            }
        }

        /// <summary>
        /// Returns the server's Results flag, or logs the exception and returns false if the call
        /// throws.
        /// </summary>
        public async Task<bool> MarkLocation(MarkLocationModel model)
        {
            try
            {
                var result = await Registry.ApiService().ExecuteAsync<MarkLocationResponse>(new MarkLocationRequest { Model = model });
                return result.Results;
            }
            catch(Exception ex)
            {
                Logger.LogException("",ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes on the server first and locally second. Returns true only when the server
        /// reports Result true, a local row with addressId exists and deleting it does not throw;
        /// for example, a true reply with no local row gives false.
        /// </summary>
        public async Task<bool> DeleteAddress(Guid addressId, Guid customerId)
        {
            bool result = false;
            var response = await Registry.ApiService().ExecuteAsync<DeleteCustomerAddressResponse>(new DeleteCustomerAddressRequest { AddressId = addressId, CustomerId = customerId });
            if (response.Result)
            {
                
                var context = Registry.DbContext();
                var address = context.Select<Address>(x => x.Id == addressId).FirstOrDefault();
                if (address != null)
                {
                    try
                    {
                        context.Delete(address);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("", ex);
                        return false;
                    }
                    result = true;
                }
            }
            return result;
        }
    }
}
