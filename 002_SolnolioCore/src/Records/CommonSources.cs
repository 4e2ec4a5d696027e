using Solnolio.Core.Dates;

namespace Solnolio.Core.Records;

/// <summary>
/// How a manual event finds its sources. An event type with a known kind of source (a census
/// for a census event) suggests the ones that could record it.
/// </summary>
public static class CommonSources
{
    /// <summary>
    /// Matched with ordinal comparison, so the event type must be given in exactly this case to
    /// count as common.
    /// </summary>
    public static IReadOnlySet<string> EventTypes { get; } = new HashSet<string>(StringComparer.Ordinal)
    {
        "CENS",
    };

    public static bool IsCommon(string eventType) => eventType is not null && EventTypes.Contains(eventType);

    /// <summary>
    /// The sources worth suggesting for an event, ordered by date and then by title, each
    /// source once. They are matched by the event's date where it has one, else by the years of
    /// the person's "possible" life.
    /// </summary>
    public static IReadOnlyList<SourceCoverageEntry> Suggest(
        string eventType, IReadOnlyList<SourceCoverageEntry> coverage,
        DateColumns? eventDate, LifeWindow life)
    {
        if (!IsCommon(eventType)) return [];

        // A date with either bound counts as dated, so a one-sided date is matched by that bound
        // alone and the life years are then ignored.
        var dated = eventDate?.Min is not null || eventDate?.Max is not null;
        return coverage
            .Where(c => c.EventTypes.Contains(eventType))
            .Where(c => dated
                ? Overlaps(c.Date, eventDate!.Min, eventDate!.Max)
                : Overlaps(c.Date, life.From, life.To))
            .OrderBy(c => c.Date.Sort ?? int.MaxValue).ThenBy(c => c.Title, StringComparer.CurrentCultureIgnoreCase)
            .DistinctBy(c => c.SourceId)
            .ToList();
    }

    /// <summary>An exact date to fill in, else null.</summary>
    public static DateColumns? DateToFill(SourceCoverageEntry entry)
    {
        var date = entry.Date;
        // Only an exact date with a value is filled in; ranges and phrases are left for the user.
        return date is null || date.Value is null || date.Kind != "exact" ? null : date;
    }

    public static string? PlaceToFill(SourceCoverageEntry entry) =>
        string.IsNullOrWhiteSpace(entry.Place) ? null : entry.Place.Trim();

    /// <summary>
    /// A person's "possible" life, as years: from the earliest their birth could be to the
    /// latest their death could be (80 years after the latest birth, for a person not known to
    /// be living).
    /// </summary>
    public static LifeWindow PossibleLife(DateColumns? birth, DateColumns? death, bool? living) =>
        new(birth?.Min, death?.Max ?? (living == true ? null : birth?.Max is { } b ? AddYears(b, 80) : null));

    /// <summary>
    /// A person's certain years: from the latest their birth could be to the earliest their
    /// death could be (today, for a living person; else 80 years after the earliest birth).
    /// Null when there is no birth date or the end comes before the start.
    /// </summary>
    public static LifeWindow? CertainLife(DateColumns? birth, DateColumns? death, bool? living, DateColumns today)
    {
        if (birth?.Max is not { } from) return null;
        // The certain end uses the earliest birth plus 80, where the possible end uses the latest
        // birth, so the certain years never outrun the possible ones.
        var to = death?.Min ?? (living == true ? today.Sort : birth.Min is { } b ? AddYears(b, 80) : null);
        // For example, a birth from 19000000 to 19101231 with no death gives 19000000 + 800000 =
        // 19800000 as the end.
        return to is { } t && t >= from ? new LifeWindow(from, t) : null;
    }

    /// <summary>Whether a date lies within such years.</summary>
    public static bool Within(DateColumns date, LifeWindow life) =>
        date.Min is { } a && date.Max is { } b && life.From is { } f && life.To is { } t && a >= f && b <= t;

    /// <summary>
    /// A date with no bounds matches anything, and a missing bound on either side never excludes,
    /// so an open window admits every source.
    /// </summary>
    public static bool Overlaps(DateColumns date, int? min, int? max) =>
        (date.Min is null && date.Max is null) ||
        !((date.Max is { } a && min is { } mn && a < mn) ||
          (date.Min is { } b && max is { } mx && b > mx));

    // A date's key is year*10000 + month*100 + day, so each year added adds 10000.
    private static int AddYears(int key, int years) => key + (years * 10000);
}

/// <summary>Years of a life.</summary>
public readonly record struct LifeWindow(int? From, int? To)
{
    /// <summary>
    /// Both bounds null, which Overlaps treats as no limit at all.
    /// </summary>
    public static readonly LifeWindow Open = new(null, null);
}
