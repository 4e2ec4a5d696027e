using System.Globalization;
using Solnolio.Core.Localization;

namespace Solnolio.Core.Dates;

/// <summary>
/// How a date is written out for a person to read: English, Norwegian Bokmål or Nynorsk.
/// The language defaults to <see cref="Solnolio.Core.Localization.TextCatalog"/>'s current language.
/// </summary>
public sealed class DateFormatter
{
    private readonly DateTexts _texts;
    private readonly DateDisplayStyle _style;
    private readonly bool _asWritten;

    public DateFormatter(
        string? language = null,
        DateDisplayStyle style = DateDisplayStyle.LongMonth,
        bool asWritten = false,
        DateOrder numericOrder = DateOrder.DayMonthYear)
    {
        this._texts = DateTexts.For(language ?? TextCatalog.Language);
        this._style = style;
        this._asWritten = asWritten;
        this.NumericOrder = numericOrder;
    }

    /// <summary>
    /// The order of day and month in the numeric style.
    /// </summary>
    public DateOrder NumericOrder { get; }

    /// <summary>Renders a parsed date, e.g. "27 Jun 1932", "June 1932" or "ca. 1903".</summary>
    public string Format(GenDate date)
    {
        if (this._style == DateDisplayStyle.Gedcom)
        {
            return date.ToGedcom();
        }

        string first = this.FormatPart(date.First);
        string second = date.Second is { } part ? this.FormatPart(part) : "";
        // Patterns with one placeholder ignore the second argument, so passing "" for single dates
        // is harmless; "bet. {0} and {1}" uses both.
        return string.Format(CultureInfo.InvariantCulture, this.Pattern(date.Modifier), first, second);
    }

    /// <summary>
    /// Just the year(s) of a date, for compact lifespans (1854-1918) and rows
    /// without room for a full date. Null when there is neither a value nor
    /// a phrase; "?" when the text does not parse.
    /// </summary>
    public string? FormatYear(string? dateValue, string? datePhrase)
    {
        // Only the year of each part is kept, so "BET 1854 AND 1860" renders as "bet. 1854 and
        // 1860" with the same modifier texts as full dates.
        if (!string.IsNullOrWhiteSpace(dateValue) && GedcomDateParser.Parse(dateValue) is { Success: true, Date: { } date })
        {
            string second = date.Second is { } part ? part.Year.ToString(CultureInfo.InvariantCulture) : "";
            return string.Format(
                CultureInfo.InvariantCulture, this.Pattern(date.Modifier), date.First.Year.ToString(CultureInfo.InvariantCulture), second);
        }

        // Null only when both inputs are blank; a phrase alone, or a value that fails to parse,
        // gives "?" because no year can be shown.
        return string.IsNullOrWhiteSpace(datePhrase) && string.IsNullOrWhiteSpace(dateValue) ? null : "?";
    }

    private string Pattern(DateModifier modifier) => modifier switch
    {
        DateModifier.None => "{0}",
        DateModifier.About => this._texts.About,
        DateModifier.Calculated => this._texts.Calculated,
        DateModifier.Estimated => this._texts.Estimated,
        DateModifier.Before => this._texts.Before,
        DateModifier.After => this._texts.After,
        DateModifier.Between => this._texts.Between,
        DateModifier.From => this._texts.From,
        DateModifier.To => this._texts.To,
        DateModifier.FromTo => this._texts.FromTo,
        _ => "{0}",
    };

    /// <summary>
    /// Renders stored columns. When the formatter was made with
    /// asWritten, a stored phrase is shown as written. Otherwise a value
    /// that parses is rendered with <see cref="Format(GenDate)" />, and
    /// anything else falls back to the phrase, then to the raw value.
    /// </summary>
    public string? Format(string? dateValue, string? datePhrase)
    {
        // As-written mode shows the user's wording even when a parseable value exists; without
        // that mode, a parsed value takes precedence over the phrase.
        if (this._asWritten && !string.IsNullOrWhiteSpace(datePhrase))
        {
            return datePhrase.Trim();
        }

        if (!string.IsNullOrWhiteSpace(dateValue) && GedcomDateParser.Parse(dateValue) is { Success: true, Date: { } date })
        {
            return this.Format(date);
        }

        // When the value does not parse, the phrase is preferred, and otherwise the raw value is
        // returned untranslated (null when both are blank).
        return string.IsNullOrWhiteSpace(datePhrase) ? dateValue : datePhrase;
    }

