/*
 * Parses a free-typed age into years, months and a day count, or returns null. Parse lowercases
 * the text, Tokens splits it, and each number is read together with the unit token after it;
 * filler words are skipped, weeks become days and add to days, and any unreadable token, a number
 * over 200, or a repeated year or month unit rejects the whole text.
 */
using System.Collections.Frozen;
using System.Globalization;

namespace Solnolio.Core.Dates;

// "50 yr", "4 months", "1 år 3 mnd" — a bare first number means years, because a bare "4 12 1911" is a date: letters are the disambiguator.
public readonly record struct RecordedAge(int Years, int? Months = null, int? Days = null)
{
    /// <summary>
    /// Only a parsing label: weeks are turned into days, so the result has no week field.
    /// </summary>
    private enum Unit
    {
        Years,
        Months,
        Weeks,
        Days,
    }

    // Keys are lower case, as the tokens are; an unknown unit gets no lenient fallback.
    private static readonly FrozenDictionary<string, Unit> Units = new Dictionary<string, Unit>
    {
        ["y"] = Unit.Years, ["yr"] = Unit.Years, ["yrs"] = Unit.Years, ["year"] = Unit.Years, ["years"] = Unit.Years,
        ["år"] = Unit.Years, ["aar"] = Unit.Years, ["jahr"] = Unit.Years, ["jahre"] = Unit.Years, ["j"] = Unit.Years,
        ["m"] = Unit.Months, ["mo"] = Unit.Months, ["mos"] = Unit.Months, ["month"] = Unit.Months, ["months"] = Unit.Months,
        ["mnd"] = Unit.Months, ["mndr"] = Unit.Months, ["md"] = Unit.Months, ["mdr"] = Unit.Months,
        ["måned"] = Unit.Months, ["måneder"] = Unit.Months, ["maaned"] = Unit.Months, ["maaneder"] = Unit.Months,
        ["månad"] = Unit.Months, ["månader"] = Unit.Months, ["mån"] = Unit.Months, ["monat"] = Unit.Months, ["monate"] = Unit.Months,
        ["w"] = Unit.Weeks, ["wk"] = Unit.Weeks, ["wks"] = Unit.Weeks, ["week"] = Unit.Weeks, ["weeks"] = Unit.Weeks,
        ["u"] = Unit.Weeks, ["uke"] = Unit.Weeks, ["uker"] = Unit.Weeks, ["uge"] = Unit.Weeks, ["uger"] = Unit.Weeks,
        ["v"] = Unit.Weeks, ["vecka"] = Unit.Weeks, ["veckor"] = Unit.Weeks, ["woche"] = Unit.Weeks, ["wochen"] = Unit.Weeks,
        ["d"] = Unit.Days, ["day"] = Unit.Days, ["days"] = Unit.Days, ["dag"] = Unit.Days, ["dager"] = Unit.Days, ["dage"] = Unit.Days, ["dagar"] = Unit.Days, ["tag"] = Unit.Days, ["tage"] = Unit.Days,
    }.ToFrozenDictionary();

    // Words typed around an age, like "gammel 47"; they are skipped.
    private static readonly FrozenSet<string> Fillers = new[] { "old", "gammel", "gml", "gl", "gamal", "gammal", "alt", "and", "og", "och", "und" }.ToFrozenSet();

    public static RecordedAge? Parse(string? text)
    {
        if (string.IsNullOrWhiteSpace(text)) return null;
        // Lowercasing first lets the unit and filler lookups match their lower-case keys exactly.
        List<string> tokens = Tokens(text.ToLowerInvariant());

        int? years = null;
        int? months = null;
        int? allDays = null;

        int i = 0;
        while (i < tokens.Count)
        {
            if (Fillers.Contains(tokens[i]))
            {
                i++;
                continue;
            }

            // NumberStyles.None admits digits only, with no sign or spaces; anything above 200 is
            // not taken as an age.
            if (!int.TryParse(tokens[i], NumberStyles.None, CultureInfo.InvariantCulture, out int number) || number > 200)
                return null;

            i++;
            Unit unit = Unit.Years;
            // Example: "1 år 3 mnd" gives tokens 1, år, 3, mnd and so 1 year and 3 months, while
            // "1 år 3" fails because its second number has no unit.
            if (i < tokens.Count && Units.TryGetValue(tokens[i], out Unit named))
            {
                unit = named;
                i++;
            }
            else if (years != null || months != null || allDays != null)
            {
                // A first bare number means years, anything after it needs its unit — otherwise "4 12 1911" would read as an age.
                return null;
            }

            switch (unit)
            {
                case Unit.Years when years == null:
                    years = number;
                    break;
                case Unit.Months when months == null:
                    months = number;
                    break;
                // Weeks and days may repeat and add up: "2 weeks 3 days" gives 17 days.
                case Unit.Weeks or Unit.Days:
                    allDays = (allDays ?? 0) + (unit == Unit.Weeks ? number * 7 : number);
                    break;
                default:
                    return null; // a unit given twice
            }
        }

        // Years become 0 when absent, so "4 months" is (0, 4, null); text holding only fillers
        // gives null.
        return years != null || months != null || allDays != null
            ? new RecordedAge(years ?? 0, months, allDays)
            : null;
    }

    // Splits on whitespace and , . ; and between digits and letters, so "50yr" gives "50" and "yr".
    private static List<string> Tokens(string text)
    {
        List<string> tokens = [];
        int start = 0;
        // Running up to text.Length lets the final token be flushed.
        for (int i = 0; i <= text.Length; i++)
        {
            bool split = i == text.Length || char.IsWhiteSpace(text[i]) || text[i] is ',' or '.' or ';';
            // A digit/non-digit boundary also splits, keeping both sides: "1år3mnd" gives 1, år,
            // 3, mnd.
            split = split || (i > start && char.IsDigit(text[i]) != char.IsDigit(text[i - 1]));
            if (!split) continue;

            if (i > start)
                tokens.Add(text[start..i]);
            // A delimiter is dropped by starting after it, while after a boundary split the next
            // token starts at the current character; other characters, such as a hyphen, stay
            // inside tokens.
            start = i < text.Length && (char.IsWhiteSpace(text[i]) || text[i] is ',' or '.' or ';') ? i + 1 : i;
        }

        return tokens;
    }
}
