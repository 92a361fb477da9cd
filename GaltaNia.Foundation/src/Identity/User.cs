/*
 * Holds a signed-in user's account, contact and address data as a DomainObject, which DbContext
 * stores in its own SQLite table with one column per property. The nullable DateTime and Guid
 * properties can stay empty in their columns, while LastLogin always holds a value.
 * IsAdministrator, PermissionSet and UserType carry role data as plain fields.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace GaltaNia.Identity
{
    public class User : DomainObject
    {
        #region AttributesProperty

        #region Additional
        /// <summary>
        /// SQLite-net uses MaxLength as the declared size of the column, here 250 characters for
        /// the token.
        /// </summary>
        [MaxLength(250)]
        public string OAuthToken { get; set; }
        public string Password { get; set; }
        public string UserType { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string HomePhone { get; set; }
        public bool IsAdministrator { get; set; }
        public string Street { get; set; }
        public string Street2 { get; set; }
        public string Postcode { get; set; }
        public string Area { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string ClientName { get; set; }
        public DateTime LastLogin { get; set; }
        public string UserName { get; set; }

        #endregion

        #region AdditionalV2.0.7.3
        public string PermissionSet { get; set; }
        public string Currency { get; set; }
        public string Prefix { get; set; }
        public DateTime? LastDbSendDate { get; set; }

        #endregion

        #region AdditionalV2.0.7.4
        public string ProfilePicture { get; set; }
        #endregion

        #region AdditionalV2.0.7.5
        public DateTime? CurrentLoginDate { get; set; }
        public Guid? CustomerId { get; set; }
        #endregion

        #region AdditionalV2.0.7.7
        public string Landmark { get; set; }
        public string Rating { get; set; }
        public string ReviewCount { get; set; }
        #endregion
        #endregion

    }
}
