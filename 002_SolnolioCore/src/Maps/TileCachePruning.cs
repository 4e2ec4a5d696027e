namespace Solnolio.Core.Maps;

/// <summary>Decides which cached tile archives to drop to bring a cache back under a size.</summary>
public static class TileCachePruning
{
    /// <summary>The archives to remove: least recently used ones, down to 90% of the limit.</summary>
    public static IEnumerable<T> ToRemove<T>(IEnumerable<T> items, Func<T, long> size, Func<T, DateTime> lastUsed, long maxBytes)
    {
        // The items are materialised once so size and order are read from the same snapshot.
        var all = items.ToList();
        var total = all.Sum(size);
        if (total <= maxBytes) yield break;

        // Down to 90% of the limit, so a check over the limit does not rescan for every download.
        var target = (long)(maxBytes * 0.9);
        // The oldest go first; since the result is yielded lazily, a caller that stops early
        // removes fewer.
        foreach (var item in all.OrderBy(lastUsed))
        {
            if (total <= target) yield break;
            total -= size(item);
            yield return item;
        }
    }
}
