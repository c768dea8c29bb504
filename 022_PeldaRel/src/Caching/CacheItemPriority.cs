/*
 * Defines two cache priority levels, Normal (0) and High (1).
 */
namespace PeldaRel.Caching {
    internal enum CacheItemPriority {
        Normal = 0,
        High = 1
    }
}
