/*
 * Common response shape with a status text and an error list that starts out empty.
 */
using System.Collections.Generic;

namespace GaltaNia.Api
{
    public class RestResponse
    {
        public RestResponse()
        {
            Errors = new List<string>();
        }

        public List<string> Errors { get; set; }

        public string Status { get; set; }
    }
}
