/*
 * Keeps the signed-in user's profile in step across the server, the local database and the
 * in-memory LoggedInUser. Server methods build a request object, send it through
 * Registry.ApiService().ExecuteAsync and report the response's Success flag, while the UpdateDb
 * methods find the local User row by UserName, overwrite selected fields, save it and then copy
 * the same fields onto LoggedInUser. Server and local halves are separate methods, so a caller
 * that wants both must call each; a server success alone leaves the local copy unchanged. Failures
 * are mostly logged and turned into false, though some server methods let exceptions reach the
 * caller.
 */
using GaltaNia.Api;
using GaltaNia.Data;
using GaltaNia.Identity;
using GaltaNia.Logging;
using Plugin.Connectivity;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace GaltaNia
{
    public class UserProfileService : IUserProfileService
    {
        /// <summary>
        /// True only when the server reports the password as changed; a failed request throws to
        /// the caller.
        /// </summary>
        public async Task<bool> ChangePassword(Admin.ChangePasswordModel vm)
        {
            // Unlike most server methods here, an unsuccessful response is not logged.
            var response = await Registry.ApiService().ExecuteAsync<ChangePasswordResponse>(new ChangePasswordRequest() { Model = vm });
            return response.Success;
        }

        /// <summary>
        /// Returns the server's profile when the call succeeds with no errors, null when the
        /// response is null or carries errors, and the LoggedInUser snapshot only when the call
        /// throws, so a caller whose request fails gets the in-memory data rather than nothing.
        /// </summary>
        public async Task<User> GetUser()
        {
            var currentUser = Tansform();
            try
            {                
                // The profile is looked up by the signed-in UserName, not by any argument.
                var rs = await Registry.ApiService().ExecuteAsync<UserProfileResponse>(new UserProfileRequest() { UserName = LoggedInUser.UserName });
                if (rs != null && rs.Errors.Count == 0)
                {
                    return rs.model;
                }
                return null;
            }
            catch(Exception ex)
            {
                Logger.LogException("Get User", ex);
            }
            return currentUser;
        }

        /// <summary>
        /// Writes a profile edit to the local database and then to LoggedInUser; returns false when
        /// no local row matches the user's UserName or when anything throws.
        /// </summary>
        public bool UpdateDbUser(User user)
        {
            try
            {
                var dbContext = Registry.DbContext();
                // Matches on UserName only; if several rows match, only the first is updated.
                var existingUser = dbContext.Select<User>(c => c.UserName == user.UserName).FirstOrDefault();

                if (existingUser != null)
                {
                    // Only these ten contact and address fields are copied; fields such as Email,
                    // ClientId and UserName keep their stored values.
                    existingUser.FirstName = user.FirstName;
                    existingUser.LastName = user.LastName;
                    existingUser.HomePhone = user.HomePhone;
                    existingUser.Mobile = user.Mobile;
                    existingUser.Country = user.Country;
                    existingUser.City = user.City;
                    existingUser.Area = user.Area;
                    existingUser.Street = user.Street;
                    existingUser.Street2 = user.Street2;
                    existingUser.Postcode = user.Postcode;
                    dbContext.Update(existingUser);

                    // LoggedInUser is changed only after the database Update returns, so if the
                    // save throws the in-memory user keeps its old values.
                    LoggedInUser.FirstName = user.FirstName;
                    LoggedInUser.LastName = user.LastName;
                    LoggedInUser.HomePhone = user.HomePhone;
                    LoggedInUser.Mobile = user.Mobile;
                    LoggedInUser.Country = user.Country;
                    LoggedInUser.City = user.City;
                    LoggedInUser.Area = user.Area;
                    LoggedInUser.Street = user.Street;
                    LoggedInUser.Street2 = user.Street2;
                    LoggedInUser.Postcode = user.Postcode;

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.LogException("Get User", ex);
            }
            return false;
        }

        /// <summary>
        /// Sends the whole User to the server only; neither the local row nor LoggedInUser changes
        /// here, so pair it with UpdateDbUser to keep them in step. Server errors are joined with
        /// commas into one log entry, and any exception is logged and turned into false.
        /// </summary>
        public async Task<bool> UpdateUserProfileAsync(User vm)
        {
            try
            {
                var response = await Registry.ApiService().ExecuteAsync<UpdateUserProfileResponse>(new UpdateUserProfileRequest() { Model = vm });
                if (response.Success)
                {
                    return true;
                }
                else
                {
                    Logging.Logger.LogError("Update User Profile", string.Join(",", response.Errors.ToArray()));
                    return false;
                }

            }
            catch (Exception ex)
            {
                Logging.Logger.LogException("Update User Profile", ex);
                return false;
            }
        }

        /// <summary>
        /// Snapshot of LoggedInUser as a User.
        /// </summary>
        private User Tansform()
        {
            // A new User is built on each call, so changing the returned object does not alter
            // LoggedInUser.
            User user = new User();
            if (user != null)
            {
                user.Area = LoggedInUser.Area;
                user.ClientId = LoggedInUser.ClientId;
                user.ClientName = LoggedInUser.ClientName;
                user.Country = LoggedInUser.Country;
                user.Email = LoggedInUser.Email;
                user.FirstName = LoggedInUser.FirstName;
                user.LastName = LoggedInUser.LastName;
                user.HomePhone = LoggedInUser.HomePhone;
                user.IsAdministrator = LoggedInUser.IsAdministrator;
                user.Mobile = LoggedInUser.Mobile;
                user.Street = LoggedInUser.Street;
                user.Street2 = LoggedInUser.Street2;
                user.UserName = LoggedInUser.UserName;
                user.UserType = LoggedInUser.UserType;
                user.Currency = LoggedInUser.Currency;
                user.Prefix = LoggedInUser.Prefix;
                user.LastDbSendDate = LoggedInUser.LastDbSendDate;
                user.ProfilePicture = LoggedInUser.ProfilePicture;
            }
            return user;
        }

        /// <summary>
        /// Uploads a profile image stream only when the device is online and a user is signed in;
        /// it returns nothing, so callers cannot tell whether the upload ran, and exceptions from
        /// UploadAsync reach the caller.
        /// </summary>
        public async Task UploadProfileToServer(string fileName, System.IO.Stream stream)
        {
            // When offline or with no signed-in user, the method returns without logging anything.
            if (CrossConnectivity.Current.IsConnected && !string.IsNullOrWhiteSpace(LoggedInUser.UserName))
            {
                // The token is only checked for presence; it is not passed to UploadAsync.
                var token = Registry.AuthenticationService().GetToken();
                if (stream != null && !string.IsNullOrEmpty(fileName))
                {
                    if (!string.IsNullOrEmpty(token))
                    {
                        await Registry.ApiService().UploadAsync(fileName, stream);
                    }
                    else
                    {
                        Logger.LogError("OAuth Token Not Exist", "User OAuth Token does not find");
                    }
                }
                else
                {
                    Logger.LogError("File/Stream", "File or stream is corrupted");
                }
            }
        }

        /// <summary>
        /// Tells the server which image name to store as the signed-in user's profile picture;
        /// LoggedInUser.ProfilePicture is not updated here, and any exception becomes false.
        /// </summary>
        public async Task<bool> UploadUserPicture(string imageName)
        {
            try
            {
                var rs = await Registry.ApiService().ExecuteAsync<ProfilePictureResponse>(new ProfilePictureRequest() { UserName = LoggedInUser.UserName, ProfilePicture = imageName });
                return rs.Success;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Server-only name change; unlike UpdateUserProfileAsync it has no try/catch, so an
        /// exception from the request reaches the caller, while an unsuccessful response is logged
        /// and returns false.
        /// </summary>
        public async Task<bool> UpdateUserName(User vm)
        {
            var response = await Registry.ApiService().ExecuteAsync<UpdateUserNameResponse>(new UpdateUserNameRequest() { Model = vm });
            if (response.Success)
            {
                return true;
            }
            else
            {
                Logging.Logger.LogError("Update User Profile", string.Join(",", response.Errors.ToArray()));
                return false;
            }
        }

        /// <summary>
        /// Local counterpart of UpdateUserName: copies only FirstName and LastName to the stored
        /// row and then to LoggedInUser, with the same UserName lookup and false-on-miss rule as
        /// UpdateDbUser.
        /// </summary>
        public bool UpdateDbUserName(User user)
        {
            try
            {
                var dbContext = Registry.DbContext();
                var existingUser = dbContext.Select<User>(c => c.UserName == user.UserName).FirstOrDefault();

                if (existingUser != null)
                {
                    existingUser.FirstName = user.FirstName;
                    existingUser.LastName = user.LastName;

                    dbContext.Update(existingUser);

                    LoggedInUser.FirstName = user.FirstName;
                    LoggedInUser.LastName = user.LastName;

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.LogException("Update User", ex);
            }
            return false;
        }

        /// <summary>
        /// Same shape as UpdateUserProfileAsync but sends the home phone request; exceptions are
        /// caught and logged, returning false.
        /// </summary>
        public async Task<bool> UpdateUserHomePhone(User vm)
        {
            try
            {
                var response = await Registry.ApiService().ExecuteAsync<UpdateUserHomePhoneResponse>(new UpdateUserHomePhoneRequest() { Model = vm });
                if (response.Success)
                {
                    return true;
                }
                else
                {
                    Logging.Logger.LogError("Update User Profile", string.Join(",", response.Errors.ToArray()));
                    return false;
                }

            }
            catch (Exception ex)
            {
                Logging.Logger.LogException("Update User Profile", ex);
                return false;
            }
        }

        /// <summary>
        /// Updates only HomePhone, in the database first and then in LoggedInUser.
        /// </summary>
        public bool UpdateDbUserHomePhone(User user)
        {
            try
            {
                var dbContext = Registry.DbContext();
                var existingUser = dbContext.Select<User>(c => c.UserName == user.UserName).FirstOrDefault();

                if (existingUser != null)
                {
                    existingUser.HomePhone = user.HomePhone;
                    dbContext.Update(existingUser);

                    LoggedInUser.HomePhone = user.HomePhone;

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.LogException("Update User", ex);
            }
            return false;
        }

        /// <summary>
        /// As in UpdateUserName, exceptions from the request are not caught here.
        /// </summary>
        public async Task<bool> UpdateUserMobile(User vm)
        {
            var response = await Registry.ApiService().ExecuteAsync<UpdateUserMobileResponse>(new UpdateUserMobileRequest() { Model = vm });
            if (response.Success)
            {
                return true;
            }
            else
            {
                Logging.Logger.LogError("Update User Profile", string.Join(",", response.Errors.ToArray()));
                return false;
            }
        }

        /// <summary>
        /// Mobile-only version of UpdateDbUser, with the same lookup and return rules.
        /// </summary>
        public bool UpdateDbUserMobile(User user)
        {
            try
            {
                var dbContext = Registry.DbContext();
                var existingUser = dbContext.Select<User>(c => c.UserName == user.UserName).FirstOrDefault();

                if (existingUser != null)
                {
                    existingUser.Mobile = user.Mobile;
                    dbContext.Update(existingUser);

                    LoggedInUser.Mobile = user.Mobile;

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.LogException("Update User", ex);
            }
            return false;
        }

        /// <summary>
        /// City change on the server; exceptions propagate, and an unsuccessful response logs its
        /// errors and returns false.
        /// </summary>
        public async Task<bool> UpdateUserCity(User vm)
        {
            var response = await Registry.ApiService().ExecuteAsync<UpdateUserCityResponse>(new UpdateUserCityRequest() { Model = vm });
            if (response.Success)
            {
                return true;
            }
            else
            {
                Logging.Logger.LogError("Update User Profile", string.Join(",", response.Errors.ToArray()));
                return false;
            }
        }

        /// <summary>
        /// City-only version of UpdateDbUser; LoggedInUser.City changes only when a matching local
        /// row was found and saved.
        /// </summary>
        public bool UpdateDbUserCity(User user)
        {
            try
            {
                var dbContext = Registry.DbContext();
                var existingUser = dbContext.Select<User>(c => c.UserName == user.UserName).FirstOrDefault();

                if (existingUser != null)
                {
                    existingUser.City = user.City;
                    dbContext.Update(existingUser);

                    LoggedInUser.City = user.City;

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.LogException("Update User", ex);
            }
            return false;
        }
    }
}
