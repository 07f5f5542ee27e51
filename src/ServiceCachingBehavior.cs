/*
 * Two-way switch for service caching; EnableCaching is first, so it is the default value.
 */
namespace Miravia.Application
{
    public enum ServiceCachingBehavior
    {
        EnableCaching,
        DisableCaching
    }
}
