/*
 * Contract for a behavior that reports validity and an error message.
 */
namespace GaltaNia.Controls.Behaviors
{
    public interface IValidateBehavior
    {
        bool IsValid();
        string ErrorMessage();

    }
}
