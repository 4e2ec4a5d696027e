namespace Solnolio.Core.Dates;

/// <summary>
/// The outcome of reading GEDCOM date text. Success is deliberately
/// separate from the date being present: a date phrase in parentheses
/// is a successful parse of no date.
/// </summary>
public readonly record struct GedcomDateParseResult(bool Success, GenDate? Date, string? Phrase)
{
    public static GedcomDateParseResult Failed => new(false, null, null);
}

/// <summary>
/// Reads GEDCOM date text into a GenDate. This is the reverse of
/// GenDate.ToGedcom across the whole subset GenDate can represent, so a
/// date read from one GEDCOM writes back (ToGedcom) to the same subset.
/// </summary>
public static partial class GedcomDateParser
{
    public static GedcomDateParseResult Parse(string? value)
    {
        var groups = value?.Trim();
        if (string.IsNullOrEmpty(groups))
        {
            return GedcomDateParseResult.Failed;
        }
        // A whole-value phrase in parentheses is a successful parse of no date.
        if (groups.StartsWith('(') && groups.EndsWith(')'))
        {
            return new GedcomDateParseResult(true, null, groups[1..^1].Trim());
        }
        // At least one token exists because the trimmed text is non-empty.
        var tokens = groups.ToUpperInvariant()
            .Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // INT takes an exact date followed by a parenthesised phrase, e.g. "INT 1879 (about
        // then)".
        if (tokens[0] == "INT")
        {
            var paren = groups.IndexOf('(', StringComparison.Ordinal);
            if (paren < 0 || !groups.EndsWith(')'))
            {
                return GedcomDateParseResult.Failed;
            }
            // The slice skips the three letters "INT"; the interpreted date gets no modifier and
            // its IsValid on the GenDate level is not checked here.
            var interpreted = ParseDate(groups[3..paren].ToUpperInvariant()
                .Split(' ', StringSplitOptions.RemoveEmptyEntries));
            return interpreted is { }
                ? new GedcomDateParseResult(true, GenDate.Exact(interpreted.Value),
                    groups[(paren + 1)..^1].Trim())
                : GedcomDateParseResult.Failed;
        }

        var date = ParseValue(tokens);
        // Validity is checked on the whole date, so out-of-order bounds such as "BET 1890 AND
        // 1880" fail.
        return date is { IsValid: true }
            ? new GedcomDateParseResult(true, date, null)
            : GedcomDateParseResult.Failed;
    }

    /// <summary>
    /// Reads a date value by its leading keyword: a modifier, an interval,
    /// or a bare date.
    /// </summary>
    private static GenDate? ParseValue(string[] tokens)
    {
        // Slicing past a lone keyword yields an empty array, which ParseDate rejects.
        var arguments = tokens[1..];
        return tokens[0] switch
        {
            "ABT" => Single(DateModifier.About, arguments),
            "CAL" => Single(DateModifier.Calculated, arguments),
            "EST" => Single(DateModifier.Estimated, arguments),
            "BEF" => Single(DateModifier.Before, arguments),
            "AFT" => Single(DateModifier.After, arguments),
            "TO" => Single(DateModifier.To, arguments),
            "BET" => Pair(arguments, "AND", GenDate.Between, false),
            "FROM" => Pair(arguments, "TO", GenDate.FromTo, true),
            _ => ParseDate(tokens) is { } date ? GenDate.Exact(date) : null,
        };
    }

    private static GenDate? Single(DateModifier modifier, string[] tokens) =>
        ParseDate(tokens) is { } date ? new GenDate(modifier, date) : null;

    private static GenDate? Pair(string[] tokens, string separator,
        Func<DatePart, DatePart, GenDate> create, bool allowSingle)
    {
        // The first separator splits the bounds, so "FROM 1880 TO 1890" becomes 1880 and 1890.
        var index = Array.IndexOf(tokens, separator);
        if (index < 0)
        {
            return allowSingle && ParseDate(tokens) is { } single
                ? new GenDate(DateModifier.From, single) : null;
        }

        var first = ParseDate(tokens[..index]);
        var second = ParseDate(tokens[(index + 1)..]);
        return first is { } firstDate && second is { } secondDate
            ? create(firstDate, secondDate) : null;
    }

    private static DatePart? ParseDate(string[] tokens)
    {
        if (tokens.Length == 0)
        {
            return null;
        }

        var calendar = GenCalendar.Gregorian;
        var index = 0;
        switch (tokens[0])
        {
            case "GREGORIAN":
            case "@#DGREGORIAN@":
                index = 1;
                break;
            case "JULIAN":
            case "@#DJULIAN@":
                calendar = GenCalendar.Julian;
                index = 1;
                break;
            // French republican, Roman, Hebrew, and undecipherable dates
            // are a deliberate boundary.
            case "@#DFRENCH":
            case "@#DROMAN@":
            case "HEBREW":
            case "@#DHEBREW@":
            case "FRENCH_R":
            case "@#DUNKNOWN@":
                return null;
        }

        var rest = tokens[index..];
        DatePart date;
        switch (rest.Length)
        {
            // The length of the remaining tokens fixes the precision: year, month-year or
            // day-month-year.
            case 1 when ParseYear(rest[0]) is { } year:
                date = new DatePart(year, null, null, calendar);
                break;
            case 2 when DatePart.GedcomMonth(rest[0]) is { } month
                && ParseYear(rest[1]) is { } year:
                date = new DatePart(year, month, null, calendar);
                break;
            case 3 when ParseDay(rest[0]) is { } day
                && DatePart.GedcomMonth(rest[1]) is { } month
                && ParseYear(rest[2]) is { } year:
                date = new DatePart(year, month, day, calendar);
                break;
            default:
                return null;
        }
        // Dates with out-of-range parts are rejected rather than kept as unknown.
        return date.IsValid ? date : null;
    }

    /// <summary>A year of one to four digits; dual years ("1699/00") are not read.</summary>
    private static int? ParseYear(string token) => token.Length is >= 1 and <= 4 ? Digits(token) : null;

    private static int? ParseDay(string token) => token.Length is 1 or 2 ? Digits(token) : null;

    private static int? Digits(string token) => token.All(char.IsAsciiDigit)
        ? int.Parse(token, System.Globalization.CultureInfo.InvariantCulture) : null;
}
