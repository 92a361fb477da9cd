/*
 * User profile contract. Each editable field (name, home phone, mobile, city) has an async Update
 * call that takes a User and a synchronous UpdateDb counterpart, and both report a Boolean.
 */
using GaltaNia;
using GaltaNia.Identity;
using System;
using System.IO;
using System.Threading.Tasks;

namespace GaltaNia {

	public interface IUserProfileService {

		/// <summary>
		/// Unlike IAdminService.ChangePassword, a failed request is not caught.
		/// </summary>
		Task<bool> ChangePassword(Admin.ChangePasswordModel vm);

		/// <summary>
		/// Returns a bare Task with no result value, unlike UploadUserPicture, which reports a
		/// Boolean.
		/// </summary>
		Task UploadProfileToServer(string fileName, Stream stream);

		Task<Boolean> UploadUserPicture(String imageName);

		Task<GaltaNia.Identity.User> GetUser();

		Task<Boolean> UpdateUserProfileAsync(GaltaNia.Identity.User vm);

		Boolean UpdateDbUser(GaltaNia.Identity.User user);

		Task<Boolean> UpdateUserName(GaltaNia.Identity.User vm);

		Boolean UpdateDbUserName(GaltaNia.Identity.User user);

		Task<Boolean> UpdateUserHomePhone(GaltaNia.Identity.User vm);

		Boolean UpdateDbUserHomePhone(GaltaNia.Identity.User user);

		Task<Boolean> UpdateUserMobile(GaltaNia.Identity.User vm);

		Boolean UpdateDbUserMobile(GaltaNia.Identity.User user);

		Task<Boolean> UpdateUserCity(GaltaNia.Identity.User vm);

		Boolean UpdateDbUserCity(GaltaNia.Identity.User user);

	}

}
