/*
 * Request for employees who match a set of service IDs within an area, on a given date and
 * timeframe. It is sent to the GetCrewsByServicesAndArea resource.
 */
using Newtonsoft.Json;
using GaltaNia.Api;
using System;
namespace GaltaNia.Crews
{
    public class GetCrewsByServicesAndAreaRequest : RestRequest
    {
        public override string Resource => "api/command/GetCrewsByServicesAndArea";
        public Guid[] ServiceIds { get; set; }
        public string Area { get; set; }
        public string Timeframe { get; set; }
        public DateTime Date { get; set; }
    }

}
