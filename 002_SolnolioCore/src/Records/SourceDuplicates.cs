namespace Solnolio.Core.Records;

/// <summary>A choice between two sources that could not both be kept: which one stays and which fields are taken from the other.</summary>
public sealed record SourceMergeChoice(Guid Keep, Guid Other, IReadOnlySet<SourceField> FromOther);

/// <summary>The fields of a source record that can disagree, in the order they are listed.</summary>
public enum SourceField
{
    Title,
    Abbreviation,
    Author,
    Publication,
    Publisher,
    Type,
    Classification,
    Agency
}

/// <summary>A choice between two repositories that could not both be kept: which one stays and which fields are taken from the other.</summary>
public sealed record RepositoryMergeChoice(Guid Keep, Guid Other, IReadOnlySet<RepositoryField> FromOther);

/// <summary>The fields of a repository record that can disagree, in the order they are listed.</summary>
public enum RepositoryField { Name, Type, Address, Phone, Email, Description }

/// <summary>The records of one file that carry the same title and author, so the person can decide whether they are the same source.</summary>
public static partial class SourceDuplicates
{
    /// <summary>The other sources carrying this one's title and author, the most cited one first. A title alone is the fallback.</summary>
    public static IReadOnlyList<SourceListEntry> LikelySame(SourceListEntry source, IEnumerable<SourceListEntry> sources)
    {
        string title = Key(source.Title);
        string author = Key(source.Author);
        // A source with no usable title never matches anything, not even other untitled sources.
        if (title.Length == 0)
        {
            return [];
        }
        var matches = new List<SourceListEntry>();
        matches.AddRange(sources
            .Where(s => s.Id != source.Id && Key(s.Title) == title && (author.Length == 0 || Key(s.Author) is var other && (other.Length == 0 || other == author)))
            .OrderByDescending(s => s.Citations));
        // The copy hands back a list the caller cannot cast back and change.
        return [.. matches];
    }

    /// <summary>The repositories carrying this one's name, the most used one first.</summary>
    public static IReadOnlyList<RepositoryRecord> LikelySame(RepositoryRecord repository, IEnumerable<RepositoryRecord> repositories)
    {
        string name = Key(repository.Name);
        if (name.Length == 0)
        {
            return [];
        }
        var matches = new List<RepositoryRecord>();
        // Ties in usage keep the input order, since OrderByDescending is stable.
        matches.AddRange(repositories.Where(r => r.Id != repository.Id && Key(r.Name) == name).OrderByDescending(r => r.Sources));
        return [.. matches];
    }

    /// <summary>The fields that differ between two records, treating blanks as empty and ignoring surrounding spaces.</summary>
    public static IReadOnlyList<SourceField> Differences(SourceRecord a, SourceRecord b)
    {
        var differences = new List<SourceField>();
        // Fields come out in the enum's order, because the array lists them that way and Where
        // keeps it.
        differences.AddRange(new[]
            {
                (SourceField.Title, a.Title, b.Title),
                (SourceField.Abbreviation, a.Abbreviation, b.Abbreviation),
                (SourceField.Author, a.Author, b.Author),
                (SourceField.Publication, a.Publication, b.Publication),
                (SourceField.Publisher, a.Publisher, b.Publisher),
                (SourceField.Type, a.Type, b.Type),
                (SourceField.Classification, a.Classification, b.Classification),
                (SourceField.Agency, a.Agency, b.Agency)
            }.Where(f => Differ(f.Item2, f.Item3)).Select(f => f.Item1));
        return [.. differences];
    }

    /// <summary>The fields that differ between two repositories, treating blanks as empty and ignoring surrounding spaces.</summary>
    public static IReadOnlyList<RepositoryField> Differences(RepositoryRecord a, RepositoryRecord b)
    {
        var differences = new List<RepositoryField>();
        differences.AddRange(new[]
            {
                (RepositoryField.Name, a.Name, b.Name),
                (RepositoryField.Type, a.Type, b.Type),
                (RepositoryField.Address, a.Address, b.Address),
                (RepositoryField.Phone, a.Phone, b.Phone),
                (RepositoryField.Email, a.Email, b.Email),
                (RepositoryField.Description, a.Description, b.Description)
            }.Where(f => Differ(f.Item2, f.Item3)).Select(f => f.Item1));
        return [.. differences];
    }

    /// <summary>
    /// Comparison is ordinal after cleaning, so differing case or inner spacing still counts as a
    /// difference.
    /// </summary>
    private static bool Differ(string? a, string? b) => !string.Equals(Clean(a), Clean(b), StringComparison.Ordinal);

    /// <summary>
    /// Null, empty and whitespace-only all become null, so "" and "  " and a missing value compare
    /// equal; " Smith " equals "Smith".
    /// </summary>
    private static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();

    /// <summary>
    /// Text as a loose key: its letters and digits in lower case, one space between runs, so
    /// "Parish Book, Vol. 2" and "parish book vol 2" meet; blank text gives "".
    /// </summary>
    internal static string Key(string? text) => string.Join(' ',
        new string((text ?? "").Select(c => char.IsLetterOrDigit(c) ? char.ToLowerInvariant(c) : ' ').ToArray())
            .Split(' ', StringSplitOptions.RemoveEmptyEntries));
}
