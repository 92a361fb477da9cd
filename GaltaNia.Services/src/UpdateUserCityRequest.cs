/*
 * Request for UpdateUserCity, sending the whole User object as its payload.
 */
using GaltaNia.Api;
using GaltaNia.Identity;

namespace GaltaNia
{
    public class UpdateUserCityRequest : RestRequest
    {
        public override string Resource => "api/command/UpdateUserCity";

        public User Model { get; set; }
    }
}
