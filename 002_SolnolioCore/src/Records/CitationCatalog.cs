using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>
/// The whole citation tab: every citation in the database, plus the
/// STAMMTAFEL persons (those already in the tree) that a citation's
/// designated informant may point to — the nested informant ROLE (who tells
/// the record, their own relationship to the subject, fixed once and shared
/// by every fact the citation supports; no star).
/// </summary>
public sealed record CitationCatalog(
    IReadOnlyList<CitationListEntry> Citations,
    IReadOnlyDictionary<Guid, NameParts> Names)
{
    /// <summary>An empty catalog (no connection, no data).</summary>
    public static readonly CitationCatalog Empty = new([], new Dictionary<Guid, NameParts>());
}
