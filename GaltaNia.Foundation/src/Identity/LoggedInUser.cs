/*
 * Holds the signed-in user's profile in static properties, so there is one session per process.
 * AuthenticationService fills it on online, offline, automatic and local logins and clears most of
 * it in Logout. Properties with internal setters can only be changed inside this assembly, the
 * rest from anywhere. AuthenticationService sets neither City nor Postcode.
 */
using System;

namespace GaltaNia.Identity
{
    public static class LoggedInUser
    {
        public static Guid Id { get; internal set; }

        public static string UserName { get; internal set; }

        public static Guid CustomerId { get; internal set; }

        public static int ClientId { get; internal set; }

        public static string UserType { get; internal set; }

        public static string FirstName { get; set; }

        public static string LastName { get; set; }

        public static string Email { get; internal set; }

        public static string Mobile { get; set; }

        public static string HomePhone { get; set; }

        public static bool IsAdministrator { get; internal set; }

        public static string Street { get; set; }

        public static string Street2 { get; set; }

        public static string Area { get; set; }

        public static string Country { get; set; }
        
        public static string City { get; set; }

        public static string Postcode { get; set; }

        public static string ClientName { get; internal set; }

        public static DateTime LastLoginDate { get; internal set; }
        
        public static DateTime? LastDbSendDate { get; internal set; }

        public static string Currency { get; internal set; }

        public static string Prefix { get; internal set; }

        public static string ProfilePicture { get; set; }
        public static string Landmark { get; internal set; }

        public static string Rating { get; set; }
        public static string ReviewCount { get; set; }
        /// <summary>
        /// Filled from the server's error description when a login is refused as blocked or with
        /// invalid credentials; Logout resets neither.
        /// </summary>
        public static string BlockReason { get; set; }
        public static string FaildReason { get; set; }

    }
}
