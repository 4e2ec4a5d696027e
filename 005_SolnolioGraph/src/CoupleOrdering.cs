using Solnolio.Graph.Layout;

namespace Solnolio.Graph;

/// Orders a person's couples for display, in an order reproduced on each visit from the Gedcom
/// alone.
public static class CoupleOrdering
{
    /// <summary>
    /// An id with no couple record counts as recorded order 0, so it sorts with the first couples.
    /// </summary>
    public static int Recorded(TreeDetails details, Guid coupleId, Guid personId)
    {
        var tcInfo = details.Couples.GetValueOrDefault(coupleId);
        if (tcInfo == null) return 0;
        return tcInfo.Partner1Id == personId ? tcInfo.Partner1Order : tcInfo.Partner2Order;
    }

    /// The place each of a person's couples stands in from that person's eyes: 0 at the left,
    /// one place further on for each step right. <paramref name="couples" /> is whatever lists
    /// that person's couples; an id that names no couple has no recorded order and no start.
    public static Dictionary<Guid, int> Places(
        Guid personId, IEnumerable<Guid> couples, TreeDetails details)
    {
        // Duplicate ids are dropped, so each couple gets one place; an empty input gives an empty
        // map.
        var records = couples.Distinct().Select(id => (id, Recorded: Recorded(details, id, personId),
            StartSort: details.Couples.GetValueOrDefault(id)?.StartSort)).ToList();

        // Recorded order first, then start, then id so that the result is stable.
        var ordered = records
            .OrderBy(c => c.Recorded)
            .ThenBy(c => c.StartSort ?? int.MaxValue)
            .ThenBy(c => c.id)
            .ToList();

        // The slots held by couples with a start are handed out again in order of their start.
        var recorded = new Queue<Guid>(records
            .Where(c => c.StartSort != null)
            .OrderBy(c => c.StartSort)
            .ThenBy(c => c.Recorded)
            .ThenBy(c => c.id)
            .Select(c => c.id));

        var places = new Dictionary<Guid, int>(ordered.Count);
        // Each slot dequeues only when its own couple is dated, so the dated count matches the
        // queue.
        for (var slot = 0; slot < ordered.Count; slot++)
            places[ordered[slot].StartSort == null
                ? ordered[slot].id
                : recorded.Dequeue()] = slot;
        return places;
    }

    /// The places of <see cref="Places" /> as the couple ids in the order they stand from this
    /// person's eyes, left to right. The ordering is deterministic for a given graph, so two
    /// visits to the same Gedcom place every couple identically.
    public static List<Guid> Sort(Guid personId, IEnumerable<Guid> couples, TreeDetails details)
        => Places(personId, couples, details).OrderBy(p => p.Value).Select(p => p.Key).ToList();
}
