/*
 * Fixed texts naming the kind of a log entry. The values are readable phrases rather than compact
 * keys, so editing one changes what appears in the logs.
 */
namespace GaltaNia.Logging
{
    public static class LogType
    {
        public const string LoginSuccessfull = "Login Successfull";
        public const string LoginFailed = "Login Failed";
        public const string AppVersionOutDated = "App Version Out Dated";
        public const string ImageBrowseException = "Image Browse Exception";
        public const string TokenNotExist = "OAuth Token Not Exist";
        public const string ProfileNotExist = "Profile Not Exist";
        /// <summary>
        /// Unlike the other values, this one has no spaces between its words.
        /// </summary>
        public const string UserProfileUpdate = "UserProfileUpdate";
        public const string SaveCnicImageException = "Save Cnic Image Exception";
        /// <summary>
        /// The constant is named MobileVerification, but its text ends with Exception.
        /// </summary>
        public const string MobileVerification = "Mobile Verification Exception";
        public const string NavigationNotEnabled = "Navigation Not Enabled";
        public const string LocationNotEnabled = "Location Not Enabled";
        /// <summary>
        /// The value is a sentence, not a shortened form of the constant's name.
        /// </summary>
        public const string JobCompleteException = "Job is not completed";
    }
}
