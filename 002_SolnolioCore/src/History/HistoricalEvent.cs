using Solnolio.Core.Dates;

namespace Solnolio.Core.History;

// A historical event: its scope and countries, a localized title and description,
// and a GEDCOM date or period from Start to End. Date, StartDate and EndDate are
// parsed from Start and End; without End the event is a single date and EndDate
// equals StartDate.
public sealed record HistoricalEvent(
    string Id, HistoricalScope Scope, IReadOnlyList<string> Countries,
    Func<string> TitleText, Func<string> DescriptionText, string Start, string? End = null)
{
    /// <summary>
    /// The text is read on every access and never cached.
    /// </summary>
    public string Title => TitleText();
    public string Description => DescriptionText();
    public DateColumns Date { get; } = DateColumns.FromGedcom(
        End == null ? Start : "FROM " + Start + " TO " + End);
    public DateColumns StartDate { get; } = DateColumns.FromGedcom(Start);
    public DateColumns EndDate { get; } = DateColumns.FromGedcom(End ?? Start);

    // The earliest and latest point the event can cover.
    public int Earliest => StartDate.Min ?? StartDate.Sort ?? 0;
    /// <summary>
    /// Falls back to the sort value, then 0 when the end date has neither.
    /// </summary>
    public int Latest => EndDate.Max ?? EndDate.Sort ?? 0;
    // Sorting by start.
    public int Sort => StartDate.Sort ?? Earliest;
    /// <summary>
    /// Only a given End makes a period; an End equal to Start still counts.
    /// </summary>
    public bool IsPeriod => End != null;

    public Guid? OwnId { get; init; }
    public Guid? PlaceId { get; init; }

    public string? Region { get; set; }
    public string? Where { get; set; }
}

// A historical event as a person lived it: the country it applied in, their age
// at its start and end, and whether they were born or died during it.
public sealed record LivedHistoricalEvent(
    HistoricalEvent Event, string? Country, Age? AgeAtStart, Age? AgeAtEnd,
    bool BornDuring, bool DiedDuring);
