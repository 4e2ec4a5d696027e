using System.Globalization;

namespace Solnolio.Core.Dates;

public static class DateWords
{
    private static readonly DateInputParser Parser = new(null);

    /// <summary>
    /// A GEDCOM date value as prose. Values we keep in the record but do
    /// not model (interpreted, sorted, and remaining period formats) are
    /// returned trimmed and readable rather than forced through a grammar
    /// they do not follow; an empty value is no date at all.
    /// </summary>
    public static string? Of(string? text)
    {
        // Only a value that is neither empty nor valid yields text; a valid date and an empty one
        // both yield null, leaving valid dates to be shown from their model.
        var parsed = Parser.Parse(text);
        if (!parsed.IsEmpty && !parsed.IsValid)
        {
            // Not empty means the input was non-blank, so the null-forgiving trim cannot meet
            // null.
            return text!.Trim();
        }
        return null;
    }

    /// <summary>
    /// The readable date for a stored row: the phrase when it reads as
    /// prose, else the value unless it is already readable GEDCOM.
    /// </summary>
    public static string? OfStored(string? dateValue, string? datePhrase)
    {
        // A phrase that reads as prose wins over the value, even when the value is a well-formed
        // date.
        var text = Of(datePhrase);
        if (text is not null)
        {
            return text;
        }
        // A value GedcomDateParser accepts with a date is shown from its model, so no prose is
        // returned for it.
        if (IsReadable(dateValue))
        {
            return null;
        }
        return Of(dateValue);
    }

    /// <summary>
    /// Whether a column value is something a reader can use; a column
    /// holding an unexpected shape must cost its reader nothing.
    /// </summary>
    public static bool IsReadable(string? dateValue)
    {
        if (string.IsNullOrWhiteSpace(dateValue))
        {
            return false;
        }
        // A parenthesised phrase parses with Success but a null Date, so it counts as not readable
        // here.
        var parsed = GedcomDateParser.Parse(dateValue);
        return parsed.Success && parsed.Date is { };
    }
}

/// <summary>
/// A calendar date that need not be complete: a year alone ("1879"), a
/// year and month ("March 1879"), or a full date. This is the unit of
/// exact dates ("BIRTH 1 MAR 1879") as well as of the edges of interval
/// and period dates. Components that are absent are absent because the
/// date is not known to that precision, never because they are
/// irrelevant.
/// </summary>
public readonly record struct DatePart
{
    public DatePart(int Year, int? Month = null, int? Day = null,
        GenCalendar Calendar = GenCalendar.Gregorian)
    {
        this.Year = Year;
        this.Month = Month;
        this.Day = Day;
        this.Calendar = Calendar;
    }

    public int Year { get; }
    public int? Month { get; }
    public int? Day { get; }
    public GenCalendar Calendar { get; }

    public DatePrecision Precision =>
        Day is not null ? DatePrecision.Day
        : Month is not null ? DatePrecision.Month
        : DatePrecision.Year;

    /// <summary>
    /// False when a component is out of range ("30 FEB 2023", "13 1880")
    /// rather than unknown: the parser rejects such a date instead of
    /// allowing one that cannot exist on any map.
    /// </summary>
    public bool IsValid
    {
        get
        {
            // The Julian year cap is tighter than the Gregorian one.
            if (Year is < 1 or > 9999 ||
                (Calendar == GenCalendar.Julian && Year > 3000))
            {
                return false;
            }
            if (Month is { } m && m is < 1 or > 12)
            {
                return false;
            }
            if (Day is { } d)
            {
                // A day with no month is never valid; the shape "1 1880" has no meaning.
                return Month is { } month
                    && d >= 1
                    && d <= Calendars.DaysInMonth(Calendar, Year, month);
            }
            return true;
        }
    }

    /// <summary>The earliest calendar day this date could denote.</summary>
    public DateOnly FirstDay =>
        Calendars.ToGregorian(Calendar, Year, Month ?? 1, Day ?? 1);

    /// <summary>The latest calendar day this date could denote.</summary>
    public DateOnly LastDay =>
        Calendars.ToGregorian(Calendar, Year, Month ?? 12,
            Day ?? Calendars.DaysInMonth(Calendar, Year, Month ?? 12));

    /// <summary>
    /// Orders dates of differing precision: a full date by its day in the
    /// proleptic Gregorian count, a year or month by its own year and month.
    /// </summary>
    public int SortKey => Day is not null
        ? Calendars.ToKey(FirstDay)
        : Year * 10_000 + Month.GetValueOrDefault() * 100;

    /// <summary>GEDCOM's day month year, without a modifier or calendar word.</summary>
    public string ToGedcom()
    {
        var calendar = Calendar == GenCalendar.Julian ? "JULIAN " : "";
        var year = Year.ToString(CultureInfo.InvariantCulture);
        // A day is only written with its month; IsValid already rejects a day without a month.
        return Day is { } day && Month is { } dayMonth
            ? $"{calendar}{day.ToString(CultureInfo.InvariantCulture)} {GedcomMonths[dayMonth - 1]} {year}"
            : Month is { } month
                ? $"{calendar}{GedcomMonths[month - 1]} {year}"
                : calendar + year;
    }

    public override string ToString() => ToGedcom();

    internal static int? GedcomMonth(string token)
    {
        var index = Array.IndexOf(GedcomMonths, token);
        // The match is exact and case-sensitive, so callers pass upper-cased tokens.
        return index < 0 ? null : index + 1;
    }

    private static readonly string[] GedcomMonths =
        ["JAN", "FEB", "MAR", "APR", "MAY", "JUN",
         "JUL", "AUG", "SEP", "OCT", "NOV", "DEC"];
}

/// <summary>How a record's date is stored, as the GenDate constraints require it.</summary>
public static class DateDbValues
{
    /// <summary>
    /// These strings must match the GenDate table's constraint values exactly; an unknown enum
    /// value throws instead of storing something unchecked.
    /// </summary>
    public static string ToDb(this DateKind kind) => kind switch
    {
        DateKind.Exact => "exact",
        DateKind.Approximate => "approximate",
        DateKind.Range => "range",
        DateKind.Period => "period",
        DateKind.Ambiguous => "ambiguous",
        DateKind.Invalid => "invalid",
        _ => throw new ArgumentOutOfRangeException(nameof(kind), kind, null),
    };

    public static string ToDb(this DatePrecision precision) => precision switch
    {
        DatePrecision.Day => "day",
        DatePrecision.Month => "month",
        DatePrecision.Year => "year",
        _ => throw new ArgumentOutOfRangeException(nameof(precision), precision, null),
    };
}
