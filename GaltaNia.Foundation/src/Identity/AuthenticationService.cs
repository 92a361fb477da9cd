/*
 * Signs a user in against the server's token endpoint when the device is online, or against
 * locally stored users when it is not, and keeps the session in two static fields and the static
 * LoggedInUser profile. An online login posts a password grant, compares the app version with the
 * server's, copies the profile into LoggedInUser, upserts the User row and syncs addresses and
 * phones into the database. Offline and automatic logins rebuild the same profile from a stored
 * User row. Logins other than AutoLogin first clear CurrentLoginDate on all stored users and then
 * mark one; AutoLogin later looks for that marker, and Logout clears it again.
 */
using GaltaNia.Api;
using GaltaNia.Cache;
using GaltaNia.Data;
using GaltaNia.Logging;
using Plugin.AzurePushNotification;
using Plugin.Connectivity;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace GaltaNia.Identity
{
    public class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// Static, so every AuthenticationService instance shares the same token and user name;
        /// they are set on each successful login and cleared by Logout.
        /// </summary>
        private static string _OAuthToken = string.Empty;
        private static string _UserName = string.Empty;

        /// <summary>
        /// Sizes are in bytes and the iteration count feeds PBKDF2; VerifyPassword requires a
        /// stored value to match both sizes, so changing them makes hashes already stored fail
        /// verification.
        /// </summary>
        private const int PasswordSaltSize = 16;
        private const int PasswordHashSize = 32;
        private const int PasswordIterations = 10000;

        /// <summary>
        /// Prefixes the stored token with the Bearer scheme; before any login, or after Logout,
        /// this yields "Bearer " with an empty token.
        /// </summary>
        public string GetToken()
        {
            return "Bearer " + _OAuthToken;
        }

        /// <summary>
        /// Returns SuccessVersionOutdated without storing a session when the app is below the
        /// server's minimum version, SuccessUpdateRequired or Success after a full sign-in,
        /// UserLocked or Failed for refused credentials or network errors, and Error for any other
        /// exception, which is logged. Offline it returns the result of the local check.
        /// </summary>
        public async Task<SignInStatus> LoginAsync(string email, string password, string loginFrom)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    using (var httpClient = new HttpClient())
                    {
                        // Caps the buffered response at 256,000 bytes.
                        httpClient.MaxResponseContentBufferSize = 256000;
                        var tokenUri = GetUri(loginFrom);
                        // Form-encoded password grant; both values are escaped so an & or = inside
                        // a password cannot split the form, and null becomes an empty value.
                        var content = new StringContent(string.Format("grant_type=password&username={0}&password={1}", Uri.EscapeDataString(email ?? string.Empty), Uri.EscapeDataString(password ?? string.Empty)), System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");

                        //make request
                        var httpResponse = await httpClient.PostAsync(tokenUri, content);

                        // Read before the status check because both the success and the error
                        // branch parse this body.
                        var stringContent = await httpResponse.Content.ReadAsStringAsync();
                        if (httpResponse.IsSuccessStatusCode)
                        {
                            var results = JsonSerializer.DeserializeObjectSafe<LoginResponse>(stringContent);
                            var addresses = new List<Address>();
                            var phones = new List<Phone>();

                            // Addresses and phones arrive as JSON strings inside the login
                            // response and are deserialized a second time; when absent the lists
                            // stay empty.
                            if (results.addresses != null)
                            {
                                addresses = JsonSerializer.DeserializeObjectSafe<List<Address>>(results.addresses);
                            }
                            if (results.phones != null)
                            {
                                phones = JsonSerializer.DeserializeObjectSafe<List<Phone>>(results.phones);
                            }

                            // Compares dates encoded in version strings; see GetDateFromVersion.
                            var status = CheckVersion(results);

                            // Returning here, before the token and profile are assigned, leaves
                            // any earlier session state and the database untouched.
                            if(status == SignInStatus.SuccessVersionOutdated)
                            {
                                Logger.LogInformation("App Version Out Dated", "App is block user app version is {0}.", AppSettings.MobileVersion);
                                return SignInStatus.SuccessVersionOutdated;
                            }

                            _OAuthToken = results.access_token;
                            LoggedInUser.UserName = _UserName = results.userName;
                            LoggedInUser.UserType = results.userType;
                            // A null clientId converts to 0; a value that cannot be converted
                            // throws, and the general catch below turns that into Error.
                            LoggedInUser.ClientId = Convert.ToInt32(results.clientId);
                            LoggedInUser.FirstName = results.firstName;
                            LoggedInUser.LastName = results.lastName;
                            LoggedInUser.Rating = results.rating;
                            LoggedInUser.ReviewCount = results.reviewcount;
                            LoggedInUser.Email = results.email;
                            LoggedInUser.Mobile = results.mobile;
                            LoggedInUser.HomePhone = results.homePhone;
                            LoggedInUser.IsAdministrator = Convert.ToBoolean(results.isAdministrator);
                            LoggedInUser.Street = results.street;
                            LoggedInUser.Street2 = results.street2;
                            LoggedInUser.Area = results.area;
                            LoggedInUser.Country = results.country;
                            LoggedInUser.ClientName = results.clientName;
                            LoggedInUser.LastLoginDate = DateTime.Now;
                            LoggedInUser.Currency = results.currency;
                            // A null or empty id maps to Guid.Empty, while a malformed one throws
                            // in Guid.Parse and the login ends as Error.
                            LoggedInUser.CustomerId = !string.IsNullOrEmpty(results.customerId) ? Guid.Parse(results.customerId) : Guid.Empty;
                            LoggedInUser.Id = !string.IsNullOrEmpty(results.userId) ? Guid.Parse(results.userId) : Guid.Empty;
                            // Blank currency falls back to PKR for the session only; UpdateUser
                            // stores the server's value as received.
                            if (string.IsNullOrWhiteSpace(LoggedInUser.Currency))
                            {
                                LoggedInUser.Currency = "PKR";
                            }
                            LoggedInUser.Prefix = results.prefix;
                            LoggedInUser.ProfilePicture = results.profilePicture;
                            LoggedInUser.Landmark = results.landMark;
                            // Persists the profile with a fresh password hash; the returned date
                            // is the stored LastDbSendDate, which a first login sets ten hours in
                            // the past and a returning user keeps at its earlier value.
                            LoggedInUser.LastDbSendDate = UpdateUser(results,password);

                            var context = Registry.DbContext();
                            // DeleteAddresses removes stored addresses whose Id is not in the
                            // server's list; it is skipped when the server sent none, so an empty
                            // list leaves local addresses as they are. The loop below then updates
                            // or inserts each server address.
                            if (addresses.Any())
                            {
                                DeleteAddresses(context, addresses.Select(x => x.Id).ToList());

                            }

                            foreach (var address in addresses)
                            {
                                UpdateUserAddress(context, address);
                            }

                            // Phones are only updated or inserted; stored phones missing from the
                            // response remain.
                            foreach (var phone in phones)
                            {
                                UpdateUserPhone(context, phone);
                            }

                            Logger.LogInformation("Login Successfull", "User Logged In.");
                            // Invalidated after all writes so cached reads pick up the new user,
                            // addresses and phones.
                            InMemoryCache.Invalidate();

                            // An update-required status still completes the sign-in; the caller
                            // decides how to prompt for the update.
                            if (status == SignInStatus.SuccessUpdateRequired)
                            {
                                return SignInStatus.SuccessUpdateRequired;
                            }
                            else
                            {
                                return SignInStatus.Success;
                            }

                        }
                        else
                        {
                            // Error bodies are parsed for the OAuth error code: user_blocked and
                            // invalid_grant store the server's description for display, while any
                            // other code or an empty body is logged and reported as Failed.
                            if (!string.IsNullOrEmpty(stringContent))
                            {
                                var tokenError = JsonSerializer.DeserializeObjectSafe<LoginResponse>(stringContent);
                                if (tokenError.error == "user_blocked")
                                {
                                    LoggedInUser.BlockReason = tokenError.error_description;
                                    return SignInStatus.UserLocked;
                                }
                                if (tokenError.error == "invalid_grant")
                                {
                                    LoggedInUser.FaildReason = tokenError.error_description;
                                    return SignInStatus.Failed;
                                }
                              
                            }
                            Logger.LogError("Login Failed", stringContent);
                            return SignInStatus.Failed;

                        }
                    }

                }
                else
                {
                    // No connection: credentials are checked against stored users only.
                    return LoginFromDb(email, password) ? SignInStatus.Success : SignInStatus.Failed;
                }
            }
            catch (HttpRequestException)
            {
                // Network-level failures count as Failed rather than Error and are not logged.
                return SignInStatus.Failed;
            }
            catch (Exception ex)
            {
                Logger.LogException("Login Failed", ex);
                return SignInStatus.Error;
            }
        }

        /// <summary>
        /// Finds the stored user by email, not by Id, then inserts a new row or overwrites the
        /// found row with the server profile, its Id included. The password is hashed with a new
        /// salt on every call.
        /// </summary>
        private DateTime? UpdateUser(LoginResponse results, string password)
        {
            var context = Registry.DbContext();
            var user = context.Query<User>(c => c.Email == results.email).FirstOrDefault();
            if (user == null)
            {
                user = new User
                {
                    Id = Guid.Parse(results.userId),
                    Area =results.area,
                    ClientId =Convert.ToInt32(results.clientId),
                    ClientName =results.clientName,
                    Country =results.country,
                    Email =results.email,
                    FirstName =results.firstName,
                    LastName =results.lastName,
                    Rating =results.rating,
                    ReviewCount =results.reviewcount,
                    HomePhone =results.homePhone,
                    IsAdministrator =Convert.ToBoolean(results.isAdministrator),
                    Mobile =results.mobile,
                    OAuthToken =results.access_token,
                    Password =HashPassword(password),
                    Street =results.street,
                    Street2=results.street2,
                    Landmark =results.landMark,
                    UserName =results.userName,
                    UserType =results.userType,
                    LastLogin =DateTime.Now,
                    PermissionSet =results.permissions,
                    Currency =results.currency,
                    Prefix = results.prefix,
                    LastDbSendDate = DateTime.Now.AddHours(-10),
                    ProfilePicture = results.profilePicture,
                    CurrentLoginDate = DateTime.Now,
                    CustomerId = !string.IsNullOrEmpty(results.customerId) ? Guid.Parse(results.customerId) : Guid.Empty
                };
                // Runs before the insert, so the new row is the only one left with a
                // CurrentLoginDate and AutoLogin will pick it.
                LogoutAllAutoLoginUsers();
                context.Insert(user);

            }
            else
            {
                user.Id =Guid.Parse(results.userId);
                user.Area =results.area;
                user.ClientId =Convert.ToInt32(results.clientId);
                user.ClientName =results.clientName;
                user.Country =results.country;
                user.Email =results.email;
                user.FirstName =results.firstName;
                user.LastName =results.lastName;
                user.Rating =results.rating;
                user.ReviewCount =results.reviewcount;
                user.HomePhone =results.homePhone;
                user.IsAdministrator =Convert.ToBoolean(results.isAdministrator);
                user.Mobile =results.mobile;
                user.OAuthToken =results.access_token;
                user.Password =HashPassword(password);
                user.Street =results.street;
                user.Street2 =results.street2;
                user.UserName =results.userName;
                user.UserType =results.userType;
                user.Landmark =results.landMark;
                user.LastLogin =DateTime.Now;
                user.PermissionSet =results.permissions;
                user.Currency =results.currency;
                user.Prefix =results.prefix;
                user.ProfilePicture =results.profilePicture;
                user.CurrentLoginDate = DateTime.Now;
                user.CustomerId = !string.IsNullOrEmpty(results.customerId) ? Guid.Parse(results.customerId) : Guid.Empty;
                LogoutAllAutoLoginUsers();
                context.Update(user);

            }
            return user.LastDbSendDate;
        }

        /// <summary>
        /// Puts device details in the query when the device-info plugin is supported, otherwise
        /// loginFrom alone; a null loginFrom becomes an empty parameter in both cases.
        /// </summary>
        private static Uri GetUri(string loginFrom)
        {
            var url = AppSettings.ServerUrl + "token?";
            if (CrossDeviceInfo.IsSupported)
            {
                var crossDeviceInfo = CrossDeviceInfo.Current;
                url += string.Format("deviceId={0}&idom={1}&model={2}&plateform={3}&version={4}&appVersion={5}&loginFrom={6}",
                    crossDeviceInfo.Id, crossDeviceInfo.Idiom.ToString(), crossDeviceInfo.Model,
                    crossDeviceInfo.Platform.ToString(), crossDeviceInfo.Version, AppSettings.MobileVersion, loginFrom);
                return new Uri(url);
            }
            url += string.Format("loginFrom={0}", !string.IsNullOrEmpty(loginFrom) ? loginFrom : "");
            return new Uri(url);
        }

        private SignInStatus CheckVersion(LoginResponse results)
        {
            DateTime appDate = GetDateFromVersion(AppSettings.MobileVersion);
            DateTime serverMobileDate = GetDateFromVersion(results.mobileVersion);
            DateTime serverMobileMinDate = GetDateFromVersion(results.mobileMinVersion);

            if (appDate < serverMobileMinDate)
            {
                return SignInStatus.SuccessVersionOutdated;
            }

            if (appDate < serverMobileDate)
            {
                return SignInStatus.SuccessUpdateRequired;
            }
            return SignInStatus.Success;
            
        }

        /// <summary>
        /// Several stored users may share an email, and the first whose password verifies wins.
        /// isLegacy then describes that user's record, because the loop breaks right after the
        /// match.
        /// </summary>
        private bool LoginFromDb(string email, string password)
        {
            var context = Registry.DbContext();
            var candidates = context.Select<User>(c => c.Email == email).ToList();
            User user = null;
            bool isLegacy = false;
            foreach (var candidate in candidates)
            {
                if (VerifyPassword(password, candidate.Password, out isLegacy))
                {
                    user = candidate;
                    break;
                }
            }
            if (user == null)
            {
                return false;
            }
            // A match against an old plain-text record upgrades it to the salted hash format in
            // the same Update below.
            if (isLegacy)
            {
                user.Password = HashPassword(password);
            }
            // Fills the session from the row and sets LastLogin; then CurrentLoginDate is set,
            // other users' markers are cleared, and only after that is this row saved.
            LoginFromDb(user);
            user.CurrentLoginDate = DateTime.Now;
            LogoutAllAutoLoginUsers();
            context.Update(user);
            InMemoryCache.Invalidate();
            return true;
        }

        /// <summary>
        /// Produces salt:hash with both parts in Base64: 16 random bytes become 24 characters and
        /// the 32-byte PBKDF2 output 44, so a stored value is 69 characters. A null password is
        /// hashed as an empty string.
        /// </summary>
        private static string HashPassword(string password)
        {
            var salt = new byte[PasswordSaltSize];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            // This Rfc2898DeriveBytes constructor uses HMAC-SHA1.
            using (var kdf = new Rfc2898DeriveBytes(password ?? string.Empty, salt, PasswordIterations))
            {
                return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(kdf.GetBytes(PasswordHashSize));
            }
        }

        /// <summary>
        /// A value in salt:hash form with the expected byte lengths is checked by deriving the hash
        /// again with the stored salt, and a mismatch there returns false with isLegacy still
        /// false. Anything else, bad Base64 included, is treated as an old record, compared
        /// directly as text, and flagged with isLegacy.
        /// </summary>
        private static bool VerifyPassword(string password, string stored, out bool isLegacy)
        {
            isLegacy = false;
            var parts = (stored ?? string.Empty).Split(':');
            if (parts.Length == 2)
            {
                try
                {
                    var salt = Convert.FromBase64String(parts[0]);
                    var expected = Convert.FromBase64String(parts[1]);
                    if (salt.Length == PasswordSaltSize && expected.Length == PasswordHashSize)
                    {
                        using (var kdf = new Rfc2898DeriveBytes(password ?? string.Empty, salt, PasswordIterations))
                        {
                            var actual = kdf.GetBytes(PasswordHashSize);
                            // ORs every byte difference together instead of returning at the first
                            // mismatch, so the comparison always walks all 32 bytes; diff stays 0
                            // only when all bytes match.
                            int diff = 0;
                            for (int i = 0; i < PasswordHashSize; i++)
                            {
                                diff |= actual[i] ^ expected[i];
                            }
                            return diff == 0;
                        }
                    }
                }
                catch (FormatException)
                {
                }
            }
            isLegacy = true;
            return stored == password;
        }

        /// <summary>
        /// Restores the session from a stored row, including the token saved at the last online
        /// login. It changes LastLogin on the object but leaves saving to the caller, and returns
        /// false only for a null user.
        /// </summary>
        private bool LoginFromDb(User user)
        {
            if (user == null)
            {
                return false;
            }
            user.LastLogin = DateTime.Now;

            _UserName = user.UserName;

            _OAuthToken = user.OAuthToken;
            LoggedInUser.UserName = user.UserName;
            LoggedInUser.UserType = user.UserType;
            LoggedInUser.ClientId = user.ClientId;
            LoggedInUser.FirstName = user.FirstName;
            LoggedInUser.LastName = user.LastName;
            LoggedInUser.Rating = user.Rating;
            LoggedInUser.ReviewCount = user.ReviewCount;
            LoggedInUser.Email = user.Email;
            LoggedInUser.Mobile = user.Mobile;
            LoggedInUser.HomePhone = user.HomePhone;
            LoggedInUser.IsAdministrator = user.IsAdministrator;
            LoggedInUser.Street = user.Street;
            LoggedInUser.Street2 = user.Street2;
            LoggedInUser.Area = user.Area;
            LoggedInUser.Country = user.Country;
            LoggedInUser.ClientName = user.ClientName;
            LoggedInUser.Landmark = user.Landmark;
            LoggedInUser.LastLoginDate = user.LastLogin;
            LoggedInUser.Currency = user.Currency;
            LoggedInUser.Prefix = user.Prefix;
            LoggedInUser.LastDbSendDate = user.LastDbSendDate;
            LoggedInUser.ProfilePicture = user.ProfilePicture;
            LoggedInUser.CustomerId = user.CustomerId.HasValue ? user.CustomerId.Value : Guid.Empty;
            LoggedInUser.Id = user.Id;
            InMemoryCache.Invalidate();
            return true;
        }

        private DateTime GetDateFromVersion(string mobileVersion)
        {
            DateTime date = new DateTime();
            var mv = mobileVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (mv.Length == 4)
            {
                date = new DateTime(Convert.ToInt32("20" + mv[0]), Convert.ToInt32(mv[1]), Convert.ToInt32(mv[2]), Convert.ToInt32(mv[3]), 0, 0);
                return date;
            }
            return date;
        }

        /// <summary>
        /// Upserts by Id: an existing row gets every field copied from the server address,
        /// otherwise the server object itself is inserted.
        /// </summary>
        private void UpdateUserAddress(IDbContext context, Address address)
        {
            var userAddress = context.Select<Address>(x => x.Id == address.Id).FirstOrDefault();
            if (userAddress != null)
            {
                userAddress.Id = address.Id;
                userAddress.Name = address.Name;
                userAddress.State = address.State;
                userAddress.City = address.City;
                userAddress.AddressLine1 = address.AddressLine1;
                userAddress.AddressLine2 = address.AddressLine2;
                userAddress.AddressType = address.AddressType;
                userAddress.Country = address.Country;
                userAddress.Zip = address.Zip;
                userAddress.Area = address.Area;
                userAddress.CustomerId = address.CustomerId;
                userAddress.Latitude =address.Latitude;
                userAddress.Landmark =address.Landmark;
                userAddress.Longitude = address.Longitude;
                context.Update(userAddress);
            }
            else {
                context.Insert(address);
            }
        }

        /// <summary>
        /// Keeps the rows whose Id is in ids and deletes every other stored address, so the table
        /// holds only addresses the server returned.
        /// </summary>
        private void DeleteAddresses(IDbContext context, List<Guid> ids)
        {

            var addresses = context.Select<Address>(x => ids.Contains(x.Id) == false).ToList();
            foreach (var address in addresses)
            {
                context.Delete(address);
            }
        }

        /// <summary>
        /// Same upsert by Id as UpdateUserAddress, for phones.
        /// </summary>
        private void UpdateUserPhone(IDbContext context, Phone phone)
        {
            var userPhone = context.Select<Phone>(x => x.Id == phone.Id).FirstOrDefault();
            if (userPhone != null)
            {
                userPhone.Id = phone.Id;
                userPhone.IsPrimary = phone.IsPrimary;
                userPhone.PhoneNumber = phone.PhoneNumber;
                userPhone.PhoneType = phone.PhoneType;
                userPhone.CustomerId = phone.CustomerId;

                context.Update(userPhone);
            }
            else
            {
                context.Insert(phone);
            }
        }

        /// <summary>
        /// Null after Logout, and an empty string before the first login.
        /// </summary>
        public string GetUserName()
        {
            return _UserName;
        }

        /// <summary>
        /// Clears CurrentLoginDate, the marker AutoLogin searches for, on every stored user that
        /// has one; logins call this and then mark a single user.
        /// </summary>
        private void LogoutAllAutoLoginUsers()
        {
            var context = Registry.DbContext();
            var users = context.Select<User>(c=>c.CurrentLoginDate!=null).ToArray();
            
            foreach (var user in users)
            {
                user.CurrentLoginDate = null;
                context.Update(user);
                InMemoryCache.Invalidate();
            }
        }

        /// <summary>
        /// Resets the token and profile, sets LastLoginDate to now, and clears every stored
        /// auto-login marker so AutoLogin finds no user. It also removes addresses and phones from
        /// the in-memory database and always returns true.
        /// </summary>
        public bool Logout()
        {
            _OAuthToken = string.Empty;
            _UserName = null;
            LoggedInUser.UserName = null;
            LoggedInUser.UserType = null;
            LoggedInUser.ClientId = 0;
            LoggedInUser.FirstName = null;
            LoggedInUser.LastName = null;
            LoggedInUser.Rating = null;
            LoggedInUser.ReviewCount = null;
            LoggedInUser.Email = null;
            LoggedInUser.Mobile = null;
            LoggedInUser.HomePhone = null;
            LoggedInUser.IsAdministrator = false;
            LoggedInUser.Street = null;
            LoggedInUser.Street2 = null;
            LoggedInUser.Area = null;
            LoggedInUser.Country = null;
            LoggedInUser.ClientName = null;
            LoggedInUser.LastLoginDate = DateTime.Now;
            LoggedInUser.Currency = null;
            LoggedInUser.Prefix = null;
            LoggedInUser.LastDbSendDate = null;
            LoggedInUser.Landmark = null;
            LoggedInUser.ProfilePicture = null;
            LogoutAllAutoLoginUsers();
            ClearUserData();
            InMemoryCache.Invalidate();
            return true;

        }

        /// <summary>
        /// Deletes through Registry.InMemoryDb; the filters match only rows with a non-null Name or
        /// PhoneNumber.
        /// </summary>
        private void ClearUserData()
        {
            var inMemoryContext = Registry.InMemoryDb();
            var addresses = inMemoryContext.Select<Address>(g => g.Name != null).ToArray();
            foreach(var address in addresses)
            {
                inMemoryContext.Delete(address);
            }

            var phones = inMemoryContext.Select<Phone>(g => g.PhoneNumber != null).ToArray();
            foreach(var phone in phones)
            {
                inMemoryContext.Delete(phone);
            }

        }

        /// <summary>
        /// Picks the stored user with the latest CurrentLoginDate no earlier than today's midnight
        /// minus three hours, that is 21:00 the previous day. At 08:00, a marker set at 22:30 the
        /// night before qualifies and one set at 20:00 does not. Returns false when the setting is
        /// off or no user qualifies.
        /// </summary>
        public bool AutoLogin()
        {
            if (AppSettings.AutoLoginEnabled)
            {
                var checkDate = DateTime.Now.Date.AddHours(-3);
                var context = Registry.DbContext();
                
                var user = context.Select<User>(c => c.CurrentLoginDate != null && c.CurrentLoginDate >= checkDate).OrderByDescending(c => c.CurrentLoginDate).FirstOrDefault();
                if (user == null)
                {
                    return false;
                }
                LoginFromDb(user);
                // Saves the LastLogin set by LoginFromDb; CurrentLoginDate is left as it was.
                context.Update(user);
                InMemoryCache.Invalidate();
                return true;
            }
            return false;

        }

        /// <summary>
        /// Returns null when the response carries no registered user or when the call throws; the
        /// exception is logged.
        /// </summary>
        public async Task<RegisteredUser> GetRegisteredUser(string email, int clientId)
        {
            RegisteredUser registeredUser = null;
            try
            {
                var apiService = Registry.ApiService();
                
                var register = await apiService.ExecuteAsync<GetRegisteredUserResponse>(
                    new GetRegisteredUserRequest()
                    {
                        Email = email,
                        ClientId = clientId
                    })
                    ;
                if (register.RegisteredUser != null)
                {
                    registeredUser = register.RegisteredUser;
                }
                return registeredUser;
            }
            catch (Exception ex)
            {
                Logger.LogException("", ex);
                return registeredUser;
            }
        }

        /// <summary>
        /// Exceptions from the API call are not caught here. The server's user name is written back
        /// into the passed object even when Success is false.
        /// </summary>
        public async Task<bool> Save(RegisteredUser registeredUser)
        {
            var apiService = Registry.ApiService();
            var register = await apiService.ExecuteAsync<UpdateRegistrationResponse>(
                new UpdateRegistrationRequest()
                {
                    Model = registeredUser
                });
            registeredUser.UserName = register.UserName;

            return register.Success;
        }

        /// <summary>
        /// Starts a session from a login response obtained elsewhere, like the online success path
        /// but without the version check or the address and phone sync. UpdateUser gets an empty
        /// password, so the stored hash is of the empty string.
        /// </summary>
        public bool RegisterUserLocal(LoginResponse results,List<Address> addresses = null, List<Phone> phones= null)
        {
            _OAuthToken = results.access_token;
            LoggedInUser.UserName = _UserName = results.userName;
            LoggedInUser.UserType = results.userType;
            LoggedInUser.ClientId = Convert.ToInt32(results.clientId);
            LoggedInUser.FirstName = results.firstName;
            LoggedInUser.LastName = results.lastName;
            LoggedInUser.Rating = results.rating;
            LoggedInUser.ReviewCount = results.reviewcount;
            LoggedInUser.Email = results.email;
            LoggedInUser.Mobile = results.mobile;
            LoggedInUser.HomePhone = results.homePhone;
            LoggedInUser.IsAdministrator = Convert.ToBoolean(results.isAdministrator);
            LoggedInUser.Street = results.street;
            LoggedInUser.Street2 = results.street2;
            LoggedInUser.Landmark = results.landMark;
            LoggedInUser.Area = results.area;
            LoggedInUser.Country = results.country;
            LoggedInUser.ClientName = results.clientName;
            LoggedInUser.LastLoginDate = DateTime.Now;
            LoggedInUser.Currency = results.currency;
            if (string.IsNullOrWhiteSpace(LoggedInUser.Currency))
            {
                LoggedInUser.Currency = "PKR";
            }
            LoggedInUser.Prefix = results.prefix;
            LoggedInUser.ProfilePicture = results.profilePicture;
            LoggedInUser.CustomerId = !string.IsNullOrEmpty(results.customerId) ? Guid.Parse(results.customerId) : Guid.Empty;
            LoggedInUser.Id = !string.IsNullOrEmpty(results.userId) ? Guid.Parse(results.userId) : Guid.Empty;
            LoggedInUser.LastDbSendDate = UpdateUser(results, string.Empty);

            Registry.InMemoryDb();

            Logger.LogInformation("Login Successfull", "User Logged In.");
            InMemoryCache.Invalidate();
            return true;
        }

        /// <summary>
        /// Registers with the customer id as the only tag, which is the Guid.Empty string when
        /// there is no customer. It does nothing offline and discards any exception.
        /// </summary>
        public async Task RegisterForPushNotification()
        {
            try
            {
                if (CrossConnectivity.IsSupported && CrossConnectivity.Current.IsConnected)
                {                   
                    await CrossAzurePushNotification.Current.RegisterAsync(new string[] { LoggedInUser.CustomerId.ToString() });

                }
            }
            catch
            {

            }
        }


    }

}
