using System.Globalization;
using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Places;

/// <summary>
/// A stored division as it stood on some years: its own record, the period covering those years,
/// and the country it is bound to.
/// </summary>
public sealed record DivisionAt(string Country, PackDivision Division, PackPeriod Period);

/// <summary>
/// A place's stored bounds, found by walking its versions:
/// <list type="bullet">
///   <item>one of them covers the years — that is the place's bounds then;</item>
///   <item>a period only overlaps the years — they span a change;</item>
///   <item>none of them has existed in the years given at all — nothing is known, and the gap
///         says where the country's record opens;</item>
///   <item>several versions cover the years — the gap lists them as choices.</item>
/// </list>
/// </summary>
public static class HistoricalDivisions
{
    public static (DivisionAt? At, HistoricalGap? Gap) At(
        Gazetteer places, string country, PackDivision division, int min, int max)
    {
        // Keyed by reference, so a version reached along two paths counts once.
        var found = new Dictionary<PackRef, DivisionAt>();
        var spans = false;
        var visited = new HashSet<PackRef>();
        var earliest = new CountryDivision(country, division);
        Find(places, new CountryDivision(country, division), min, max, depth: 0, found, visited,
             ref spans, ref earliest);

        // A spanned change anywhere in the walk wins over any versions that were found.
        if (spans)
            return (null, new HistoricalGap(HistoricalGapKind.SpansChange, division.Latest.Name, Array.Empty<PackDivision>()));

        switch (found.Count)
        {
            case 0:
                // Nothing is known about the wanted years; the gap says from when the record
                // that carries the earliest version found opens.
                return (null, new HistoricalGap(HistoricalGapKind.NotKnown, division.Latest.Name,
                                                Array.Empty<PackDivision>(),
                                                places.CoverageFrom(earliest.Country, earliest.Division.Periods[0].Type)));
            case 1:
                return (found.Values.First(), null);
            // More than one covering version means the years are ambiguous; every one is offered
            // as a choice.
            default:
            {
                var reform = HistoricalGapKind.Ambiguous;
                var name = division.Latest.Name;
                var kin = new List<PackDivision>();
                kin.AddRange(found.Values.Select(f => f.Division));
                return (null, new HistoricalGap(reform, name, kin.AsReadOnly()));
            }
        }
    }

    private static void Find(Gazetteer places, CountryDivision at, int min, int max, int depth,
        Dictionary<PackRef, DivisionAt> found, HashSet<PackRef> visited,
        ref bool spans, ref CountryDivision earliest)
    {
        var (country, division) = at;
        // The visited set stops cycles between versions, and the depth cap of ten bounds long
        // chains.
        if (depth > 10 || !visited.Add(at.Ref))
            return;
        // A period covers the years only when it starts no later than the first year and is
        // open-ended or ends no earlier than the last one.
        var period = division.Periods.FirstOrDefault(p => p.Start <= min && (p.End is null || p.End >= max));
        if (period is not null)
        {
            found[at.Ref] = new DivisionAt(country, division, period);
            return;
        }
        // Any overlap without full cover means the years straddle a change, and the walk stops for
        // this branch.
        if (division.Periods.Any(p => p.Start <= max && (p.End is null || p.End >= min)))
        {
            spans = true;
            return;
        }

        // Tracks the version whose record opens earliest, so a NotKnown gap can say from when
        // anything is known.
        if (division.Periods[0].Start < earliest.Division.Periods[0].Start)
            earliest = at;

        // Whether the wanted years lie before the record's opening or after its end decides
        // which way to walk: to the versions before it, or to those after it.
        var candidates = new List<CountryDivision>();
        // Years wholly before this record's opening send the walk back to earlier versions.
        if (max < division.Periods[0].Start)
        {
            var began = division.Periods[0].Start;
            var before = places.Before(country, division);
            candidates.AddRange(before
                .Where(d => Existed(d.Division, DayBefore(began), began)));
            // Nothing at the divide: take every earlier version that opened before this one.
            if (candidates.Count == 0)
                candidates.AddRange(before
                    .Where(d => d.Division.Periods[0].Start < began));
        }
        else
        {
            // The end of the latest period that closed before the wanted years is the divide to
            // walk forward from; for a gap starting at 1850 with periods ending 1700 and 1800, the
            // divide is 1800.
            var ended = division.Periods.Where(p => p.End < min).Max(p => p.End!.Value);
            // The start of the first period opening after that divide bounds the search for later
            // versions; null when the record never reopens.
            var back = division.Periods.FirstOrDefault(p => p.Start > ended)?.Start;
            var after = places.After(country, division);
            candidates.AddRange(after
                .Where(d => Existed(d.Division, ended, DayAfter(ended))));
            // Nothing at the divide: take the later versions that existed at some point in the
            // gap up to this record's next period, or after it if there is none.
            if (candidates.Count == 0)
                candidates.AddRange(after
                    .Where(d => Existed(d.Division, DayAfter(ended), back is null ? int.MaxValue : DayBefore(back.Value))));
        }
        foreach (var continuation in candidates)
            Find(places, continuation, min, max, depth + 1, found, visited, ref spans, ref earliest);
    }

    private static bool Existed(PackDivision division, int first, int last)
        => division.Periods.Any(p => p.Start <= last && (p.End is null || p.End >= first));

    // Keys are days written as yyyyMMdd; a key that does not read as one is shifted as a plain number.
    private static int DayAfter(int key) => Shift(key, 1);
    private static int DayBefore(int key) => Shift(key, -1);

    /// <summary>
    /// Only values of at least 10101 that read as a real yyyyMMdd date are moved by calendar days,
    /// so 20001231 becomes 20010101; anything else moves by plain addition.
    /// </summary>
    private static int Shift(int key, int days)
        => key >= 10101 && System.DateOnly.TryParseExact(key.ToString("D8", CultureInfo.InvariantCulture), "yyyyMMdd",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out var day)
            ? (day = day.AddDays(days)).Year * 10000 + day.Month * 100 + day.Day
            : key + days;
}

/// <summary>
/// A place as it stood in some years: the place shown when it is known, the others it is drawn
/// together with, and a gap saying what is missing when it is not.
/// </summary>
public sealed record HistoricalPlace(ShownPlace? Place, IReadOnlyList<string> UnionWith, HistoricalGap? Gap)
{
    public bool IsKnown => Place is not null;
}

public sealed record HistoricalGap(HistoricalGapKind Kind, string Place,
    IReadOnlyList<PackDivision> Choices, int? KnownFrom = null);
