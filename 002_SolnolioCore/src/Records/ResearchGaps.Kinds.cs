namespace Solnolio.Core.Records;

/// <summary>
/// The keys for research gaps: a missing citation, a missing value, or a source to look in.
/// </summary>
public static class ResearchGapKinds
{
    /// <summary>An event with no source cited.</summary>
    public static string Cite(Guid eventId) => "cite:" + eventId.ToString("D");

    /// <summary>A source to look in.</summary>
    public static string FindIn(Guid sourceId) => "find_in:" + sourceId.ToString("D");

    /// <summary>
    /// A value with nothing recorded — the date, place, value, or one part of a
    /// name, 'field:id'.
    /// </summary>
    public static string Field(ResearchField field, Guid id) => PrefixOf(field) + id.ToString("D");

    /// <summary>The value and what it is the value of, or nothing.</summary>
    public static (ResearchField Field, Guid Id)? FieldOf(string key)
    {
        // The first prefix that matches with a parseable id wins; none of the prefixes is the
        // start of another, so order does not matter.
        foreach (ResearchField field in Enum.GetValues<ResearchField>())
        {
            if (After(key, PrefixOf(field)) is Guid id)
            {
                return (field, id);
            }
        }

        return null;
    }

    /// <summary>The event a gap is about, or nothing.</summary>
    public static Guid? EventOf(string key) => CitedEvent(key)
        ?? (FieldOf(key) is (ResearchField.Date or ResearchField.Place or ResearchField.Value, Guid id) ? id : null);

    private static string PrefixOf(ResearchField field) => field switch
    {
        ResearchField.Date => "date:",
        ResearchField.Place => "place:",
        ResearchField.Value => "value:",
        ResearchField.GivenName => "given:",
        ResearchField.Surname => "surname:",
        _ => throw new ArgumentOutOfRangeException(nameof(field), field, null)
    };

    /// <summary>The event for a citation gap, or nothing.</summary>
    public static Guid? CitedEvent(string key)
        => After(key, "cite:");

    /// <summary>The source for a search, or nothing.</summary>
    public static Guid? SourceToSearch(string key)
        => After(key, "find_in:");

    /// <summary>
    /// The prefix must match exactly, case included, and the rest must parse as a whole Guid,
    /// otherwise the result is null.
    /// </summary>
    private static Guid? After(string key, string prefix)
        => key.StartsWith(prefix, StringComparison.Ordinal)
            && Guid.TryParse(key.AsSpan(prefix.Length), out Guid id) ? id : null;
}

/// <summary>One of a person's names, enough to write into it.</summary>
public sealed record ResearchFactName(Guid NameId, string Given, string Surname);
