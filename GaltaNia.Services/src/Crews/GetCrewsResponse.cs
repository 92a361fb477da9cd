/*
 * Response that holds the collection of crews returned for a program.
 */
using System.Collections.Generic;
using GaltaNia.Api;

namespace GaltaNia.Crews
{
    public class GetCrewsResponse : RestResponse
    {
        public ICollection<CrewModel> Data { get; set; }
    }
   
}
