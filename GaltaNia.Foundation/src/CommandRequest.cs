/*
 * Describes a POST to the server's command endpoint, with the route built from Name as
 * api/command/{Name}. Only Data goes into the JSON body; Name, Resource, Method and ApiKey are all
 * marked JsonIgnore.
 */
using GaltaNia.Api;
using Newtonsoft.Json;

namespace GaltaNia
{
    public class CommandRequest : RestRequest
    {
        [JsonIgnore]
        public virtual string Name { get; set; }

        [JsonIgnore]
        public override string Resource
        {
            get
            {
                return "api/command/" + Name;
            }
        }

        [JsonProperty("Data")]
        public string Data { get; set; }
        
        [JsonIgnore]
        public override Method Method
        {
            get
            {
                return Method.Post;
            }
        }

        [JsonIgnore]
        public string ApiKey { get; internal set; }
    }
}
