/*
 * Reply to the ProfilePicture command, reduced to one Success flag.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class ProfilePictureResponse : RestResponse
    {
        public bool Success { get; set; }
    }
}
