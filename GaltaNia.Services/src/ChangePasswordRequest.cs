/*
 * Request for the ChangeUserPassword command, sending the whole Admin.ChangePasswordModel as its
 * only payload property.
 */
using GaltaNia.Api;
using GaltaNia.Identity;

namespace GaltaNia
{
    public class ChangePasswordRequest : RestRequest
    {
        public override string Resource => "api/command/ChangeUserPassword";

        public Admin.ChangePasswordModel Model { get; set; }
    }
}
