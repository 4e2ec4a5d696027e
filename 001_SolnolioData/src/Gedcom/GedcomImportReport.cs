namespace Solnolio.Data.Gedcom;

/// <summary>
/// As a sealed record with only init setters, a report compares by value and can be altered after
/// creation only through a with-expression; any counter left out of the initializer stays zero.
/// </summary>
public sealed record GedcomImportReport
{
    public int Persons { get; init; }
    public int Names { get; init; }
    public int Families { get; init; }
    public int SiblingGroups { get; init; }
    public int ParentLinks { get; init; }
    public int Events { get; init; }
    public int Places { get; init; }
    public int Sources { get; init; }
    public int Citations { get; init; }
    public int CitationLinks { get; init; }
    public int Repositories { get; init; }
    public int Notes { get; init; }
    public int Media { get; init; }
    public int MediaFiles { get; init; }
    public int MediaFilesMissing { get; init; }
    public int WebLinks { get; init; }
    public int NotesFromHtml { get; init; }
    public int CitationsFromHtml { get; init; }
    public int DatesReadLeniently { get; init; }
    public int DatesKeptAsText { get; init; }
    public int PlacesLinked { get; init; }
    public int PlacesToReview { get; init; }
    /// <summary>
    /// Null unless set, since the property has no initializer.
    /// </summary>
    public string? DefaultCountry { get; init; }
    /// <summary>
    /// Being required, this and Warnings must both appear in every object initializer that creates
    /// a report, or the code does not compile.
    /// </summary>
    public required IReadOnlyDictionary<string, int> KeptAsExtra { get; init; }
    public required IReadOnlyList<string> Warnings { get; init; }
    /// <summary>
    /// Stays TimeSpan.Zero when not assigned.
    /// </summary>
    public TimeSpan Duration { get; init; }
}
