namespace Solnolio.UI.Services;

/// <summary>
/// What a GEDCOM import found — counts plus honest notes about anything
/// imported on the import's terms rather than the family's.
/// </summary>
public sealed record GedcomImportSummary(
    int Persons,
    int Families,
    int Events,
    int Places,
    int Sources,
    int Citations,
    int Notes,
    int Media,
    int DatesReadLeniently,
    int DatesKeptAsText,
    int DetailsKeptAsExtra,
    IReadOnlyList<string> Warnings,
    TimeSpan Duration,
    int PlacesLinked = 0,
    int PlacesToReview = 0,
    string? DefaultCountry = null,
    int MediaFiles = 0,
    int MediaFilesMissing = 0,
    int NotesFromHtml = 0,
    int CitationsFromHtml = 0);
