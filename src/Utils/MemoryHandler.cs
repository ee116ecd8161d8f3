/*
 * Cache-aside helpers over the IMemoryCache resolved from Furion's service locator on each call.
 * The optional lifetime means: null uses DefaultTime, TimeSpan.Zero stores with no expiry, and any
 * other value expires that long after storing.
 */
using Furion;
using Microsoft.Extensions.Caching.Memory;
using System;

namespace Swan.IPCAS.Server.Core.Utils;

public class MemoryHandler
{
    /// <summary>
    /// Public and mutable; changing it affects every later call that omits time.
    /// </summary>
    public static TimeSpan DefaultTime = TimeSpan.FromSeconds(10);
    public static T FindInMemory<T>(Func<T> func, string key, TimeSpan? time = null)
    {
        var memoryCache = App.GetRequiredService<IMemoryCache>();
        if (memoryCache.TryGetValue<T>(key, out T outValue))
        {
            return outValue;
        }
        else
        {
            // No lock is held, so concurrent misses on one key each run func and the last Set
            // wins; a null result is cached too and later returned as a hit.
            outValue = func.Invoke();
            if (time == TimeSpan.Zero) memoryCache.Set(key, outValue);
            else if (time.HasValue) memoryCache.Set(key, outValue, time.Value);
            else memoryCache.Set(key, outValue, DefaultTime);
            return outValue;
        }
    }

    public static void Set<T>(T value, string key, TimeSpan? time = null)
    {
        var memoryCache = App.GetRequiredService<IMemoryCache>();
        if (time == TimeSpan.Zero) memoryCache.Set(key, value);
        else if (time.HasValue) memoryCache.Set(key, value, time.Value);
        else memoryCache.Set(key, value, DefaultTime);
    }
}
