/*
 * Base for API requests: a subclass supplies the path appended to the server URL and may change
 * the verb. It can also adjust the client in Prepare and react to a failed status.
 */
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;

namespace GaltaNia.Api
{
    public abstract class RestRequest
    {
        [JsonIgnore]
        public abstract string Resource { get; }

        [JsonIgnore]
        public virtual Method Method => Method.Post;

        public virtual void Prepare(HttpClient request)
        {
        }

        public virtual void OnRequestFailed(HttpStatusCode statusCode, string responseText)
        {
        }
    }
}
