/*
 * Carries registration fields with no checks of its own: nothing here compares Password with
 * ConfirmPassword or tests Email.
 */
using System;

namespace GaltaNia.Identity
{
    /// <summary>
    /// A customer's registration as the server reads and stores it.
    /// </summary>
    public class RegisteredUser
    {
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string Type { get; set; }
        public string City { get; set; }
        public string Area { get; set; }
        public string Address { get; set; }
        public string ProfilePicture { get; set; }
        /// <summary>
        /// CityId and the coordinates below are not nullable, so an unset city reads as Guid.Empty
        /// and an unknown position as 0, unlike Address, whose coordinates are nullable.
        /// </summary>
        public Guid CityId { get; set; }
        public int ClientId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
        public double Altitude { get; set; }
    }
}
