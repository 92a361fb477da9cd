/*
 * Severity levels for log entries, with explicit values from 0 to 2.
 */
namespace GaltaNia.Logging
{
    public enum LogCategory
    {
        Information = 0,
        Warning = 1,
        Error = 2
    }
}
