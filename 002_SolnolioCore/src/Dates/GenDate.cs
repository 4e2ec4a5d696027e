namespace Solnolio.Core.Dates;

/// <summary>
/// The general model of a genealogical date. It exists because the
/// lineage-linked format cannot represent the dates in a real lineage:
/// "ABT 1750", "BET MAR 1879 AND 6 NOV 1890", "FROM 1880 TO 1890".
///
/// A GenDate is either exact, one modifier applied to one date, or an
/// interval given by two dates. Exactly the shapes the GenDate table's
/// constraints admit, and what ToGedcom writes back out.
/// </summary>
public sealed record GenDate
{
    public GenDate(DateModifier modifier, DatePart first, DatePart? second = null)
    {
        var isInterval = modifier is DateModifier.Between or DateModifier.FromTo;
        // Between and FromTo need exactly a second date and every other modifier must have none,
        // so Second is null exactly when the date is not an interval.
        if (isInterval != (second is not null))
        {
            throw new ArgumentException(
                $"{modifier} {(isInterval ? "requires" : "does not take")} a second date.",
                nameof(second));
        }
        Modifier = modifier;
        First = first;
        Second = second;
    }

    public DateModifier Modifier { get; }

    /// <summary>For BET and FROM the earlier bound; otherwise the date itself.</summary>
    public DatePart First { get; }

    /// <summary>The later bound of an interval, or null.</summary>
    public DatePart? Second { get; }

    /// <summary>
    /// True when bounds are in order and components are in range. Bounds
    /// may differ in precision ("BET MAR 1879 AND 6 NOV 1890") and in
    /// calendar ("BET 1879 AND JULIAN 1740") but not in order across it.
    /// </summary>
    public bool IsValid =>
        First.IsValid && (Second is not { } second ||
            (second.IsValid && First.FirstDay <= second.LastDay));

    public static GenDate Exact(DatePart date) => new(DateModifier.None, date);

    public static GenDate Between(DatePart start, DatePart end) =>
        new(DateModifier.Between, start, end);

    public static GenDate FromTo(DatePart start, DatePart end) =>
        new(DateModifier.FromTo, start, end);

    /// <summary>The GenDate.kind the constraints require of this date.</summary>
    public DateKind Kind => Modifier switch
    {
        DateModifier.None => DateKind.Exact,
        DateModifier.About or DateModifier.Calculated or DateModifier.Estimated => DateKind.Approximate,
        DateModifier.Before or DateModifier.After or DateModifier.Between => DateKind.Range,
        _ => DateKind.Period,
    };

    /// <summary>The coarsest precision the date is known to.</summary>
    public DatePrecision Precision => Second is { } second
        && second.Precision > First.Precision
            ? second.Precision
            : First.Precision;

    /// <summary>
    /// The earliest day the date admits, or null when it is unbounded
    /// ("BEF 1880", "TO 1880") and there is nothing to index.
    /// </summary>
    public int? MinKey => Min is { } min ? Calendars.ToKey(min) : null;

    /// <summary>The latest day the date admits, or null when unbounded.</summary>
    public int? MaxKey => Max is { } max ? Calendars.ToKey(max) : null;

    /// <summary>
    /// A point ordering for dates. Relative dates order by the end they
    /// point to ("ABT 1750" is treated as 1750); otherwise by the earliest
    /// day the date admits.
    /// </summary>
    public int SortKey => Modifier switch
    {
        DateModifier.Before => Calendars.ToKey(Max!.Value),
        DateModifier.After => Calendars.ToKey(Min!.Value),
        _ => First.SortKey,
    };

    /// <summary>
    /// Approximate dates widen by 365 days each side, e.g. "ABT 1750" spans 1 JAN 1749 to 31 DEC
    /// 1751; clamping keeps the shifts inside the representable day range.
    /// </summary>
    private DateOnly? Min => Modifier switch
    {
        DateModifier.Before or DateModifier.To => null,
        DateModifier.After => Calendars.AddDaysClamped(First.LastDay, 1),
        DateModifier.About or DateModifier.Calculated or DateModifier.Estimated =>
            Calendars.AddDaysClamped(First.FirstDay, -365),
        _ => First.FirstDay,
    };

    private DateOnly? Max => Modifier switch
    {
        DateModifier.After or DateModifier.From => null,
        DateModifier.Before => Calendars.AddDaysClamped(First.FirstDay, -1),
        DateModifier.About or DateModifier.Calculated or DateModifier.Estimated =>
            Calendars.AddDaysClamped(First.LastDay, 365),
        DateModifier.Between or DateModifier.FromTo => Second!.Value.LastDay,
        _ => First.LastDay,
    };

    /// <summary>The form GEDCOM uses for the whole date.</summary>
    public string ToGedcom() => Modifier switch
    {
        DateModifier.None => First.ToGedcom(),
        DateModifier.About => "ABT " + First.ToGedcom(),
        DateModifier.Calculated => "CAL " + First.ToGedcom(),
        DateModifier.Estimated => "EST " + First.ToGedcom(),
        DateModifier.Before => "BEF " + First.ToGedcom(),
        DateModifier.After => "AFT " + First.ToGedcom(),
        DateModifier.Between => "BET " + First.ToGedcom() + " AND " + Second!.Value.ToGedcom(),
        DateModifier.From => "FROM " + First.ToGedcom(),
        DateModifier.To => "TO " + First.ToGedcom(),
        DateModifier.FromTo => "FROM " + First.ToGedcom() + " TO " + Second!.Value.ToGedcom(),
        _ => throw new InvalidOperationException($"Unknown modifier {Modifier}."),
    };

    public override string ToString() => ToGedcom();
}
