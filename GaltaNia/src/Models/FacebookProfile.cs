using Newtonsoft.Json;

namespace GaltaNia.Models
{
    /// <summary>
    /// The fields Login asks Facebook for (email, first_name, last_name).
    /// </summary>
    public class FacebookProfile
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }
    }
}
