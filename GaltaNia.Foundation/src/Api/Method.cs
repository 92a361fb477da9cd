/*
 * HTTP verbs a RestRequest can declare, with Post as its default.
 */
namespace GaltaNia.Api
{
    public enum Method
    {
        Get,
        Post,
        Patch,
        Delete
    }
}
