/*
 * Request for GetValueType, naming which value type's list to fetch.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class GetValueTypeRequest : RestRequest
    {
        public override string Resource => "api/command/GetValueType";

        public string ValueType { get; set; }
       
    }
}
