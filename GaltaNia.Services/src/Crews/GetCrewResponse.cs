/*
 * Response for a single crew lookup, whose Data holds the crew model.
 */
using GaltaNia.Api;

namespace GaltaNia.Crews
{
  
    public class GetCrewResponse : RestResponse
    {
        public CrewModel Data { get; set; }
    }
   
}
