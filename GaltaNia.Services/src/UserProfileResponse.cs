/*
 * Reply to UserProfile, holding the user's data in the lower-case model property.
 */
using GaltaNia.Api;
using GaltaNia.Identity;

namespace GaltaNia
{
    public class UserProfileResponse : RestResponse
    {
        public User model { get; set; }
    }
}
