/*
 * Details gathered while a customer signs up: name, contact numbers, city and address, a location
 * fix, a profile image and credentials.
 */
using System;

namespace GaltaNia
{
    public class SignUpModel : IWizardModel
    {
        #region Constructor

        /// <summary>
        /// ClientId starts at 1, so a sign-up has a client unless a caller sets another.
        /// </summary>
        public SignUpModel()
        {
            ClientId = 1;
        }

        #endregion Constructor

        public string FirstName { get; set; }
        public string LastName { get; set; }

        public string PhoneNumber { get; set; }
        /// <summary>
        /// CityId and City are separate; nothing here keeps the id and the name in step.
        /// </summary>
        public Guid CityId { get; set; }
        public string Address { get; set; }
        public string Landmark { get; set; }
        public string MobileNumber { get; set; }
        /// <summary>
        /// As an int, a code entered as 0123 is stored as 123.
        /// </summary>
        public int SmsVerificationCode { get; set; }

        public string ProfileImagePath { get; set; }

        public string Email { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
        public double Altitude { get; set; }

        public string ProfileImage { get; set; }
        public string Password { get; set; }
        public int ClientId { get; set; }

        public string City { get; set; }

        public string Area { get; set; }

        public string AccessToken { get; set; }

        public string AddressType { get; set; }

        public void Prepare()
        {
        }
    }
}
