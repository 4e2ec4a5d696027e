using Solnolio.Core.Localization;

namespace Solnolio.Core.Dates;

/// <summary>
/// The coupled columns that store one date.
/// </summary>
/// <remarks>
/// The relationship between Value and Phrase:
///
/// | Phrase | Value  | Meaning                                                      |
/// |--------|--------|--------------------------------------------------------------|
/// | null   | null   | Unset (<see cref="Empty"/>).                                 |
/// | null   | parsed | Plain GEDCOM date.                                           |
/// | set    | parsed | Valid date with preserved wording.                           |
/// | set    | null   | No valid date; the phrase is the whole user input.           |
///
/// Value is the canonical GEDCOM the parser produced, never a copy of the
/// input; the phrase keeps the user's exact words. Kind, Precision, Sort,
/// Min and Max are taken from the parsed date at the same moment.
/// </remarks>
public sealed record DateColumns(
    string? Value,
    string? Phrase,
    string? Kind,
    string? Precision,
    int? Sort,
    int? Min,
    int? Max)
{
    /// <summary>No date at all.</summary>
    public static readonly DateColumns Empty = new(null, null, null, null, null, null, null);

    /// <summary>True when neither a date nor any wording is present.</summary>
    public bool IsEmpty => Value is null && Phrase is null;

    /// <summary>Columns for a parsed date, optionally with wording.</summary>
    /// <exception cref="ArgumentException">The date is not valid.</exception>
    public static DateColumns FromDate(GenDate date, string? phrase = null)
    {
        // Guards the table's invariant that a set Value is always a parsed date, so an invalid
        // date can never reach the Value column.
        if (!date.IsValid)
        {
            throw new ArgumentException($"Date '{date}' is not valid.", nameof(date));
        }

        return new DateColumns(
            date.ToGedcom(),
            NullIfBlank(phrase),
            DateDbValues.ToDb(date.Kind),
            DateDbValues.ToDb(date.Precision),
            date.SortKey,
            date.MinKey,
            date.MaxKey);
    }

    /// <summary>
    /// Columns for wording that is not a valid date: an ambiguous phrase
    /// or text that does not parse at all. Either way the phrase is the
    /// whole recorded text.
    /// </summary>
    /// <exception cref="ArgumentException">
    /// <paramref name="kind" /> is not an unrepresentable kind.
    /// </exception>
    public static DateColumns FromPhrase(string? text, DateKind kind = DateKind.Invalid)
    {
        if (kind is not (DateKind.Invalid or DateKind.Ambiguous))
        {
            throw new ArgumentException(
                "A phrase-only date is either invalid or ambiguous.",
                nameof(kind));
        }

        // Blank or whitespace text collapses to Empty rather than a phrase of spaces, so IsEmpty
        // stays true for input that says nothing.
        return string.IsNullOrWhiteSpace(text)
            ? Empty
            : new DateColumns(
                null,
                text.Trim(),
                DateDbValues.ToDb(kind),
                null, null, null, null);
    }

    /// <summary>
    /// Columns for what the user typed, whether parsed or not.
    /// An empty result is <see cref="Empty" />; a valid date is its own
    /// columns; any other text is wording.
    /// </summary>
    public static DateColumns FromInput(DateParseResult result)
    {
        if (result.IsEmpty)
        {
            return Empty;
        }

        if (result.Date is { } date)
        {
            return FromDate(date);
        }

        // Ambiguous input keeps its own kind so it can be told apart from text that did not parse
        // at all; both store only the phrase.
        return FromPhrase(
            result.Input,
            result.IsAmbiguous ? DateKind.Ambiguous : DateKind.Invalid);
    }

    /// <summary>
    /// Columns for a date together with the text the user typed for it.
    /// The typed text is kept as the phrase unless it is empty, equals the
    /// GEDCOM value, or equals how the date is displayed in English or in
    /// <paramref name="language" /> (the current language by default) in
    /// any display style.
    /// </summary>
    public static DateColumns FromTyped(GenDate date, string? typed, string? language = null)
    {
        // Runs of whitespace are collapsed before comparing, so "27  Jun 1932" still matches the
        // formatted "27 Jun 1932" and is not kept as wording.
        string text = Collapse(typed);
        // English is always checked; Distinct below drops the duplicate when the chosen language
        // is also "en".
        string[] languages = ["en", language ?? TextCatalog.Language];

        // Despite its name, preserve is true when the typed text adds nothing, and then the phrase
        // is dropped; only wording that differs from every rendering is stored.
        bool preserve = text.Length == 0
            || string.Equals(text, date.ToGedcom(), StringComparison.OrdinalIgnoreCase)
            || languages.Distinct().Any(l =>
                    Enum.GetValues<DateDisplayStyle>().Any(style =>
                        string.Equals(
                            text,
                            new DateFormatter(l, style).Format(date),
                            StringComparison.OrdinalIgnoreCase)));

        return FromDate(date, preserve ? null : text);
    }

    private static string Collapse(string? text) =>
        string.Join(' ', (text ?? "").Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));

    /// <summary>
    /// Reconstructs columns from a raw GEDCOM DATE value and optional phrase.
    /// A value that does not parse is kept whole as wording.
    /// </summary>
    public static DateColumns FromGedcom(string? value, string? phrase = null)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return string.IsNullOrWhiteSpace(phrase)
                ? Empty
                : FromPhrase(phrase, DateKind.Invalid);
        }

        GedcomDateParseResult result = GedcomDateParser.Parse(value);

        // An unparseable value must not reach Value, so it becomes wording; "ABT FOO" with phrase
        // "old" is stored as "ABT FOO (old)".
        if (!result.Success)
        {
            // The raw value is kept whole; the phrase, if any, is
            // appended in parentheses.
            return FromPhrase(
                string.IsNullOrWhiteSpace(phrase) ? value : value.Trim() + " (" + phrase.Trim() + ")",
                DateKind.Invalid);
        }

        // A phrase passed in wins over one the parser found inside the value; a parse that yields
        // no date keeps that phrase, or the raw value, as wording.
        string? combined = NullIfBlank(phrase) ?? result.Phrase;
        return result.Date is { } date
            ? FromDate(date, combined)
            : FromPhrase(combined ?? value, DateKind.Invalid);
    }

    private static string? NullIfBlank(string? text) =>
        string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}
