using System.Linq;
using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Places;

/// <summary>
/// What one place pack contributes - which hierarchies it carries and how
/// far back each kind of place goes. Built from the pack (divisions, types,
/// coverage).
/// </summary>
public sealed record PlacePackSummary(
    string Country,
    CountryInfo? Name,
    string Version,
    string Attribution,
    int Divisions,
    int Current,
    IReadOnlyList<PackKindSummary> Civil,
    IReadOnlyList<PackKindSummary> Church,
    IReadOnlyList<BoundarySet> Boundaries)
{
    /// <summary>Whether there is history to reveal - kinds that have gone.</summary>
    public bool HasHistory => Civil.Concat(Church).Any(k => k.CompleteFrom is not null);

    /// <summary>The summaries of every loaded pack, ordered by country name.</summary>
    public static IReadOnlyList<PlacePackSummary> Of(Gazetteer gazetteer)
    {
        var summaries = new List<PlacePackSummary>();
        // Packs are summarised first and then sorted by the display name, falling back to the
        // country code when the country is unknown, so sorting follows the current culture.
        summaries.AddRange(gazetteer.Packs
            .Select(p => Of(p, gazetteer.Boundaries(p.Country)))
            .OrderBy(s => s.Name?.English ?? s.Country, StringComparer.CurrentCulture));
        return summaries;
    }

    /// <summary>The summary, built from the pack's own records.</summary>
    public static PlacePackSummary Of(PlacePack pack, IReadOnlyList<BoundarySet> boundaries) =>
        new(
            pack.Country,
            Countries.Find(pack.Country),
            pack.Version,
            pack.Attribution,
            pack.Divisions.Count,
            pack.Divisions.Count(d => d.Current is not null),
            Kinds(pack, "civil"),
            Kinds(pack, "church"),
            boundaries);

    /// <summary>
    /// Kinds are grouped by English name when one is given, else by label, ignoring case, so two
    /// types sharing a name across levels count as one kind placed at their lowest level.
    /// </summary>
    private static IReadOnlyList<PackKindSummary> Kinds(PlacePack pack, string hierarchy)
    {
        // A kind with no coverage rows keeps CompleteFrom null, which HasHistory reads as no
        // history; the nullable Min yields null rather than throwing on an empty set.
        var summaries = new List<PackKindSummary>();
        // Kinds end up ordered by their lowest level, outermost or innermost as the pack numbers
        // them.
        summaries.AddRange(pack.Types
            .Where(t => t.Hierarchy == hierarchy)
            .GroupBy(t => string.IsNullOrWhiteSpace(t.English) ? t.Label : t.English,
                StringComparer.OrdinalIgnoreCase)
            .Select(g => new PackKindSummary(
                g.Key,
                g.Min(t => t.Level),
                pack.Coverage
                    .Where(c => g.Any(t => t.Id == c.Type))
                    // the earliest year any of the name's types is complete from
                    .Min<PackCoverage, int?>(c => c.CompleteFrom)))
            .OrderBy(k => k.Level));
        return summaries;
    }
}

/// <summary>One kind of place a pack carries, and how far back it is.</summary>
public sealed record PackKindSummary(string Name, int Level, int? CompleteFrom);
