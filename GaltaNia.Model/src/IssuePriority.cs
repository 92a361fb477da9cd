/*
 * Three issue priorities whose integer values rise with urgency, from 0 to 2.
 */
namespace GaltaNia
{
    public enum IssuePriority
    {
        Low = 0,
        Medium = 1,
        High = 2
    } // IssuePriority
}
