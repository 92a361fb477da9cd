/*
 * Request for the GetValidEmail command, carrying the single email address to check.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class GetValidEmailRequest : RestRequest
    {
        public override string Resource => "api/command/GetValidEmail";

        public string Email { get; set; }
    }
}
