/*
 * Request for a single crew that names the GetCrew resource and carries the crew and sub-program
 * IDs to look up.
 */
using Newtonsoft.Json;
using GaltaNia.Api;
using System;
namespace GaltaNia.Crews
{
    public class GetCrewRequest : RestRequest
    {
        public override string Resource =>  "api/command/GetCrew";
        public Guid CrewId { get; set; }
        public Guid SubProgramId { get; set; }
    }
    
}
