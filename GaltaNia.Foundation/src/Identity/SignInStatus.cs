/*
 * Outcomes of a sign-in attempt, with three distinct success variants.
 */
namespace GaltaNia.Identity
{
    public enum SignInStatus
    {
        Failed,
        Success,
        SuccessUpdateRequired,
        SuccessVersionOutdated,
        UserLocked,
        Error
    }
}
