/*
 * Turns source coverage rows into the census columns of a research grid. Each source with a common
 * event type in its coverage becomes one column, grouped by source id. ForGrid adds the shipped
 * census sources that the tree lacks, both by id and as the same census. It then adds one column
 * for each country and year of a common event that no column yet records. Every result passes
 * through Ordered, and date integers divided by 10_000 give their year.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

/// <summary>
/// The census columns of the research grid: the tree's census sources, the
/// shipped ones the tree does not already hold, and censuses only events name.
/// </summary>
public static class CensusColumns
{
    /// <summary>
    /// A null coverage list gives an empty list, and shipped sources and events are never added
    /// here.
    /// </summary>
    public static System.Collections.Generic.IReadOnlyList<CensusColumn> Of(
        System.Collections.Generic.IReadOnlyList<SourceCoverageEntry>? coverage)
        => coverage is null
            ? new System.Collections.Generic.List<CensusColumn>()
            : Ordered(SourceColumns(coverage, CensusOrigin.Tree));

    /// <summary>Tree columns first: a census in the tree that also ships counts once.</summary>
    public static System.Collections.Generic.IReadOnlyList<CensusColumn> ForGrid(
        System.Collections.Generic.IReadOnlyList<SourceCoverageEntry> coverage,
        System.Collections.Generic.IEnumerable<ResearchFacts> people)
    {
        var columns = SourceColumns(coverage, CensusOrigin.Tree).ToList();
        // This snapshot of the tree columns keeps the shipped filter from comparing shipped
        // columns with one another as AddRange appends them.
        var tree = columns.ToList();
        columns.AddRange(SourceColumns(CensusSources.Coverage, CensusOrigin.Shipped)
            .Where(s => !tree.Any(t => t.SourceId == s.SourceId || SameCensus(t, s))));
        var events = new System.Collections.Generic.Dictionary<(string Country, int Year), CensusColumn>();
        // A new column needs a common type, a country and a one-year date, with no column already
        // recording the event. Two such events for one country in 1851 give a single column with
        // the id events:country:1851.
        foreach (var e in people.SelectMany(p => p.Events))
            if (CommonSources.IsCommon(e.Type) && e.Country is { } country
                && SingleYear(e.Date) is { } year
                && !events.ContainsKey((country, year)) && !columns.Any(c => Records(c, e, country)))
            {
                var name = Countries.Find(country)?.English ?? country;
                var cover = new CensusCover(
                    new System.Collections.Generic.HashSet<string>(System.StringComparer.Ordinal) { e.Type },
                    Solnolio.Core.Dates.DateColumns.FromGedcom(year.ToString(System.Globalization.CultureInfo.InvariantCulture), null),
                    country);
                events[(country, year)] = new CensusColumn($"events:{country}:{year}", null,
                    Solnolio.Core.Localization.Texts.Research.CensusTitle(year, name),
                    year, country, CensusOrigin.Events, [cover]);
            }
        columns.AddRange(events.Values);
        return Ordered(columns);
    }

    /// <summary>
    /// The event matches first when it cites the column's source and a cover holds its type.
    /// Failing that, it needs a cover with its type, a matching or null country, and an overlapping
    /// date or the column's single year.
    /// </summary>
    internal static bool Records(CensusColumn column, ResearchFactEvent e, string country)
    {
        if (column.SourceId is { } id && e.Sources is { } sources && sources.Contains(id)
            && column.Covers.Any(c => c.EventTypes.Contains(e.Type)))
            return true;
        var date = e.Date;
        // An event with neither bound has no date to match.
        if (date.Min is null && date.Max is null) return false;
        var year = SingleYear(date);
        return column.Covers.Any(c => c.EventTypes.Contains(e.Type)
            && (c.Country is null || c.Country == country)
            && (CommonSources.Overlaps(c.Date, date.Min, date.Max) || (year is not null && year == column.Year)));
    }

    /// <summary>
    /// With Min 18510101 and Max 18511231 this gives 1851. Bounds that span years, a zero or
    /// negative Min, or a missing bound give null.
    /// </summary>
    internal static int? SingleYear(DateColumns date)
        => date.Min is { } min && date.Max is { } max
            && min > 0 && min / 10_000 == max / 10_000
            ? min / 10_000
            : null;

    private static System.Collections.Generic.IEnumerable<CensusColumn> SourceColumns(
        System.Collections.Generic.IReadOnlyList<SourceCoverageEntry> coverage, CensusOrigin origin)
        => coverage.Where(c => c.EventTypes.Any(CommonSources.IsCommon))
            .GroupBy(c => c.SourceId)
            .Select(g =>
            {
                var covers = g.Select(c => new CensusCover(
                        c.EventTypes.Where(CommonSources.IsCommon).ToHashSet(System.StringComparer.Ordinal),
                        c.Date, c.Country))
                    .ToList();
                // The year comes from the title of the earliest entry. When that title names no
                // year, it falls back to that entry's Sort divided by 10_000, which is null when
                // Sort is null.
                var year = CensusSources.YearOf(g.OrderBy(c => c.Date.Sort ?? int.MaxValue).First().Title)
                           ?? g.OrderBy(c => c.Date.Sort ?? int.MaxValue).First().Date.Sort / 10_000;
                var countries = covers.Select(c => c.Country).Distinct().ToList();
                // A country is given only when every cover names the same one; a mix, including
                // null, gives null.
                return new CensusColumn(g.Key.ToString(), g.Key,
                    g.OrderBy(c => c.Date.Sort ?? int.MaxValue).First().Title,
                    year, countries.Count == 1 ? countries[0] : null, origin, covers);
            });

    /// <summary>Same records, under another book's number? One census, with one name, recorded twice.</summary>
    private static bool SameCensus(CensusColumn tree, CensusColumn shipped)
        => tree.Covers.Any(t => t.Country is not null && shipped.Covers.Any(s =>
            s.Country == t.Country
            && (tree.Year == shipped.Year || CommonSources.Overlaps(t.Date, s.Date.Min, s.Date.Max))));

    /// <summary>
    /// Columns without a year sort last. Ties go to the earliest cover date and then to the title,
    /// ignoring case.
    /// </summary>
    private static System.Collections.Generic.List<CensusColumn> Ordered(
        System.Collections.Generic.IEnumerable<CensusColumn> columns)
        => columns.OrderBy(c => c.Year ?? int.MaxValue)
            .ThenBy(c => c.Covers.Min(v => v.Date.Sort) ?? int.MaxValue)
            .ThenBy(c => c.Title, System.StringComparer.CurrentCultureIgnoreCase).ToList();
}
