namespace Solnolio.Core.Records;

using Solnolio.Core.Localization.Texts;

/// <summary>
/// The constructs of the synthetic personal-knowledge source: one per
/// person, collecting a private page's links and its notes' quotes into
/// one page for citing the individual.
/// </summary>
public static class PersonalKnowledge
{
    /// <summary>The synthetic source's type.</summary>
    public static string TypeName => SourceNames.PersonalKnowledgeType;

    /// <summary>The synthetic source's collection.</summary>
    public static string CollectionName => SourceNames.FamilyKnowledge;

    /// <summary>
    /// The title the person's synthetic source is made under.
    /// </summary>
    public static string Title(string name) {
        return SourceNames.PersonalKnowledgeOf(name);
    }

    /// <summary>The source a fresh person's synthetic source is made from.</summary>
    public static SourceInput NewSource(string name) {
        // The name is passed as the author, which IsOf later matches, and the source is classified
        // "original" in the family-knowledge collection.
        return new SourceInput(
            Title(name), null, name, null, null,
            TypeName, "original", null, null, null, null,
            null, null, new[] { CollectionName });
    }

    /// <summary>True when the source is this person's.</summary>
    public static bool IsOf(SourceListEntry source, string name) {
        // The author must equal the name, ignoring case and surrounding spaces on the stored
        // author; a source with no author never matches.
        if (!string.Equals(source.Author?.Trim(), name, System.StringComparison.CurrentCultureIgnoreCase)) {
            return false;
        }

        // The type and title are matched against both the fixed English text and the localized
        // one, so a source made under another UI culture is still recognised.
        return IsType(source.Type?.Trim(), "Personal knowledge")
            || IsType(source.Type?.Trim(), TypeName)
            || source.Title.TrimStart().StartsWith("Personal knowledge", System.StringComparison.CurrentCultureIgnoreCase)
            || source.Title.TrimStart().StartsWith(TypeName, System.StringComparison.CurrentCultureIgnoreCase);
    }