    private string FormatPart(DatePart part)
    {
        string text;
        switch (this._style)
        {
            // Missing day or month drops to month/year or year alone; with DayMonthYear and
            // Bokmål, 27 June 1932 is "27.06.1932".
            case DateDisplayStyle.Numeric:
                // Day and month follow NumericOrder; ISO below has a fixed order.
                text = (part.Day, part.Month) switch
                {
                    ({ } day, { } month) when this.NumericOrder == DateOrder.MonthDayYear
                        => $"{month:D2}{this._texts.NumericSeparator}{day:D2}{this._texts.NumericSeparator}{part.Year}",
                    ({ } day, { } month) => $"{day:D2}{this._texts.NumericSeparator}{month:D2}{this._texts.NumericSeparator}{part.Year}",
                    (_, { } month) => $"{month:D2}{this._texts.NumericSeparator}{part.Year}",
                    _ => $"{part.Year}",
                };
                break;
            case DateDisplayStyle.Iso:
                // ISO pads the year to four digits, so year 800 becomes "0800-03".
                text = (part.Day, part.Month) switch
                {
                    ({ } day, { } month) => $"{part.Year:D4}-{month:D2}-{day:D2}",
                    (_, { } month) => $"{part.Year:D4}-{month:D2}",
                    _ => $"{part.Year:D4}",
                };
                break;
            default:
                text = this.WordPart(part);
                break;
        }

        // The Julian marker wraps whichever style produced the text, so a numeric or ISO part is
        // also tagged.
        return part.Calendar == GenCalendar.Julian
            ? string.Format(CultureInfo.InvariantCulture, this._texts.Julian, text)
            : text;
    }

    /// <summary>A month and year alone, "November 1920": grouping headings and the like.</summary>
    public string MonthOfYear(int year, int month) =>
        this._texts.LongMonths[Math.Clamp(month, 1, 12) - 1] + " " + year.ToString(CultureInfo.InvariantCulture);

    private string WordPart(DatePart part)
    {
        string[] months = this._style == DateDisplayStyle.ShortMonth ? this._texts.ShortMonths : this._texts.LongMonths;
        string year = part.Year.ToString(CultureInfo.InvariantCulture);
        return (part.Day, part.Month) switch
        {
            ({ } day, { } month) => $"{day}{this._texts.DaySuffix} {months[month - 1]} {year}",
            (_, { } month) => months[month - 1] + " " + year,
            _ => year,
        };
    }

    private sealed record DateTexts(
        string[] LongMonths,
        string[] ShortMonths,
        string DaySuffix,
        string NumericSeparator,
        string About,
        string Calculated,
        string Estimated,
        string Before,
        string After,
        string Between,
        string From,
        string To,
        string FromTo,
        string Julian)
    {
        private static readonly DateTexts English = new(
            ["January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December"],
            ["Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"],
            "", "/",
            "abt. {0}", "cal. {0}", "est. {0}", "bef. {0}", "aft. {0}", "bet. {0} and {1}",
            "from {0}", "to {0}", "from {0} to {1}", "{0} (Julian)");

        private static readonly DateTexts Bokmal = new(
            ["januar", "februar", "mars", "april", "mai", "juni", "juli", "august", "september", "oktober", "november", "desember"],
            ["jan.", "feb.", "mar.", "apr.", "mai", "jun.", "jul.", "aug.", "sep.", "okt.", "nov.", "des."],
            ".", ".",
            "ca. {0}", "ber. {0}", "ansl. {0}", "før {0}", "etter {0}", "mellom {0} og {1}",
            "fra {0}", "til {0}", "fra {0} til {1}", "{0} (g.s.)");

        /// <summary>
        /// Nynorsk reuses every Bokmål text except the three words that differ between the two
        /// written standards.
        /// </summary>
        private static readonly DateTexts Nynorsk = Bokmal with { Calculated = "utr. {0}", From = "frå {0}", FromTo = "frå {0} til {1}" };

        /// <summary>
        /// The texts for a language code: Bokmål for "nb" and "no", Nynorsk
        /// for "nn", English for anything else.
        /// </summary>
        public static DateTexts For(string language) =>
            language.ToLowerInvariant() switch
            {
                "nb" or "no" => Bokmal,
                "nn" => Nynorsk,
                _ => English,
            };
    }
}
