/*
 * Request to the UpdateCrewView resource that carries one employee ID; it is visible only inside
 * this assembly.
 */
using Newtonsoft.Json;
using GaltaNia.Api;
using System;
namespace GaltaNia.Crews
{
    class UpdateCrewViewRequest : RestRequest
    {
        public override string Resource => "api/command/UpdateCrewView";
        public Guid EmployeeId { get; set; }
    }
    
}
