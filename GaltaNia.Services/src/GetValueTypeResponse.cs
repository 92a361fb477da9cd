/*
 * Reply to GetValueType; Data is set to an empty list on construction, so it is not null unless
 * something replaces it.
 */
using GaltaNia.Api;
using System.Collections.Generic;

namespace GaltaNia
{
    public class GetValueTypeResponse: RestResponse
    {
        public GetValueTypeResponse()
        {
            this.Data = new List<DropDownItem>();
        }
        public ICollection<DropDownItem> Data { get; set; }
    }
}
