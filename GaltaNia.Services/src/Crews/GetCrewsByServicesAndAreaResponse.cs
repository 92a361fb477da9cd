/*
 * Response that carries the collection of employee search results for that request.
 */
using System.Collections.Generic;
using GaltaNia.Api;

namespace GaltaNia.Crews
{
    public class GetCrewsByServicesAndAreaResponse : RestResponse
    {
        public ICollection<EmployeeSearchModel> Data { get; set; }
    }
}
