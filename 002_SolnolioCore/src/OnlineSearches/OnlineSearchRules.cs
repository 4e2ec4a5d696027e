using System.Collections.Generic;
using System.Linq;

namespace Solnolio.Core.OnlineSearches;

/// <summary>
/// Decisions about online searches that need no connection or
/// database: merging shipped with own searches and ordering the menu.
/// </summary>
public static class OnlineSearchRules
{
    /// <summary>
    /// Merges the shipped catalog with the user's own copies into a
    /// single list ordered by name.
    /// </summary>
    public static IReadOnlyList<OnlineSearch> Merge(
        IEnumerable<OnlineSearchDefinition> shipped,
        IEnumerable<OwnOnlineSearch> own)
    {
        // ToDictionary throws if two shipped searches share an id, so ids in the catalog must be
        // unique.
        var shippedById = shipped.ToDictionary(s => s.Id, StringComparer.Ordinal);
        var ownRows = own.ToList();

        // When several copies point at the same shipped id, the most recently updated one wins,
        // and the higher id breaks a tie, so the same rows always give the same winner.
        var shippedOwnRows = ownRows.Where(r => r.ShippedId is { } id && shippedById.ContainsKey(id))
            .GroupBy(r => r.ShippedId!, StringComparer.Ordinal)
            .ToDictionary(g => g.Key,
                g => g.OrderByDescending(r => r.UpdatedAt).ThenByDescending(r => r.Id).First(),
                StringComparer.Ordinal);

        var merged = new List<OnlineSearch>();
        foreach (var s in shippedById.Values)
        {
            // A copy is flagged as changed only when it recorded the shipped template and that
            // template now differs; a null ShippedTemplate never flags a change.
            merged.Add(shippedOwnRows.TryGetValue(s.Id, out var row)
                ? Own(row, s.Id, changed: row.ShippedTemplate is { } shippedTemplate
                    && shippedTemplate != s.Template)
                : new OnlineSearch(s.Id, s.Name, s.Template, s.YearMargin, s.Encoding,
                    OwnId: null, ShippedId: s.Id, Hidden: false, ShippedChanged: false));
        }

        // A copy whose shipped original is gone behaves as user-made;
        // user-made copies have no shipped original at all.
        merged.AddRange(ownRows
            .Where(r => r.ShippedId == null || !shippedById.ContainsKey(r.ShippedId))
            .Select(r => Own(r, null, false)));

        // Display order is by name, never by origin; the key keeps the
        // order total if two entries share a name.
        return [.. merged
            .OrderBy(s => s.Name, StringComparer.CurrentCultureIgnoreCase)
            .ThenBy(s => s.Key, StringComparer.Ordinal)];
    }

    /// <summary>The unhidden searches, the last used one first.</summary>
    public static IReadOnlyList<OnlineSearch> ForMenu(IEnumerable<OnlineSearch> searches, string? lastUsed)
    {
        // OrderBy is stable, so the searches other than the last used one keep the incoming name
        // order; an unknown or null lastUsed leaves the order unchanged.
        return [.. searches
            .Where(s => !s.Hidden)
            .OrderBy(s => s.Key == lastUsed ? 0 : 1)];
    }

    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so the key looks like "own:" followed by
    /// those digits.
    /// </summary>
    private static OnlineSearch Own(OwnOnlineSearch row, string? shippedId, bool changed) =>
        new(shippedId ?? ("own:" + row.Id.ToString("N")),
            row.Name, row.Template, row.YearMargin, row.Encoding,
            row.Id, shippedId, row.Hidden, changed);
}
