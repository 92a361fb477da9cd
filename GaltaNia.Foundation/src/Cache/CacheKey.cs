/*
 * Names of cache entry keys; Distributions is the only one.
 */
namespace GaltaNia.Cache
{
    public static class CacheKey
    {
        public const string Distributions = "Distributions";
    }
}
