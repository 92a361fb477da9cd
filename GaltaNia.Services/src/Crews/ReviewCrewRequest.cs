/*
 * Request that sends a ReviewCrewModel to the ReviewCrew resource; it is visible only inside this
 * assembly.
 */
using Newtonsoft.Json;
using GaltaNia.Api;
namespace GaltaNia.Crews
{
    class ReviewCrewRequest : RestRequest
    {
        public override string Resource =>  "api/command/ReviewCrew";
        public ReviewCrewModel Model { get; set; }
    }
    
}
