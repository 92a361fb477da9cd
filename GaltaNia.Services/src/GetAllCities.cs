/*
 * Reply shape for GetAllCities: each CityModel carries an Id, a name, a parent state Id and a
 * sorting order, which SyncCities merges into local City rows.
 */
using System;
using System.Collections.Generic;
using GaltaNia.Api;

namespace GaltaNia
{
    internal class GetAllCitiesResponse : RestResponse
    {
        public GetAllCitiesResponse()
        {
            Cities = new List<CityModel>();
        }
        public ICollection<CityModel> Cities { get; set; }
    }

    public class CityModel
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public Guid? StateId { get; set; }
        public int SortingOrder { get; set; }

    }
}
