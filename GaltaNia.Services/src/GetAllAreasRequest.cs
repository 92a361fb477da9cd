/*
 * Asks GetAllZones for the zones under the one city given by CityId.
 */
using System;
using GaltaNia.Api;

namespace GaltaNia
{
    internal class GetAllAreasRequest : RestRequest
    {
        public override string Resource => "api/command/GetAllZones";
        public Guid CityId { get; set; }
    }
}
