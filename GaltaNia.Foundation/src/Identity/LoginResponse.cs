/*
 * Holds the login reply exactly as the server names its fields, with every field a string and no
 * parsing or checks of its own.
 */
namespace GaltaNia.Identity
{
    /// <summary>
    /// The token endpoint's reply; field names follow the server's JSON. addresses and phones are
    /// JSON strings, error and error_description are set only on a refused login.
    /// </summary>
    public class LoginResponse
    {
        public string access_token { get; set; }
        public string userName { get; set; }
        public string userType { get; set; }
        public string clientId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string rating { get; set; }
        public string reviewcount { get; set; }
        public string email { get; set; }
        public string mobile { get; set; }
        public string homePhone { get; set; }
        public string isAdministrator { get; set; }
        public string street { get; set; }
        public string street2 { get; set; }
        public string area { get; set; }
        public string country { get; set; }
        public string clientName { get; set; }
        public string currency { get; set; }
        public string customerId { get; set; }
        public string userId { get; set; }
        public string prefix { get; set; }
        public string profilePicture { get; set; }
        public string landMark { get; set; }
        public string permissions { get; set; }
        public string mobileVersion { get; set; }
        public string mobileMinVersion { get; set; }
        public string addresses { get; set; }
        public string phones { get; set; }
        /// <summary>
        /// A null error is the sign of an accepted login, so test it before reading the other
        /// fields.
        /// </summary>
        public string error { get; set; }
        public string error_description { get; set; }
    }
}
