/*
 * Names four page actions: next, previous, cancel, or no action.
 */
namespace GaltaNia.Common
{
    public enum PageAction
    {
        Next,
        Previous,
        Cancel,
        NoAction
    }
}
