using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>
/// The pure half of the clustering: take the groups (the unions'
/// connected components), pick the biggest as focus, describe every other as
/// a group. Nothing here touches the store or the name-parser — the caller
/// flattens each person into plain facts, which keeps this unit-testable and
/// lets the view render a report without a store handle.
/// </summary>
public static class Islands
{
    /// <param name="groups">Non-empty connected components; every guid appears
    /// in exactly one. Shape-safe orderings make the output deterministic.</param>
    /// <param name="home">Preferred if present in a group — the same person
    /// counts as "same island as home" on every other record, so mirror that
    /// here: pick the group containing home if there is one, else the biggest.</param>
    /// <param name="facts">Everything needed to describe a group,
    /// pre-flattened by the caller — one entry per group member.</param>
    public static IslandReport Build(
        IReadOnlyList<IReadOnlyList<Guid>> groups,
        Guid? home,
        IReadOnlyDictionary<Guid, IslandPersonFacts> facts,
        CancellationToken cancellationToken = default)
    {
        // Empty groups are dropped before any index is taken, so mainIndex and the island list
        // both refer to this filtered list.
        var nonEmpty = groups.Select(g => g).Where(g => g.Count > 0).ToList();
        if (nonEmpty.Count == 0)
            return IslandReport.Empty;

        // A home guid found in no group falls back to the largest group, the same as having no
        // home at all.
        var pickedIndex = home is { } h ? nonEmpty.FindIndex(g => g.Contains(h)) : -1;
        var mainIndex = pickedIndex >= 0 ? pickedIndex : LargestIndex(nonEmpty);
        var main = nonEmpty[mainIndex];

        var islands = new List<Island>(nonEmpty.Count - 1);
        for (var i = 0; i < nonEmpty.Count; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (i != mainIndex) islands.Add(Describe(nonEmpty[i], facts));
        }

        // Connected components — orphans (size 1) are first-class
        // islands, not an "outside" remainder. Sizeable islands first, largest
        // first; then stray singletons at the end, by birth year and name.
        // The earliest added comes first as a last resort.
        var sorted = islands
            .OrderBy(i => i.IsOrphan)
            .ThenByDescending(i => i.Persons.Count)
            .ThenBy(i => i.IsOrphan ? i.Persons[0].BirthYear ?? int.MaxValue : 0)
            .ThenBy(i => i.IsOrphan ? SortName(i.Persons[0].Name) : "", StringComparer.CurrentCultureIgnoreCase)
            .ThenBy(i => i.AddedFrom)
            .ToList();

        // With no home match the focus is the chosen group's first guid, so the input order of
        // each group decides which person the report centres on.
        var mainAround = pickedIndex >= 0 ? home!.Value : main[0];
        return new IslandReport(
            nonEmpty.Sum(g => g.Count),
            main.Count,
            mainAround,
            pickedIndex >= 0,
            sorted,
            facts[mainAround].Name);
    }

    /// <summary>Lead name, then given name — the listing order, so one
    /// island never contradicts another's.</summary>
    private static string SortName(NameParts name)
        => PersonListOrder.Lead(name) + " " + name.Given;

    private static int LargestIndex(List<IReadOnlyList<Guid>> groups)
    {
        var best = 0;
        for (var i = 1; i < groups.Count; i++)
        {
            // Strictly greater keeps the earliest group on a tie in size, so equal-sized groups
            // resolve by input order.
            if (groups[i].Count > groups[best].Count) best = i;
        }
        return best;
    }

    private static Island Describe(IReadOnlyList<Guid> group, IReadOnlyDictionary<Guid, IslandPersonFacts> facts)
    {
        // Every member must have an entry in facts, or the lookup throws; the same holds for
        // mainAround when the report is built.
        var members = group.Select(id => facts[id]).ToList();
        // Eldest first (unknown birth years last), then by lead name.
        var persons = members
            .OrderBy(p => p.BirthYear ?? int.MaxValue)
            .ThenBy(p => SortName(p.Name), StringComparer.CurrentCultureIgnoreCase)
            .Select(p => new IslandPerson(p.Id, p.Name, p.BirthYear, p.DeathYear))
            .ToList();
        var firstSortTimes = members
            .Select(p => p.FirstSort ?? p.BirthYear * 10_000
                       ?? p.DeathYear * 10_000)
            .OfType<int>()
            .ToList();
        var lastSortTimes = members
            .Select(p => p.LastSort ?? p.DeathYear * 10_000
                      ?? p.BirthYear * 10_000)
            .OfType<int>()
            .ToList();
        // Each sort time packs the year above a four-digit remainder, so integer division by
        // 10,000 recovers the year: 18,730,412 gives 1873. A person with neither sort time nor
        // birth or death year drops out, and if every member does, the span stays null.
        var first = firstSortTimes.Count > 0 ? firstSortTimes.Min() / 10_000 : (int?)null;
        var last = lastSortTimes.Count > 0 ? lastSortTimes.Max() / 10_000 : (int?)null;

        // A name that carries no surname just contributes nothing —
        // the tally is honestly about surnames people actually hold.
        var surnames = Top(members
            .Select(p => p.Name.Surname?.Trim())
            .Where(s => !string.IsNullOrEmpty(s))
            .Select(s => (Pool: s!.ToUpperInvariant(), Display: s!)));

        // Each person counts once per distinct place.
        var places = Top(members.SelectMany(p => p.Places.DistinctBy(x => x.Pool)));

        // The group is never empty here, so Min and Max of AddedAt always have a value.
        return new Island(
            persons,
            first,
            last,
            surnames,
            places,
            members.Min(p => p.AddedAt),
            members.Max(p => p.AddedAt));
    }

    /// <summary>
    /// Counts group on the upper-cased pool key, but the first spelling met is the one displayed.
    /// Ties in count go alphabetically, and at most three rows are kept.
    /// </summary>
    private static IReadOnlyList<IslandCount> Top(IEnumerable<(string Pool, string Display)> items)
    {
        var result = new List<IslandCount>();
        result.AddRange(items
            .GroupBy(x => x.Pool)
            .Select(g => new IslandCount(g.First().Display, g.Count()))
            .OrderByDescending(c => c.Count)
            .ThenBy(c => c.Text, StringComparer.CurrentCultureIgnoreCase)
            .Take(3));
        return result;
    }
}