    private static bool IsType(string type, string name) {
        return string.Equals(type, name, System.StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// The person's own page of the source — the one cited.
    /// </summary>
    public static CitationRecord Citation(
        IEnumerable<CitationRecord> citations,
        System.Guid me)
    {
        // Among the plain citations the one with the most facts wins; with none, the result is
        // null.
        return citations
            .Where(c => IsPlain(c, me))
            .OrderByDescending(c => c.Facts)
            .FirstOrDefault();
    }

    /// <summary>
    /// A citation counts only when it names this person as informant and carries nothing else: no
    /// page, date, transcription, informant text, contemporaneity, links or notes.
    /// </summary>
    private static bool IsPlain(CitationRecord c, System.Guid me) {
        return c.InformantPersonId == me
            && string.IsNullOrWhiteSpace(c.Page)
            && string.IsNullOrWhiteSpace(c.DateValue)
            && string.IsNullOrWhiteSpace(c.DatePhrase)
            && string.IsNullOrWhiteSpace(c.Transcription)
            && string.IsNullOrWhiteSpace(c.AccessedDate)
            && string.IsNullOrWhiteSpace(c.InformantName)
            && string.IsNullOrWhiteSpace(c.InformantRelation)
            && c.IsContemporary == null
            && c.Links.Count == 0
            && c.Notes.Count == 0;
    }
}

/// <summary>A source's repository, with the call number the copy is held under.</summary>
public sealed record SourceRepositoryInput(
    Guid RepositoryId,
    string? CallNumber = null);

/// <summary>One span of event types, date and place, on a citation or a source.</summary>
public sealed record SourceCoverageInput(
    Guid? Id,
    IReadOnlyList<string> EventTypes,
    Solnolio.Core.Dates.DateColumns? Date = null,
    string? Place = null);

/// <summary>A web page's copy of the source.</summary>
public sealed record WebLinkInput(
    Guid? Id,
    string Url,
    string Type = "other",
    string? Label = null);

/// <summary>A repository as the caller sends it.</summary>
public sealed record RepositoryInput(
    string Name,
    string? Type = null,
    string? Address = null,
    string? Phone = null,
    string? Email = null,
    string? Description = null,
    IReadOnlyList<WebLinkInput>? Links = null);

/// <summary>A collection as the caller sends it.</summary>
public sealed record CollectionInput(
    string Name,
    string? Description = null);

/// <summary>
/// The classifications a source or a collection can be made under. The
/// default is original.
/// </summary>
    public static class SourceClassifications
{
    /// <summary>
    /// These codes are the stored values; Name turns them into display text.
    /// </summary>
    public static IReadOnlyList<string> All { get; } = ["original", "derivative", "authored"];

    /// <summary>
    /// An unknown classification is shown as its raw code rather than hidden.
    /// </summary>
    public static string Name(string classification) {
        return classification switch
        {
            "original" => SourceNames.Original,
            "derivative" => SourceNames.Derivative,
            "authored" => SourceNames.Authored,
            _ => classification,
        };
    }
}

/// <summary>
/// The types a web link can be made under; anything unknown is named as other.
/// </summary>
public static class WebLinkTypes
{
    public static IReadOnlyList<string> All { get; } = ["image", "transcription", "record", "profile", "website", "other"];

    /// <summary>
    /// Unlike classifications, any unknown link type is shown as other.
    /// </summary>
    public static string Name(string type) {
        return type switch
        {
            "image" => SourceNames.LinkImage,
            "transcription" => SourceNames.LinkTranscription,
            "record" => SourceNames.LinkRecord,
            "profile" => SourceNames.LinkProfile,
            "website" => SourceNames.LinkWebsite,
            _ => SourceNames.LinkOther,
        };
    }
}

/// <summary>
/// The presentation of a source's event types, which the database
/// stores as a comma-joined list of event codes.
/// </summary>
public static class SourceEventTypes
{
    /// <summary>The codes in a stored list; none when there are none.</summary>
    public static IReadOnlyList<string> Parse(string? stored) {
        // A null, empty or blank list yields no codes.
        if (string.IsNullOrWhiteSpace(stored)) {
            return [];
        }

        // Parsing mirrors Format: " b , ,B,a" gives ["B", "A"], so a list read back and formatted
        // again is unchanged.
        return [.. stored
            .Split(',', System.StringSplitOptions.TrimEntries | System.StringSplitOptions.RemoveEmptyEntries)
            .Select(code => code.ToUpperInvariant())
            .Distinct(System.StringComparer.Ordinal)];
    }

    /// <summary>The stored list of event codes, null when there are none.</summary>
    public static string? Format(IEnumerable<string> codes) {
        // Codes are trimmed, upper-cased and de-duplicated in first-seen order, so [" b ", "B",
        // "", "a"] is stored as "B, A".
        var normal = codes
            .Select(c => c.Trim().ToUpperInvariant())
            .Where(c => c.Length > 0)
            .Distinct(System.StringComparer.Ordinal)
            .ToList();
        // Null rather than an empty string is stored when no codes remain.
        return normal.Count == 0 ? null : string.Join(", ", normal);
    }
}

/// <summary>
/// The sources, repositories and collections, listed together.
/// </summary>
public sealed record SourceCatalog(
    IReadOnlyList<SourceListEntry> Sources,
    IReadOnlyList<RepositoryRecord> Repositories,
    IReadOnlyList<CollectionRecord> Collections)
{
    /// <summary>
    /// Shared instance backed by empty arrays, so callers never see null lists.
    /// </summary>
    public static readonly SourceCatalog Empty = new(
        System.Array.Empty<SourceListEntry>(),
        System.Array.Empty<RepositoryRecord>(),
        System.Array.Empty<CollectionRecord>());
}
