/*
 * Parameterless request for the GetAllCities command; SyncCities sends it to fetch every city at
 * once.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    internal class GetAllCitiesRequest : RestRequest
    {
        public override string Resource => "api/command/GetAllCities";
    }
}
