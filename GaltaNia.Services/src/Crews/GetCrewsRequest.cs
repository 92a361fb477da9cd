/*
 * Request for all crews in one program, identified by its program ID.
 */
using Newtonsoft.Json;
using GaltaNia.Api;
using System;
namespace GaltaNia.Crews
{
    public class GetCrewsRequest : RestRequest
    {
        public override string Resource => "api/command/GetCrews";
        public Guid ProgramId { get; set; }
    }
    
}
