/*
 * Reply shape for the GetAllZones command: a list of zones, each with an Id, a name and a parent
 * city Id, which SyncAreas merges into local Area rows.
 */
using System;
using System.Collections.Generic;
using GaltaNia.Api;

namespace GaltaNia
{
    internal class GetAllAreasResponse : RestResponse
    {
        public GetAllAreasResponse()
        {
            Zones = new List<ZoneModel>();
        }
        public ICollection<ZoneModel> Zones { get; set; }
    }

    public class ZoneModel
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public Guid? CityId { get; set; }
    }
}
