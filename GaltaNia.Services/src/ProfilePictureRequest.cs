/*
 * Request for the ProfilePicture command, carrying a user name and the picture as a string.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class ProfilePictureRequest : RestRequest
    {
        public override string Resource => "api/command/ProfilePicture";

        public string UserName { get; set; }
        public string ProfilePicture { get; set; }
    }
}
