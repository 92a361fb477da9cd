/*
 * Carries a user's contact details for display, copied from a User or set directly, plus code
 * fields for verification.
 */
using GaltaNia.Identity;

namespace GaltaNia.ProfileCustomer
{
   public class ProfileDisplayModel
    {
        public ProfileDisplayModel() { }
        /// <summary>
        /// Copies the six contact fields; the code fields stay unset.
        /// </summary>
        public ProfileDisplayModel(User user)
        {
            FirstName = user.FirstName;
            LastName = user.LastName;
            Email = user.Email;
            HomePhone = user.HomePhone;
            Mobile = user.Mobile;
            City = user.City;
        }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string HomePhone { get; set; }
        public string Mobile { get; set; }
        public string City { get; set; }

        public string EnteredCode { get; set; }
        public string GenertedCode { get; set; }

        /// <summary>
        /// Built on each read; a null name part counts as empty, so null and "Smith" give " Smith".
        /// </summary>
        public string FullName { get { return FirstName + " " + LastName; } }
        public int SmsVerificationCode { get; set; }
        

    }
}
