using System.Globalization;
using Solnolio.Core.Dates;
using Solnolio.Core.Records;
using Solnolio.Graph;

namespace Solnolio.UI.ViewModels;

/// <summary>What the tree knows of a person, handed on to find gaps, and which gaps are still open.</summary>
public static partial class ResearchSuggestions
{
    /// <summary>The facts of one person: their own events with the sources that support them, their kin and their names.</summary>
    public static ResearchFacts FactsOf(PersonRecord record, FamilyGraph? graph)
    {
        // Only supports of kind "event" are kept, keyed by the event id, so an event with no
        // supporting source gets an empty group from the lookup rather than a missing key.
        ILookup<Guid, Guid> sources = record.Sources
            .SelectMany(s => s.Supports.Where(f => f.Kind == "event").Select(f => (f.Id, s.SourceId)))
            .ToLookup(c => c.Item1, c => c.Item2);

        // Only the person's own principal events count, and an event listed twice under one id is
        // taken once, by its first entry.
        List<ResearchFactEvent> events = record.Events
            .Where(e => e.IsPrincipal)
            .GroupBy(e => e.Id)
            .Select(g => g.First())
            .Select(e => FactEvent(e, sources))
            .ToList();

        (bool, bool, bool) kin = graph?.Contains(record.Id) == true
            ? ResearchKin.Of(graph, record.Id)
            : (false, false, false);

        // The kin flags are all false when there is no graph or the person is not in it.
        return new ResearchFacts(record.Id, record.Living, events, kin.Item1, kin.Item2, kin.Item3,
            [.. record.Names.Select(n => new ResearchFactName(n.Id, n.Parts.Given, n.Parts.Surname))])
        {
            // LivingRule is carried over beside Living so the gap finder sees both.
            LivingRule = record.LivingRule
        };
    }

    /// <summary>One of the person's events as the gap finder reads it, with the sources that
    /// support it; its place counts as linked when the event names the places it lies in.</summary>
    private static ResearchFactEvent FactEvent(PersonEventRecord e, ILookup<Guid, Guid> sources) =>
        new(e.Id, e.Type, e.CoupleId is not null, e.Occurred, e.DateValue, e.DatePhrase, e.DateSort,
            e.IsPreferred, (e.Place ?? e.PlaceRecorded) is not null, e.Citations, e.PlaceCountry,
            [.. sources[e.Id].Distinct()], e.PlaceLine is { Count: > 0 }, e.IsAttribute, e.Value, e.PlaceLine);

    /// <summary>Today as the tree writes a date.</summary>
    public static DateColumns Today(DateOnly today)
        => DateColumns.FromGedcom(today.ToString("d MMM yyyy", CultureInfo.InvariantCulture).ToUpperInvariant(), null);

    /// <summary>The gaps no goal has been set for yet.</summary>
    public static IReadOnlyList<ResearchGap> Open(IReadOnlyList<ResearchGap> gaps, IEnumerable<string> goalKeys)
    {
        // Keys are compared ordinally, so a goal key must match a gap key exactly, case included.
        HashSet<string> taken = goalKeys.ToHashSet(StringComparer.Ordinal);
        // Gap order is kept; duplicate goal keys change nothing.
        return [.. gaps.Where(g => !taken.Contains(g.Key))];
    }

    /// <summary>An open goal whose gap is no longer found.</summary>
    public static bool LooksResolved(string? goalKey, bool isOpen, IReadOnlyList<ResearchGap> gaps)
        => goalKey is not null && isOpen && !gaps.Any(g => g.Key == goalKey);
}
